using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game screen's UI: the stations' progress bars and the hint panel (the window "PanelHint").
/// </summary>
public class UIManagerGame : LocalSingletonBehaviour<UIManagerGame>
{
    private const string PanelHintName = "PanelHint";

    [SerializeField]
    private GameObject blenderProgressBarPrefab;
    [SerializeField]
    private GameObject freezerProgressBarPrefab;
    [SerializeField]
    private GameObject panelHint;
    [SerializeField]
    private Text hintText;
    [SerializeField]
    private Button hintCloseButton;

    private Action onClose;
    private Action onCloseStart;
    private bool canClose;
    private float closableTime;

    public GameObject GetBlenderProgressBar()
    {
        return Instantiate(blenderProgressBarPrefab);
    }

    public GameObject GetFreezerProgressBar()
    {
        return Instantiate(freezerProgressBarPrefab);
    }

    public void ShowPanelHint(string text, bool animate, Action onOpen, Action onClose, Action onCloseStart, bool canClose, bool closeOnTap, float time = 1f)
    {
        ShowPanelHint(text, animate, onOpen, onClose, onCloseStart, Vector3.zero, canClose, closeOnTap, time);
    }

    /// <summary>
    /// Shows the hint at the position; onClose replaces a pending one and is called once when the
    /// hint closes. The player may close it only when canClose, and not before time seconds.
    /// </summary>
    public void ShowPanelHint(string text, bool animate, Action onOpen, Action onClose, Action onCloseStart, Vector3 position, bool canClose, bool closeOnTap, float time = 1f)
    {
        hintText.text = text;
        this.onClose = onClose;
        this.onCloseStart = onCloseStart;
        this.canClose = canClose;
        closableTime = Time.time + time;
        hintCloseButton.interactable = false;
        panelHint.transform.position = position;
        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.OpenWindow(onOpen, null, PanelHintName);
    }

    public void ClosePanelHint()
    {
        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(onCloseStart, CallOnClose, PanelHintName, false);
    }

    public IEnumerator WaitForClosePanelHint()
    {
        while (IsShown())
        {
            yield return null;
        }
    }

    /// <summary>
    /// The panel's width and height, laid on the floor's x and z.
    /// </summary>
    public Vector3 GetSizePanelHint()
    {
        Vector2 size = ((RectTransform)panelHint.transform).sizeDelta;
        return new Vector3(size.x, 0, size.y);
    }

    private void Update()
    {
        hintCloseButton.interactable = canClose && Time.time >= closableTime;
        // A hint closed by others, straight through the window manager, still calls its callback.
        if (onClose != null && !IsShown())
        {
            CallOnClose();
        }
    }

    private bool IsShown()
    {
        RENDATIA.RENDATIA_WindowManager windows = LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I;
        return windows.IsOpenOrOpening(PanelHintName) || windows.IsClosing(PanelHintName);
    }

    /// <summary>
    /// Cleared before the call, since the callback may show the next hint.
    /// </summary>
    private void CallOnClose()
    {
        Action callback = onClose;
        onClose = null;
        if (callback != null)
        {
            callback();
        }
    }
}
