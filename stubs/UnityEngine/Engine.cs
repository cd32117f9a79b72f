// Stands in for the engine's player loop: the host drives frames, scenes, input and clicks here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Seconds of game time per frame.</summary>
        public static float Step = 0.02f;

        /// <summary>Folder of the data files served by Resources.Load.</summary>
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Logged errors and exceptions.</summary>
        public static readonly List<string> Errors = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        private static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();

        private static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Above zero while a scene is built or a copy is made: Awake waits.</summary>
        internal static int deferAwake;

        internal static int frame;

        internal static double time;

        internal static Scene activeScene = new Scene("", -1);

        private static int? pendingIndex;

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        /// <summary>
        /// Loads the scene now, as a load at the end of a frame would.
        /// </summary>
        public static void StartScene(int buildIndex)
        {
            if (Known(buildIndex, null))
            {
                Load(buildIndex);
            }
        }

        public static void StartScene(string name)
        {
            if (Known(IndexOf(name), name))
            {
                Load(IndexOf(name));
            }
        }

        internal static void RequestLoad(int buildIndex)
        {
            if (Known(buildIndex, null))
            {
                pendingIndex = buildIndex;
            }
        }

        internal static void RequestLoad(string name)
        {
            if (Known(IndexOf(name), name))
            {
                pendingIndex = IndexOf(name);
            }
        }

        private static bool Known(int buildIndex, string name)
        {
            if (scenes.ContainsKey(buildIndex))
            {
                return true;
            }
            Debug.LogError("Scene " + (name ?? buildIndex.ToString()) + " is not in the scene catalog");
            return false;
        }

        private static int IndexOf(string name)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> scene in scenes)
            {
                if (scene.Value.Key == name)
                {
                    return scene.Key;
                }
            }
            return -1;
        }

        /// <summary>
        /// Destroys what DontDestroyOnLoad does not keep, builds the scene, then gives its objects
        /// Awake in creation order; copies destroyed in Awake are gone before the first frame.
        /// </summary>
        private static void Load(int buildIndex)
        {
            pendingIndex = null;
            foreach (GameObject go in SceneObjects().Where(go => go.transform.parentTransform == null && !go.keep).ToList())
            {
                DestroyNow(go);
            }
            activeScene = new Scene(scenes[buildIndex].Key, buildIndex);
            deferAwake++;
            try
            {
                scenes[buildIndex].Value();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                deferAwake--;
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    Awake(behaviour);
                }
            }
            ProcessDestroys();
        }

        /// <summary>
        /// One frame: time, Start, Update, agents, coroutines, then the end of the frame
        /// (WaitForEndOfFrame, destroys, scene load) and the input is cleared.
        /// </summary>
        public static void Frame()
        {
            frame++;
            // Game time moves by the fixed Step each frame, unlike Unity, where the time between
            // frames follows the real frame rate.
            time += Step;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.awoken && !behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (AI.NavMeshAgent agent in FindAll<AI.NavMeshAgent>(false, false))
            {
                agent.Move(Step);
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.finished && coroutine.Ready)
                {
                    coroutine.Advance();
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.finished && coroutine.WaitsForEndOfFrame)
                {
                    coroutine.Advance();
                }
            }
            ProcessDestroys();
            if (pendingIndex.HasValue)
            {
                Load(pendingIndex.Value);
            }
            keys.Clear();
        }

        /// <summary>
        /// Frames until that much game time has passed.
        /// </summary>
        public static void Run(float seconds)
        {
            double end = time + seconds;
            while (time < end - 1e-6)
            {
                Frame();
            }
        }

        public static void PressKey(KeyCode key)
        {
            keys.Add(key);
        }

        /// <summary>
        /// The player's tap on the first active object of that name: its pointer-down handlers,
        /// else its Button when interactable.
        /// </summary>
        public static bool Click(string name)
        {
            GameObject go = FindClickable(name);
            if (go == null)
            {
                return false;
            }
            PointerEventData data = new PointerEventData(null);
            List<IPointerDownHandler> down = Handlers<IPointerDownHandler>(go);
            Button button = go.GetComponent<Button>();
            try
            {
                if (down.Count > 0)
                {
                    down.ForEach(handler => handler.OnPointerDown(data));
                }
                else if (button != null && button.interactable && button.isActiveAndEnabled)
                {
                    button.onClick.Invoke();
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        /// <summary>
        /// The active object of that name, else the button showing that text (copies of a prefab
        /// share one name and are told apart by their text).
        /// </summary>
        public static GameObject FindClickable(string name)
        {
            return GameObject.Find(name) ?? SceneObjects().FirstOrDefault(o => o.activeInHierarchy && o.GetComponent<Button>() != null && o.GetComponentInChildren<Text>()?.text == name);
        }

        private static List<T> Handlers<T>(GameObject go)
        {
            return go.GetComponents<T>().Where(handler => !(handler is Behaviour behaviour) || behaviour.isActiveAndEnabled).ToList();
        }

        /// <summary>
        /// The scene's name and index, then the active objects as an indented tree with their
        /// texts, sprites, slider values and buttons (or only the subtree of the object named, its
        /// own line adding its position, sorting order and facing, animator state and image fill).
        /// </summary>
        public static string Look(string name = null)
        {
            StringBuilder text = new StringBuilder();
            text.Append("scene ").Append(activeScene.name).Append(" (").Append(activeScene.buildIndex).Append(")");
            if (name != null)
            {
                GameObject go = GameObject.Find(name);
                if (go == null)
                {
                    return text.Append("\nno active object ").Append(name).ToString();
                }
                Describe(go, 0, text, true);
                return text.ToString();
            }
            foreach (GameObject go in SceneObjects().Where(go => go.transform.parentTransform == null).ToList())
            {
                Describe(go, 0, text);
            }
            return text.ToString();
        }

        private static void Describe(GameObject go, int depth, StringBuilder text, bool named = false)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            text.Append('\n').Append(' ', depth * 2).Append(go.name);
            Button button = go.GetComponent<Button>();
            foreach (Component component in go.components)
            {
                switch (component)
                {
                    case Text label:
                        text.Append(" \"").Append(label.text).Append('"');
                        break;
                    case Image image when image.sprite != null || button == null:
                        text.Append(" image ").Append(image.sprite != null ? image.sprite.name : "none");
                        break;
                    case SpriteRenderer sprite when sprite.sprite != null:
                        text.Append(" sprite ").Append(sprite.sprite.name);
                        break;
                    case Slider slider:
                        text.Append(" value ").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture));
                        break;
                }
            }
            if (button != null)
            {
                text.Append(button.interactable && button.enabled ? " [button]" : " [button, disabled]");
            }
            if (named)
            {
                text.Append(" at ").Append(go.transform.position);
                foreach (Component component in go.components)
                {
                    switch (component)
                    {
                        case SpriteRenderer sprite:
                            text.Append(" order ").Append(sprite.sortingOrder).Append(go.transform.localScale.x < 0f ? " facing left" : " facing right");
                            break;
                        case Animator animator:
                            text.Append(" state ").Append(animator.GetCurrentAnimatorStateInfo(0).state);
                            break;
                        case Image image when image.fillAmount < 1f:
                            text.Append(" fill ").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
                            break;
                    }
                }
            }
            foreach (Transform child in go.transform.children)
            {
                Describe(child.gameObject, depth + 1, text);
            }
        }

        /// <summary>
        /// Like GameObject.Find, inactive objects included.
        /// </summary>
        public static GameObject Find(string name)
        {
            return SceneObjects().FirstOrDefault(go => go.name == name);
        }

        /// <summary>
        /// Takes go out of the scene (no Awake, Update or search) and serves it as Resources.Load(path).
        /// </summary>
        public static void RegisterPrefab(string path, GameObject go)
        {
            go.transform.SetParent(null, false);
            go.prefab = true;
            prefabs[path] = go;
        }

        /// <summary>
        /// Destroys everything (OnDestroy runs), objects made meanwhile by OnDestroy too.
        /// </summary>
        public static void Unload()
        {
            while (objects.Count > 0)
            {
                // The scene first, then what it kept across loads, which its OnDestroy may still use.
                foreach (GameObject go in objects.Where(go => go.transform.parentTransform == null).OrderBy(go => go.keep).ToList())
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            prefabs.Clear();
            destroyQueue.Clear();
            pendingIndex = null;
        }

        /// <summary>
        /// Destroys everything and clears time, input, pending loads and the error log; the scene
        /// catalog stays.
        /// </summary>
        public static void Reset()
        {
            Unload();
            frame = 0;
            time = 0;
            keys.Clear();
            activeScene = new Scene("", -1);
            Errors.Clear();
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(go => !go.transform.root.gameObject.prefab);
        }

        internal static List<T> FindAll<T>(bool includeInactive, bool firstOnly) where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in SceneObjects().ToList())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T item)
                {
                    found.Add(item);
                }
                found.AddRange(go.GetComponents<T>());
                if (firstOnly && found.Count > 0)
                {
                    break;
                }
            }
            return found;
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, time + delay));
        }

        private static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, double> entry in destroyQueue.ToArray())
            {
                if (entry.Value <= time + 1e-6)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
        }

        /// <summary>
        /// OnDestroy on the behaviours that had Awake, their coroutines stopped, the object taken
        /// from its parent.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                Gather(go, tree);
                foreach (Component component in tree.SelectMany(item => item.components).ToList())
                {
                    Retire(component);
                }
                go.transform.parentTransform?.children.Remove(go.transform);
                foreach (GameObject item in tree)
                {
                    item.destroyed = true;
                    item.components.ForEach(component => component.destroyed = true);
                    objects.Remove(item);
                }
            }
            else if (obj is Component component && !(component is Transform))
            {
                // A Transform fails the test above and is left alone with no message, whereas
                // Unity logs an error when code tries to destroy one.
                Retire(component);
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        private static void Gather(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Gather(child.gameObject, tree);
            }
        }

        private static void Retire(Component component)
        {
            if (!(component is MonoBehaviour behaviour))
            {
                return;
            }
            if (behaviour.awoken)
            {
                // Only OnDestroy is sent here; Unity first calls OnDisable on a behaviour that is
                // enabled and active.
                Send(behaviour, "OnDestroy");
            }
            StopCoroutines(behaviour);
            behaviours.Remove(behaviour);
        }

        private static void StopCoroutines(MonoBehaviour behaviour)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (ReferenceEquals(coroutine.owner, behaviour))
                {
                    coroutine.Stop();
                }
            }
        }

        /// <summary>
        /// go (active itself) became active or inactive in the hierarchy: Awake down its active
        /// subtree, or its coroutines stopped.
        /// </summary>
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (!(component is MonoBehaviour behaviour) || behaviour.destroyed)
                {
                    continue;
                }
                // Neither OnEnable nor OnDisable is sent on these changes, unlike Unity, which
                // calls them as a behaviour's object becomes active or inactive; here only Awake
                // and the stopping of coroutines follow.
                if (!nowActive)
                {
                    StopCoroutines(behaviour);
                }
                else if (deferAwake == 0)
                {
                    Awake(behaviour);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActiveChanged(child.gameObject, nowActive);
                }
            }
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken)
            {
                return;
            }
            behaviour.awoken = true;
            Send(behaviour, "Awake");
        }

        /// <summary>
        /// Calls the message method of that name when the script has one; an IEnumerator result
        /// (IEnumerator Start) runs as a coroutine.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), message);
            if (method != null && Invoke(behaviour, method) is System.Collections.IEnumerator routine)
            {
                behaviour.StartCoroutine(routine);
            }
        }

        private static object Invoke(MonoBehaviour behaviour, MethodInfo method)
        {
            try
            {
                return method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>
        /// The most derived instance method of that name, private too, without parameters.
        /// </summary>
        private static MethodInfo FindMethod(Type type, string name)
        {
            (Type, string) key = (type, name);
            if (methods.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
            }
            methods[key] = found;
            return found;
        }
    }
}
