/*
 * Runs a scripted tutorial level with three clients, in which notification handlers named after
 * their notifications carry the player through fixed steps. Arrival, order and completion counters
 * choose which hint or action each repeated notification triggers. Cached tables of the first,
 * second and third clients, plus the ingredient name of the latest order, steer arrows and branch
 * selection in AddToInventory. Each order moves from a hint to the fruit bin, then to the blender
 * and trays, the freezer, or the dessert station, and ends at the client's table. The tutorial
 * stops on the third completed order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

public class TutorialImplementation41 : TutorialImplementation
{
    /// <summary>
    /// Arrivals 1 to 3 each cache a table; later arrivals only freeze the level loop.
    /// </summary>
    int countAppearClients;
    int countMenuGived;
    /// <summary>
    /// Orders 1 to 3 each get a distinct hint and callback; later orders get none.
    /// </summary>
    int countOrdersAppear;
    /// <summary>
    /// Advanced by OnOrderCompletedClientReturn; the value 3 triggers StopTutorial.
    /// </summary>
    int countOrdersComplete;

    /// <summary>
    /// Assigned from notification data in arrival order. Handlers that use them assume the matching
    /// client already arrived, otherwise they dereference null.
    /// </summary>
    InteractiveObject cacheJuiceTable;
    InteractiveObject cacheIcedJuiceTable;
    InteractiveObject cacheDessertTable;
    /// <summary>
    /// Ingredient name of the newest order, overwritten each time. AddToInventory compares it with
    /// "004_Juice01", "007_juice01_ice" and "075_dessert01" to pick a path.
    /// </summary>
    string orderName;

    public override void Launch()
    {
        base.Launch();

        // Posts SetActiveAllObjects with false only after the current frame ends, not during
        // Launch itself.
        StartCoroutine(LaunchDelay());
        // Opening hint with no close callback; the real steps wait for the first order
        // notification.
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level42_hint6"), true, null, null, null, true, true, 7f);
        // Completion counting starts only after the first client arrives, since that is where
        // OnOrderCompletedClientReturn gets observed.
        StartObserve("OnClientAppear");
        StartObserve("OnOrderAppear");
    }

    IEnumerator LaunchDelay()
    {
        yield return new WaitForEndOfFrame();
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
    }

    /// <summary>
    /// Each arriving client freezes the timer, order flow and leaving; a completed order reopens
    /// the timer and order flow, and leaving waits for StopTutorial.
    /// </summary>
    void OnClientAppear(Notification notification)
    {
        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = false;
        LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = false;
        LocalSingletonBehaviour<LevelLoopManager>.I.CanClientLeave = false;

        countAppearClients++;

        // The first client's table is cached and made clickable so its order can be taken.
        if (countAppearClients == 1)
        {
            // A payload that is not an InteractiveObject throws InvalidCastException on this cast.
            cacheJuiceTable = (InteractiveObject)notification.data;

            cacheJuiceTable.CanClick = true;

            StartObserve("OnOrderAppear");
            StartObserve("OnOrderCompletedClientReturn");
        }

        // The second table is clickable on arrival, and set clickable again when iced juice enters
        // the inventory.
        if (countAppearClients == 2)
        {
            cacheIcedJuiceTable = (InteractiveObject)notification.data;

            cacheIcedJuiceTable.CanClick = true;
        }
        // The third table is kept for the dessert hand-off in OnBarOrderComplete.
        if (countAppearClients == 3)
        {
            cacheDessertTable = (InteractiveObject)notification.data;

            cacheDessertTable.CanClick = true;
        }
    }

    void OnOrderAppear(Notification notification)
    {
        countOrdersAppear++;

        // The payload must be a ClientOrder. Its ingredient name decides every later branch in
        // AddToInventory.
        orderName = ((ClientOrder)notification.data).ingredient.Name;

        // For example, the first order shows key tutorial_hnt_level43_hint1 and passes
        // OnPanelHintAfterClose01 to the hint panel, which starts the fruit-bin step.
        if (countOrdersAppear == 1)
        {
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level43_hint1"), true, null, OnPanelHintAfterClose01, null, true, true, 7f);
        }
        if (countOrdersAppear == 2)
        {
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level43_hint6"), true, null, OnPanelHintAfterClose02, null, true, true, 7f);
        }
        if (countOrdersAppear == 3)
        {
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level41_hint9"), true, null, OnPanelHintAfterClose03, null, true, true, 7f);
        }
    }

    /// <summary>
    /// Hides all objects, then re-enables only Fruitbin1 with an arrow and a Top-side hint offset
    /// by the panel's z size. Because AddToInventory is observed from here, earlier inventory
    /// additions cause no step.
    /// </summary>
    void OnPanelHintAfterClose01()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
        SendEventRotateArrow("Fruitbin1", 150, SidesTutorialArrow.Top);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level43_hint2"), true, null, null, null,
                LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false, 1f);
        StartObserve("AddToInventory");
    }

    /// <summary>
    /// Same fruit-bin step and hint key as for the first order.
    /// </summary>
    void OnPanelHintAfterClose02()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
        SendEventRotateArrow("Fruitbin1", 150, SidesTutorialArrow.Top);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level43_hint2"), true, null, null, null,
                LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false, 1f);
        StartObserve("AddToInventory");
    }

    /// <summary>
    /// Fruit-bin step for the third order, which uses a different hint key.
    /// </summary>
    void OnPanelHintAfterClose03()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
        SendEventRotateArrow("Fruitbin1", 150, SidesTutorialArrow.Top);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level41_hint10"), true, null, null, null,
                LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false, 1f);
        StartObserve("AddToInventory");
    }

    /// <summary>
    /// Picks a step from the pair of added ingredient and orderName. For example, with orderName
    /// "075_dessert01", adding "001_Fruit01" switches on the dessert station and bar tray and
    /// registers the bar handlers.
    /// </summary>
    void AddToInventory(Notification notification)
    {
        if (((Ingredient)notification.data).Name.Equals("001_Fruit01"))
        {
            // Both juice orders start at the blender, and JuiceReady is observed so the trays
            // appear when juice is made.
            if (orderName == "004_Juice01" || orderName == "007_juice01_ice")
            {
                SendEventRotateArrow("Blender01", 150, SidesTutorialArrow.Top);
                NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Fruitbin1");
                NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Blender01");

                LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level43_hint3"), true, null, null, null,
                LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Left), false, false, 1f);

                StartObserve("JuiceReady");
            }
        }

        // Dessert orders skip the blender and go to the dessert station.
        if (((Ingredient)notification.data).Name.Equals("001_Fruit01") && orderName == "075_dessert01") {
            SendEventRotateArrow("Dessert", 150, SidesTutorialArrow.Bot);
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Fruitbin1");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Dessert");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "BarTray1");
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level41_hint11"), true, null, null, null,
            LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Left), false, false, 1f);

            StartObserve("OnBarStartCooking");
            StartObserve("OnBarOrderComplete");
        }

        // Plain juice collected: trays are hidden and the arrow moves to the first client's table.
        if (((Ingredient)notification.data).Name.Equals("004_Juice01") && orderName == "004_Juice01")
        {
            TurnOffJuicerTrays();
            SendEventRotateArrow(cacheJuiceTable.NameObject, 150, SidesTutorialArrow.Right);
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level43_hint5"), true, null, null, null,
            LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Right), false, false, 1f);
        }

        // Iced juice goes to the freezer. The arrow here uses distance 150, against 250 in
        // FreezerEndWork. JuiceReady is dropped so the tray hint does not come back.
        if (((Ingredient)notification.data).Name.Equals("004_Juice01") && orderName == "007_juice01_ice")
        {
            TurnOffJuicerTrays();
            LocalSingletonBehaviour<TutorialManager>.I.SetArrow(GameObject.Find("TargetArrowPointFreezer"), SidesTutorialArrow.Left, 150);
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Freezer");
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level43_hint9"), true, null, null, null,
            LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Left), false, false, 1f);

            StartObserve("FreezerEndWork");
            StopObserve("JuiceReady");
        }

        // Iced juice in the inventory unlocks clicks on the second client's table;
        // cacheIcedJuiceTable must already be set.
        if (((Ingredient)notification.data).Name.Equals("007_juice01_ice"))
        {
            cacheIcedJuiceTable.CanClick = true;
        }
    }

    /// <summary>
    /// Bar cooking started: clears the arrow with the argument-free SetArrow and closes the hint.
    /// </summary>
    void OnBarStartCooking(Notification notification)
    {
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
        LocalSingletonBehaviour<UIManagerGame>.I.ClosePanelHint();
    }

    /// <summary>
    /// Dessert ready: arrow and a Bot-side hint point to the third client's table, which becomes
    /// clickable.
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
    /// Hides the four juicer trays that JuiceReady switched on.
    /// </summary>
    void TurnOffJuicerTrays()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray01");
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray02");
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray03");
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray04");
    }

    /// <summary>
    /// Ignores any ingredient other than "004_Juice01". On a match it unsubscribes itself, so the
    /// trays are lit only once.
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
            // Tray arrow at distance 200; hint placed 50 further on z, on the Bot side.
            SendEventRotateArrow("JuicerTray03", 200, SidesTutorialArrow.Top);
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level43_hint4"), true, null, null, null,
            LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z + 50), SidesTutorialArrow.Bot), false, false, 1f);

            StopObserve("JuiceReady");
        }
    }

    /// <summary>
    /// The freezer has finished: Freezer is switched on again and the arrow targets the iced-juice
    /// client's table object at distance 250.
    /// </summary>
    void FreezerEndWork(Notification notification)
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Freezer");
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow(cacheIcedJuiceTable.gameObject, SidesTutorialArrow.Right, 250);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level43_hint11"), true, null, null, null,
            LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Right), false, false, 1f);

        StartObserve("OnOrderCompleted");
    }

    /// <summary>
    /// The first two completions clear the arrow and hint and reopen orders and the timer that
    /// OnClientAppear locked. The third calls StopTutorial, and any later one does nothing.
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
