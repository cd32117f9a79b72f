/*
 * Runs a tutorial built around a table, a fruit bin, a dessert object and a bar tray, driven by
 * game notifications. Each handler is named after the notification it serves; it shows a hint,
 * moves the arrow, turns objects on by name and observes the next notification, and order
 * completion ends the chain. The client's table is cached as an InteractiveObject and its CanClick
 * flag is switched off while the player is sent to the fruit bin. Clicking is allowed again once
 * the inventory updates. GetFruit is not a notification handler but the callback of the first
 * hint.
 */
using UnityEngine;

public class TutorialImplementation06 : TutorialImplementation
{
    /// <summary>
    /// InteractiveObject from the client-appear notification; its CanClick is set on, off and on
    /// again as the steps go.
    /// </summary>
    private InteractiveObject cacheTable;
    private InteractiveObject cacheFruit;

    public override void Launch()
    {
        base.Launch();

        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        StartObserve("OnClientAppear");
        LocalSingletonBehaviour<LevelLoopManager>.I.CanClientLeave = false;
    }

    private void Start()
    {
        // Repeats the three setup steps of Launch.
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        StartObserve("OnClientAppear");
        LocalSingletonBehaviour<LevelLoopManager>.I.CanClientLeave = false;
    }

    private void OnClientAppear(Notification notification)
    {
        // The notification data must be an InteractiveObject, or the cast throws.
        cacheTable = (InteractiveObject)notification.data;
        cacheTable.CanClick = true;
        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = false;
        // OnOrderAppear is observed only once the table is cached, so it never runs while
        // cacheTable is still unset.
        StartObserve("OnOrderAppear");
        StopObserve("OnClientAppear");
    }

    private void OnOrderAppear(Notification notification)
    {
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow(cacheTable.gameObject.transform.position, SidesTutorialArrow.Top, 200);
        // GetFruit is passed as the hint's callback and carries the tutorial on to the fruit bin.
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level6_hint1"),
            true, null, GetFruit, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), true, false, 1);

        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Plate01");

        StopObserve("OnOrderAppear");
    }

    private void GetFruit()
    {
        SendEventRotateArrow("Fruitbin1", 150, SidesTutorialArrow.Top);

        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level6_hint2"),
            true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Left), false, false, 1);
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
        // The table stays unclickable while the player goes to the fruit bin, until
        // OnInventoryUpdate enables it again.
        cacheTable.CanClick = false;
        StartObserve("AddToInventory");
    }

    private void AddToInventory(Notification notification)
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Dessert");

        SendEventRotateArrow("Dessert", 150, SidesTutorialArrow.Bot);

        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level6_hint3"),
            true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Bot), false, false, 1);

        // Inventory updates are observed only after the first add, so earlier updates are ignored.
        StartObserve("OnInventoryUpdate");
        StopObserve("AddToInventory");
    }

    private void OnInventoryUpdate(Notification notification)
    {
        cacheTable.CanClick = true;
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "BarTray01");
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow(cacheTable.gameObject, SidesTutorialArrow.Top, 200);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level6_hint5"),
           true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false, 1);

        // Order completion is observed last and only ends the tutorial.
        StartObserve("OnOrderCompleted");
        StopObserve("OnInventoryUpdate");
    }

    private void OnOrderCompleted(Notification notification)
    {
        StopTutorial();
    }
}
