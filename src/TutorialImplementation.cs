/*
 * Base for tutorial steps. Launch sets IsWork, and StartObserve subscribes to a named notification
 * only while IsWork is true, recording each name. StopTutorial removes those subscriptions, stops
 * coroutines, clears the arrow, reopens every level-loop permission and closes the hint panel,
 * waiting first if it is still opening. SendEventRotateArrow reuses one DataTutorialArrow for each
 * arrow notification.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;
using RENDATIA.Fns;


public abstract class TutorialImplementation : MonoBehaviour, ITutorialImplementation
{
    public bool IsWork
    {
        get;
        set;
    }

    protected List<string> ObservedEvents = new List<string>();
    private DataTutorialArrow dataTutorialArrow;

    public virtual void Launch()
    {
        IsWork = true;
    }

    public virtual void StartObserve(string nameObserve)
    {
        if (!IsWork)
        {
            return;
        }

        NotificationCenter.DefaultCenter().AddObserver(this, nameObserve);

        ObservedEvents.Add(nameObserve);
    }

    public virtual void StopObserve(string nameObserve)
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, nameObserve);
    }

    public void StopAllObserves()
    {
        foreach (string item in ObservedEvents)
        {
            StopObserve(item);
        }

        // Cleared after the loop, since removing from a List while a foreach enumerates it throws.
        ObservedEvents.RemoveRange(0, ObservedEvents.Count);
    }

    public virtual void StopTutorial()
    {
        IsWork = false;

        StopAllObserves();

        StopAllCoroutines();

        LocalSingletonBehaviour<TutorialManager>.I.SetArrow();

        LocalSingletonBehaviour<LevelLoopManager>.I.CanDropTakedInFly = true;
        LocalSingletonBehaviour<LevelLoopManager>.I.CanEnd = true;
        LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = true;
        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = true;
        LocalSingletonBehaviour<LevelLoopManager>.I.CanClientLeave = true;
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", true);

        NotificationCenter.DefaultCenter().PostNotification(this, "OnTutorialEnd");

        // A panel still opening is closed by a coroutine that polls each frame; it is started
        // after StopAllCoroutines, so that call does not cancel it.
        if (LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.IsOpen("PanelHint"))
        {
            LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(null, null, "PanelHint", false);
        }
        else if (LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.IsOpening("PanelHint"))
        {
            StartCoroutine(DelayClosePanelHint());
        }

        
    }

    private IEnumerator DelayClosePanelHint()
    {
        while (LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.IsOpening("PanelHint"))
        {
            yield return null;
        }

        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(null, null, "PanelHint", false);
    }

    /// <summary>
    /// The same DataTutorialArrow is changed on each call, so a receiver keeping the reference sees
    /// later values.
    /// </summary>
    protected virtual void SendEventRotateArrow(string nameObject, float offsetArrow = -1, SidesTutorialArrow side = SidesTutorialArrow.None)
    {
        if (dataTutorialArrow == null)
        {
            dataTutorialArrow = new DataTutorialArrow(nameObject, offsetArrow, side);
        }
        else
        {
            dataTutorialArrow.NameObject = nameObject;
            dataTutorialArrow.OffsetArrow = offsetArrow;
            dataTutorialArrow.SideArrow = side;
        }

        NotificationCenter.DefaultCenter().PostNotification(this, "OnRotateArrow", dataTutorialArrow);
    }
}
