/*
 * Runs a scripted three-client tutorial level in which every step is driven by notifications, each
 * handled by the method named after it. Counters for arrived clients, appeared orders and
 * completed orders decide which step a repeated notification triggers. The cached client tables
 * and the current order's ingredient name tell later handlers where to point the arrow and which
 * branch of AddToInventory applies. A typical path runs from order hint to fruit bin to blender,
 * freezer or dessert station, and then to the client's table. The third completed order ends the
 * tutorial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

public class TutorialImplementation21 : TutorialImplementation
{
    /// <summary>
    /// Only the values 1 to 3 select a table to cache; a fourth arrival still freezes the level
    /// loop but caches nothing.
    /// </summary>
    int countAppearClients;
    int countMenuGived;
    /// <summary>
    /// Selects which order hint OnOrderAppear shows; orders past the third show no hint.
    /// </summary>
    int countOrdersAppear;
    /// <summary>
    /// Counted by OnOrderCompletedClientReturn; reaching 3 ends the tutorial.
    /// </summary>
    int countOrdersComplete;

    /// <summary>
    /// Filled in arrival order by OnClientAppear from the notification data. Handlers that later
    /// dereference these fields rely on the matching client having arrived first, or they hit a
    /// null reference.
    /// </summary>
    InteractiveObject cacheJuiceTable;
    InteractiveObject cacheIcedJuiceTable;
    InteractiveObject cacheDessertTable;
    /// <summary>
    /// Ingredient name of the most recent order; each new order overwrites it. AddToInventory
    /// branches on it, so "007_juice01_ice" sends fruit to the blender and the juice on to the
    /// freezer.
    /// </summary>
    string orderName;

    public override void Launch()
    {
        base.Launch();

        // SetActiveAllObjects with false is posted at the end of the current frame instead of at
        // once.
        StartCoroutine(LaunchDelay());
        // The opening hint has no close callback; the gameplay steps start from the first
        // OnOrderAppear.
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level42_hint6"), true, null, null, null, true, true, 7f);
        // OnOrderCompletedClientReturn is not observed yet; the first client's arrival registers
        // it, so completions are counted only once a client exists.
        StartObserve("OnClientAppear");
        StartObserve("OnOrderAppear");
    }

    IEnumerator LaunchDelay()
    {
        yield return new WaitForEndOfFrame();
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
    }

    /// <summary>
    /// Each arriving client freezes the timer, order flow and leaving, so the player cannot fail
    /// while a step is shown; a completed order reopens the timer and order flow, and leaving
    /// waits for StopTutorial.
    /// </summary>
    void OnClientAppear(Notification notification)
    {
        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = false;
        LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = false;
        LocalSingletonBehaviour<LevelLoopManager>.I.CanClientLeave = false;

        countAppearClients++;

        // The first client's table is cached and made clickable so the player can take its order.
        if (countAppearClients == 1)
        {
            // The data must be an InteractiveObject; a payload of any other type throws
            // InvalidCastException here.
            cacheJuiceTable = (InteractiveObject)notification.data;

            cacheJuiceTable.CanClick = true;

            StartObserve("OnOrderAppear");
            StartObserve("OnOrderCompletedClientReturn");
        }

        // The second client's table is made clickable on arrival, and again once iced juice
        // reaches the inventory.
        if (countAppearClients == 2)
        {
            cacheIcedJuiceTable = (InteractiveObject)notification.data;

            cacheIcedJuiceTable.CanClick = true;
        }
        // The third table is cached for OnBarOrderComplete, which points the arrow at it after the
        // dessert is done.
        if (countAppearClients == 3)
        {
            cacheDessertTable = (InteractiveObject)notification.data;

            cacheDessertTable.CanClick = true;
        }
    }

    void OnOrderAppear(Notification notification)
    {
        countOrdersAppear++;

        // The data must be a ClientOrder. Only the ingredient name is kept.
        orderName = ((ClientOrder)notification.data).ingredient.Name;

        // Each order number shows its own hint and passes a matching callback to the hint panel.
        // For example, the second order shows key tutorial_hnt_level42_hint8 and passes
        // OnPanelHintAfterClose02.
        if (countOrdersAppear == 1)
        {
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level22_hint1"), true, null, OnPanelHintAfterClose01, null, true, true, 7f);
        }
        if (countOrdersAppear == 2)
        {
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level42_hint8"), true, null, OnPanelHintAfterClose02, null, true, true, 7f);
        }
        if (countOrdersAppear == 3)
        {
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level21_hint9"), true, null, OnPanelHintAfterClose03, null, true, true, 7f);
        }
    }

    /// <summary>
    /// Hides every object, re-enables only Fruitbin1 and points the arrow at it. The hint is offset
    /// by the panel's z size on the Top side. AddToInventory is observed only from here on, so
    /// items added earlier trigger no step.
    /// </summary>
    void OnPanelHintAfterClose01()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
        SendEventRotateArrow("Fruitbin1", 150, SidesTutorialArrow.Top);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level41_hint1"), true, null, null, null,
                LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false, 1f);
        StartObserve("AddToInventory");
    }

    /// <summary>
    /// Repeats the first fruit-bin step with the same hint key for the second order.
    /// </summary>
    void OnPanelHintAfterClose02()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
        SendEventRotateArrow("Fruitbin1", 150, SidesTutorialArrow.Top);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level41_hint1"), true, null, null, null,
                LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false, 1f);
        StartObserve("AddToInventory");
    }

    /// <summary>
    /// Same fruit-bin step for the third order, differing only in the hint text key.
    /// </summary>
    void OnPanelHintAfterClose03()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
        SendEventRotateArrow("Fruitbin1", 150, SidesTutorialArrow.Top);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level21_hint10"), true, null, null, null,
                LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false, 1f);
        StartObserve("AddToInventory");
    }

    /// <summary>
    /// Branches on both the added ingredient and orderName. For example, with orderName
    /// "004_Juice01", adding "001_Fruit01" starts the blender step, and adding "004_Juice01" later
    /// hides the trays and points at the first client's table.
    /// </summary>
    void AddToInventory(Notification notification)
    {
        if (((Ingredient)notification.data).Name.Equals("001_Fruit01"))
        {
            // Plain and iced juice both start by blending fruit. JuiceReady is observed so the
            // juicer trays light up when juice is made.
            if (orderName == "004_Juice01" || orderName == "007_juice01_ice")
            {
                SendEventRotateArrow("Blender01", 150, SidesTutorialArrow.Top);
                NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Fruitbin1");
                NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Blender01");

                LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level42_hint1"), true, null, null, null,
                LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Left), false, false, 1f);

                StartObserve("JuiceReady");
            }
        }

        // A dessert order sends fruit to the dessert station instead, and registers for the bar's
        // start and completion notifications.
        if (((Ingredient)notification.data).Name.Equals("001_Fruit01") && orderName == "075_dessert01") {
            SendEventRotateArrow("Dessert", 150, SidesTutorialArrow.Bot);
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Fruitbin1");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Dessert");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "BarTray1");
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level21_hint11"), true, null, null, null,
            LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Left), false, false, 1f);

            StartObserve("OnBarStartCooking");
            StartObserve("OnBarOrderComplete");
        }

        // Plain juice picked up: the trays are hidden and the arrow turns to the first client's
        // table, which cacheJuiceTable must already hold.
        if (((Ingredient)notification.data).Name.Equals("004_Juice01") && orderName == "004_Juice01")
        {
            TurnOffJuicerTrays();
            SendEventRotateArrow(cacheJuiceTable.NameObject, 150, SidesTutorialArrow.Right);
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_basketball_hint1_desktop"), true, null, null, null,
            LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Right), false, false, 1f);
        }

        // Iced juice needs the freezer. The arrow is set on a scene object found by name at
        // distance 250, and JuiceReady is dropped so the tray step does not fire again.
        if (((Ingredient)notification.data).Name.Equals("004_Juice01") && orderName == "007_juice01_ice")
        {
            TurnOffJuicerTrays();
            LocalSingletonBehaviour<TutorialManager>.I.SetArrow(GameObject.Find("TargetArrowPointFreezer"), SidesTutorialArrow.Left, 250);
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Freezer");
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level42_hint11"), true, null, null, null,
            LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Left), false, false, 1f);

            StartObserve("FreezerEndWork");
            StopObserve("JuiceReady");
        }

        // Once the iced juice reaches the inventory, the second client's table becomes clickable;
        // cacheIcedJuiceTable must be set by then.
        if (((Ingredient)notification.data).Name.Equals("007_juice01_ice"))
        {
            cacheIcedJuiceTable.CanClick = true;
        }
    }

    /// <summary>
    /// Cooking has started, so the arrow is cleared by the argument-free SetArrow and the hint is
    /// closed.
    /// </summary>
    void OnBarStartCooking(Notification notification)
    {
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
        LocalSingletonBehaviour<UIManagerGame>.I.ClosePanelHint();
    }

    /// <summary>
    /// Dessert finished: turns the arrow toward the third client's table with a Bot-side hint and
    /// makes that table clickable.
    /// </summary>
    void OnBarOrderComplete(Notification notification)
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "BarTray01");

        SendEventRotateArrow(cacheDessertTable.NameObject, 150, SidesTutorialArrow.Right);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level21_hint13"), true, null, null, null,
            LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Bot), false, false, 1f);
        cacheDessertTable.CanClick = true;
    }

    /// <summary>
    /// Undoes the four TurnOnObject posts from JuiceReady by posting TurnOffObject for each tray.
    /// </summary>
    void TurnOffJuicerTrays()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray01");
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray02");
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray03");
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray04");
    }

    /// <summary>
    /// Only "004_Juice01" reacts. Any other ingredient leaves the subscription in place, and the
    /// matching one removes it, so this step runs once.
    /// </summary>
    void JuiceReady(Notification notification)
    {
        if (((Ingredient)notification.data).Name.Equals("004_Juice01"))
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray01");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray02");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray03");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray04");
            cacheJuiceTable.CanClick = true;
            // The tray arrow uses distance 200 instead of 150, and the hint is pushed 50 further
            // on z, on the Bot side.
            SendEventRotateArrow("JuicerTray03", 200, SidesTutorialArrow.Top);
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_basketball_hint1_phone"), true, null, null, null,
            LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z + 50), SidesTutorialArrow.Bot), false, false, 1f);

            StopObserve("JuiceReady");
        }
    }

    /// <summary>
    /// After the freezer finishes, Freezer is switched on again and the arrow targets the second
    /// client's table object at distance 250.
    /// </summary>
    void FreezerEndWork(Notification notification)
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Freezer");
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow(cacheIcedJuiceTable.gameObject, SidesTutorialArrow.Right, 250);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level42_hint13"), true, null, null, null,
            LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Right), false, false, 1f);

        StartObserve("OnOrderCompleted");
    }

    /// <summary>
    /// The first and second completions clear the arrow and hint and reopen orders and the timer
    /// that OnClientAppear froze. The third completion calls StopTutorial, and later completions do
    /// nothing.
    /// </summary>
    void OnOrderCompletedClientReturn(Notification notification)
    {
        countOrdersComplete++;
   
        if (countOrdersComplete == 1)
        {
            LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
            LocalSingletonBehaviour<UIManagerGame>.I.ClosePanelHint();
            LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = true;
            LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = true;
        }
        if (countOrdersComplete == 2)
        {
            LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
            LocalSingletonBehaviour<UIManagerGame>.I.ClosePanelHint();
            LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = true;
            LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = true;
        }
        if (countOrdersComplete == 3)
        {
            StopTutorial();
        }
    }
}
