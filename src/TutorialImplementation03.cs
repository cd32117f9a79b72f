/*
 * Runs a step-by-step tutorial for one order by reacting to game notifications one at a time. At
 * each step it turns scene objects on and off by name, points the tutorial arrow and shows a hint
 * panel. Each handler has the same name as the notification passed to StartObserve and
 * StopObserve, and most handlers stop their own observation and start the next. This chains the
 * steps from the client's arrival to the order's completion. The level-loop flags are locked when
 * the client appears, and only TimerIsUnlock is set back, once the order completes.
 */
using System;
using UnityEngine;

public class TutorialImplementation03 : TutorialImplementation
{
    /// <summary>
    /// Game object of the InteractiveObject carried by the client-appear notification; the second
    /// inventory add points the arrow back at it.
    /// </summary>
    private GameObject cachedTable;
    /// <summary>
    /// Counts AddToInventory notifications: a count of 1 opens the blender step and any other count
    /// sends the player back to the table.
    /// </summary>
    private int countAdded;
    private DataTutorialArrow dataTutorialArrow;

    public override void Launch()
    {
        base.Launch();
        // Both notifications are observed from launch; each handler stops its own observation, so
        // each runs at most once.
        StartObserve("OnClientAppear");
        StartObserve("OnOrderAppear");
    }

    private void OnClientAppear(Notification notification)
    {
        // Locks the level loop so the order stays closed, the timer stands still, the client
        // cannot leave and the level cannot end while the tutorial runs.
        LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = false;
        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = false;
        LocalSingletonBehaviour<LevelLoopManager>.I.CanClientLeave = false;
        LocalSingletonBehaviour<LevelLoopManager>.I.CanEnd = false;

        // The notification data must be an InteractiveObject: any other type makes the cast throw,
        // and null makes the gameObject access throw.
        this.cachedTable = ((InteractiveObject)notification.data).gameObject;
        StopObserve("OnClientAppear");
        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = false;
    }

    private void OnOrderAppear(Notification notification)
    {
        // Hides every object first so that each later step can turn on only the objects it needs.
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        SendEventRotateArrow("Table03", 220, SidesTutorialArrow.Right);

        // Hints placed on the Right or Left get the panel's x size and hints placed on the Top or
        // Bot get its z size, a pattern every hint here follows. OnPanelHintAfterClose01 is passed
        // as the callback that carries the chain on.
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level5_hint1"),
            true, null, OnPanelHintAfterClose01, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Right), true, true, 7);
        StopObserve("OnOrderAppear");
    }

    private void OnPanelHintAfterClose01()
    {
        // Returns at once when IsWork is false, so a callback that arrives after the tutorial has
        // stopped turns nothing on.
        if (!IsWork) return;
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin3");
        SendEventRotateArrow("Fruitbin3", 150, SidesTutorialArrow.Top);

        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level5_hint2"),
            true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false, 1);
        // Inventory adds are counted from here, and the observation stays open until the else
        // branch closes it.
        StartObserve("AddToInventory");
    }

    private void AddToInventory(Notification notification)
    {
        countAdded++;

        // Example: the first add makes countAdded 1 and takes this branch, and the next add makes
        // it 2 and takes the else branch.
        if (countAdded.Equals(1))
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Blender01");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Blender02");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Blender03");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Fruitbin3");
            LocalSingletonBehaviour<TutorialManager>.I.SetArrow(GameObject.Find("Juicer1"), SidesTutorialArrow.Bot, -50);
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level5_hint3"),
            true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Bot), false, false, 1);
            // Removals are handled only after the first add, so a removal before then does nothing
            // here.
            StartObserve("RemoveFromInventory");
        }
        else
        {
            // Any add after the first leads back to the table, and the stop below keeps this
            // branch to a single run.
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Table03");
            LocalSingletonBehaviour<TutorialManager>.I.SetArrow(cachedTable, SidesTutorialArrow.Right, 220);
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level5_hint4"),
                true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Right), false, false, 1);
            StopObserve("AddToInventory");
            // Order completion is observed only once the player has been sent back to the table.
            StartObserve("OnOrderCompleted");
        }
    }
    private void OnOrderCompleted(Notification notification)
    {
        // Releases the timer that OnClientAppear locked, then ends the tutorial.
        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = true;
        StopTutorial();
    }

    private void RemoveFromInventory(Notification notification)
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Blender01");
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Blender02");
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Blender03");
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow(GameObject.Find("Juicer1"), SidesTutorialArrow.Bot, -50);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level5_hint5"),
                   true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Bot), false, false, 1);
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
        // Handles a single removal: it stops itself and hands over to JuiceReady.
        StartObserve("JuiceReady");
        StopObserve("RemoveFromInventory");
    }

    private void JuiceReady(Notification notification)
    {
        // All four juicer trays are enabled, while the arrow points only at the first.
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray01");
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray02");
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray03");
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray04");

        SendEventRotateArrow("JuicerTray01", 150, SidesTutorialArrow.Right);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level5_hint6"),
            true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Right), false, false, 1);
        StopObserve("JuiceReady");
    }
}
