// Stand-in for the maker's window library: scene panels opened and closed by name, with timing.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENDATIA
{
    /// <summary>
    /// Windows are scene objects found by name, inactive while closed. Opening activates the
    /// window and lasts Duration; closing lasts Duration and then deactivates it. A window made
    /// active directly counts as open.
    /// </summary>
    public class RENDATIA_WindowManager : LocalSingletonBehaviour<RENDATIA_WindowManager>
    {
        private const float Duration = 0.25f;

        private enum Move
        {
            Opening,
            Closing
        }

        // A window while it opens or closes, with the callbacks to call when that ends.
        private class MovingWindow
        {
            public GameObject window;
            public Move move;
            public Coroutine routine;
            public Action onDone;
        }

        private readonly Dictionary<string, MovingWindow> moving = new Dictionary<string, MovingWindow>();

        /// <summary>
        /// onOpenStart at once, onOpened once the window is open (at once when it already is).
        /// A closing window opens again.
        /// </summary>
        public void OpenWindow(Action onOpenStart, Action onOpened, string name)
        {
            GameObject window = FindWindow(name);
            if (window == null)
            {
                return;
            }
            onOpenStart?.Invoke();
            if (IsOpen(name))
            {
                onOpened?.Invoke();
                return;
            }
            if (IsOpening(name))
            {
                moving[name].onDone += onOpened;
                return;
            }
            StopMove(name);
            window.SetActive(true);
            StartMove(name, window, Move.Opening, onOpened);
        }

        /// <summary>
        /// onCloseStart at once, onClosed once the window is closed; immediate closes it now.
        /// Ignored for a closed window, and for an opening one unless force.
        /// </summary>
        public void CloseWindow(Action onCloseStart, Action onClosed, string name, bool immediate, bool force = false)
        {
            GameObject window = FindWindow(name);
            if (window == null || !window.activeSelf || (IsOpening(name) && !force))
            {
                return;
            }
            onCloseStart?.Invoke();
            if (IsClosing(name))
            {
                if (!immediate)
                {
                    moving[name].onDone += onClosed;
                    return;
                }
                onClosed = moving[name].onDone + onClosed;
            }
            StopMove(name);
            if (immediate)
            {
                window.SetActive(false);
                onClosed?.Invoke();
                return;
            }
            StartMove(name, window, Move.Closing, onClosed);
        }

        public bool IsOpen(string name)
        {
            GameObject window = FindWindow(name);
            return !moving.ContainsKey(name) && window != null && window.activeSelf;
        }

        public bool IsOpening(string name)
        {
            MovingWindow movingWindow;
            return moving.TryGetValue(name, out movingWindow) && movingWindow.move == Move.Opening;
        }

        public bool IsClosing(string name)
        {
            MovingWindow movingWindow;
            return moving.TryGetValue(name, out movingWindow) && movingWindow.move == Move.Closing;
        }

        public bool IsOpenOrOpening(string name)
        {
            return IsOpen(name) || IsOpening(name);
        }

        private GameObject FindWindow(string name)
        {
            MovingWindow movingWindow;
            if (moving.TryGetValue(name, out movingWindow))
            {
                return movingWindow.window;
            }
            foreach (Transform candidate in FindObjectsOfType<Transform>(true))
            {
                if (candidate.name == name)
                {
                    return candidate.gameObject;
                }
            }
            return null;
        }

        private void StartMove(string name, GameObject window, Move move, Action onDone)
        {
            MovingWindow movingWindow = new MovingWindow { window = window, move = move, onDone = onDone };
            moving[name] = movingWindow;
            movingWindow.routine = StartCoroutine(Moving(name, movingWindow));
        }

        private void StopMove(string name)
        {
            MovingWindow movingWindow;
            if (moving.TryGetValue(name, out movingWindow))
            {
                StopCoroutine(movingWindow.routine);
                moving.Remove(name);
            }
        }

        private IEnumerator Moving(string name, MovingWindow movingWindow)
        {
            yield return new WaitForSeconds(Duration);
            moving.Remove(name);
            if (movingWindow.move == Move.Closing)
            {
                movingWindow.window.SetActive(false);
            }
            movingWindow.onDone?.Invoke();
        }
    }
}
