/*
 * Runs a tutorial built around blenders, juicer trays and a freezer by reacting to game
 * notifications, switching scene objects by name, moving the tutorial arrow and showing hint
 * panels. Launch hides every object except Table01, and each handler, named after the notification
 * it serves, starts the observation for the next step. AddToInventory and RemoveFromInventory stay
 * observed across several steps and branch on how many times each has fired. JuiceReady and
 * FreezerEndWork stop themselves after one run. The third add reopens the order, unlocks the timer
 * and reactivates all objects, and the completed order ends the tutorial.
 */
using System;
using UnityEngine;

public class TutorialImplementation04 : TutorialImplementation
{
    /// <summary>
    /// Counts adds: 1 turns on the blenders, 2 swaps trays and blenders for the freezer, and 3
    /// reopens the order and stops observing, so no higher value is acted on.
    /// </summary>
    private int countAddedToInventory;
    /// <summary>
    /// Counts removals: 1 swaps blenders for trays and waits for JuiceReady, and 2 switches off the
    /// freezer and waits for FreezerEndWork before observing stops.
    /// </summary>
    private int countRemovedFromInventory;
    /// <summary>
    /// Table of the arriving client, pointed at when the order appears and again after the freezer
    /// finishes.
    /// </summary>
    private GameObject cachedTable;

    public override void Launch()
    {
        base.Launch();

        // Everything is hidden and only Table01 comes back on, so the player starts with that
        // single table.
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Table01");

        // OnOrderAppear relies on OnClientAppear having run first, because it points the arrow at
        // cachedTable.
        StartObserve("OnClientAppear");
        StartObserve("OnOrderAppear");
    }

    private void OnClientAppear(Notification notification)
    {
        // Timer, order and client departure stay locked until the third add unlocks the timer and
        // opens the order.
        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = false;
        LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = false;
        LocalSingletonBehaviour<LevelLoopManager>.I.CanClientLeave = false;

        // The notification data must be an InteractiveObject: any other type makes the cast throw,
        // and null makes the gameObject access throw.
        cachedTable = ((InteractiveObject)notification.data).gameObject;
        StopObserve("OnClientAppear");
        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = false;
    }

    private void OnOrderAppear(Notification notification)
    {
        // If the order notification arrived before the client one, cachedTable would still be null
        // here.
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow(cachedTable, SidesTutorialArrow.Right, 250);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level4_hint1"),
            true, null, OnPanelHintAfterClose01, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Right), true, true, 7);
        StopObserve("OnOrderAppear");
    }

    private void OnPanelHintAfterClose01()
    {
        // Returns at once when IsWork is false, so a hint closed after the tutorial has stopped
        // turns nothing on.
        if (!IsWork) return;

        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin2");
        SendEventRotateArrow("Fruitbin2", 150, SidesTutorialArrow.Top);

        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level4_hint2"),
            true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false, 1);

        // AddToInventory stays observed for three adds, each picked out by the counter below.
        StartObserve("AddToInventory");
    }

    private void AddToInventory(Notification notification)
    {
        countAddedToInventory++;

        // Example: the first add makes the count 1 and takes this branch, the second makes it 2
        // and the third makes it 3.
        if (countAddedToInventory.Equals(1))
        {
            LocalSingletonBehaviour<TutorialManager>.I.SetArrow(GameObject.Find("Juicer1"), SidesTutorialArrow.Bot, 0);
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Blender01");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Blender02");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Blender03");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Blender04");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Fruitbin2");

            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level4_hint3"),
            true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Left), false, false, 1);
            // Removal handling starts only after the first add.
            StartObserve("RemoveFromInventory");
        }
        else if (countAddedToInventory.Equals(2))
        {
            // Second add: trays and blenders are switched off and only the freezer is switched on
            // for the next step.
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray01");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray02");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray03");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray04");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Freezer");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Blender01");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Blender02");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Blender03");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Blender04");
        }
        else if (countAddedToInventory.Equals(3))
        {
            // Third add: the freezer goes off, the timer and order are opened and every object is
            // reactivated, and stopping the observation means later adds are ignored.
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Freezer");
            LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = true;
            LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = true;
            NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", true);
            StopObserve("AddToInventory");
        }
    }

    private void JuiceReady(Notification notification)
    {
        // Points at a helper object looked up by name rather than at the freezer itself, and
        // GameObject.Find returns null when no active object has that name.
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow(GameObject.Find("TargetArrowPointFreezer"), SidesTutorialArrow.Left, 150);

        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level4_hint4"),
            true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Left), false, false, 1);

        // Runs once, because it is observed only from the first removal and stops itself here.
        StopObserve("JuiceReady");
    }

    private void RemoveFromInventory(Notification notification)
    {
        countRemovedFromInventory++;
        // Example: the first removal makes the count 1 and takes this branch, and the second makes
        // it 2 and takes the next one.
        if (countRemovedFromInventory.Equals(1))
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Blender01");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Blender02");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Blender03");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Blender04");
            // The trays come on as the blenders go off, so at each step only the objects used in
            // that step are active.
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray01");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray02");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray03");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray04");

            LocalSingletonBehaviour<TutorialManager>.I.SetArrow(GameObject.Find("Juicer1"), SidesTutorialArrow.Bot, 0);
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level4_hint5"),
                   true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Bot), false, false, 1);
            LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
            // JuiceReady is observed only from the first removal on.
            StartObserve("JuiceReady");
        }
        else if (countRemovedFromInventory.Equals(2))
        {
            // The second removal clears the arrow and closes the hint without showing a new one,
            // and the freezer stays off until FreezerEndWork turns it back on.
            LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Freezer");
            LocalSingletonBehaviour<UIManagerGame>.I.ClosePanelHint();
            StartObserve("FreezerEndWork");
            StopObserve("RemoveFromInventory");
        }
    }

    /// <summary>
    /// Stopped after one call, so a later freezer run shows the hint no more.
    /// </summary>
    private void FreezerEndWork(Notification notification)
    {
        // The freezer was switched off at the second removal and comes back on only when its
        // work-end notification arrives.
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Freezer");

        LocalSingletonBehaviour<TutorialManager>.I.SetArrow(cachedTable, SidesTutorialArrow.Right, 250);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level4_hint6"),
              true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Right), false, false, 1);
        // Order completion is observed only from this point on.
        StartObserve("OnOrderCompleted");
        StopObserve("FreezerEndWork");
    }

    private void OnOrderCompleted(Notification notification)
    {
        // Locks the timer again after the third add unlocked it, then ends the tutorial.
        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = false;
        StopTutorial();
    }
}
