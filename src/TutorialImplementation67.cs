/*
 * Scripts a three-client tutorial level with plain juice, iced juice and dessert orders, driven
 * entirely by notifications. Launch shows an opening hint and starts listening for client arrivals
 * and new orders. Each arrival freezes the level loop and caches that client's table, and each new
 * order records its ingredient in orderName and shows an intro hint whose close callback lights
 * only the fruit bin. AddToInventory then branches on the picked item and orderName to lead the
 * player through the blender and juicer trays, the freezer or the dessert bar. The first client's
 * table is used for plain juice, the second's for iced juice and the third's for dessert, so the
 * steps only line up when orders come in that sequence; the third completed order ends the
 * tutorial.
 */
using UnityEngine;
using System.Collections;

public class TutorialImplementation67 : TutorialImplementation
{
    /// <summary>
    /// Counts client arrivals; the values 1, 2 and 3 decide which table field gets cached, and
    /// later arrivals only freeze the level loop.
    /// </summary>
    int countAppearClients = 0;
    int countMenuGived = 0;
    /// <summary>
    /// Counts orders; 1 to 3 pick the intro hint, while higher counts still update orderName but
    /// show nothing.
    /// </summary>
    int countOrdersAppear = 0;
    /// <summary>
    /// Counts completed orders; the first two reopen the level loop and the third stops the
    /// tutorial.
    /// </summary>
    int countOrdersComplete = 0;
    /// <summary>
    /// Tables taken from client arrival notifications, kept so later steps can make them clickable
    /// again and aim the arrow at them.
    /// </summary>
    InteractiveObject cacheJuiceTable = null;
    InteractiveObject cacheIcedJuiceTable = null;
    InteractiveObject cacheDessertTable = null;
    /// <summary>
    /// Ingredient name of the most recent order. AddToInventory compares it with the picked item,
    /// so it must be set by OnOrderAppear before the player picks fruit.
    /// </summary>
    string orderName;
    public override void Launch()
    {
        base.Launch();
        // LaunchDelay posts the hide-all notification only at the end of the current frame, after
        // the hint below has been requested.
        StartCoroutine(LaunchDelay());
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level42_hint6"), true, null, null, null, true, true, 7);
        StartObserve("OnClientAppear");
        StartObserve("OnOrderAppear");
    }

    IEnumerator LaunchDelay()
    {
        yield return new WaitForEndOfFrame();
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
    }


    /// <summary>
    /// The notification data is cast straight to InteractiveObject, so a different payload type
    /// throws InvalidCastException.
    /// </summary>
    private void OnClientAppear(Notification notification)
    {
        // Every arriving client freezes the timer, order flow and leaving;
        // OnOrderCompletedClientReturn unlocks the timer and order flow again, StopTutorial leaving.
        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = false;
        LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = false;
        LocalSingletonBehaviour<LevelLoopManager>.I.CanClientLeave = false;
        countAppearClients++;
        // The first arrival also starts the completion listener, so completions are only counted
        // from the first client on.
        if (countAppearClients == 1)
        {
            cacheJuiceTable = (InteractiveObject)notification.data;
            cacheJuiceTable.CanClick = true;
            StartObserve("OnOrderAppear");
			StartObserve("OnOrderCompletedClientReturn");
		}

        if (countAppearClients == 2)
        {
            cacheIcedJuiceTable = (InteractiveObject)notification.data;
            cacheIcedJuiceTable.CanClick = true;
        }

        if (countAppearClients == 3)
        {
            cacheDessertTable = (InteractiveObject)notification.data;
            cacheDessertTable.CanClick = true;
        }
    }

    private void OnOrderAppear(Notification notification)
    {
        countOrdersAppear++;
        // orderName is overwritten on every order, including those past the third, before the
        // count is checked.
        orderName = ((ClientOrder)notification.data).ingredient.Name;
        // The three intro hints differ only in text and close callback, and the three callbacks
        // run the same steps.
        if (countOrdersAppear == 1)
        {
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel7_hint1"), true, null, OnPanelHintAfterClose01, null, true, true, 7);
        }

        if (countOrdersAppear == 2)
        {
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel7_hint6"), true, null, OnPanelHintAfterClose02, null, true, true, 7);
        }

        if (countOrdersAppear == 3)
        {
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel7_hint12"), true, null, OnPanelHintAfterClose03, null, true, true, 7);
        }
    }

    /// <summary>
    /// Hides everything, turns on only Fruitbin1 with the arrow above it, and places the follow-up
    /// hint from the panel's z size on the Top side. Then it waits for a pick-up.
    /// </summary>
    private void OnPanelHintAfterClose01()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
        SendEventRotateArrow("Fruitbin1", 150, SidesTutorialArrow.Top);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel7_hint2"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false, 1);
        StartObserve("AddToInventory");
    }
    private void OnPanelHintAfterClose02()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
        SendEventRotateArrow("Fruitbin1", 150, SidesTutorialArrow.Top);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel7_hint2"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false, 1);
        StartObserve("AddToInventory");
    }
    private void OnPanelHintAfterClose03()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
        SendEventRotateArrow("Fruitbin1", 150, SidesTutorialArrow.Top);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel7_hint2"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false, 1);
        StartObserve("AddToInventory");
    }
    

    /// <summary>
    /// Advances the tutorial by what was just picked up. Fruit leads to the blender for either
    /// juice order and to the dessert bar for the dessert order. Plain juice is sent to the first
    /// client, and juice for the iced order goes to the freezer.
    /// </summary>
    private void AddToInventory(Notification notification)
    {
        // A null payload is ignored; a payload that is not an Ingredient still makes the cast
        // throw.
        if((Ingredient)notification.data == null)
            return;

        if(((Ingredient)notification.data).Name.Equals("001_Fruit01"))
        {
            // Both juice orders take the same blender step. For example, fruit picked while
            // orderName is "007_juice01_ice" still goes here, and the freezer step comes later,
            // when the juice itself is picked.
            if(orderName == "004_Juice01" || orderName == "007_juice01_ice")
            {
                SendEventRotateArrow("Blender01",150, SidesTutorialArrow.Top);
                NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Fruitbin1");
                NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Blender01");
                LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel7_hint3"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Left), false, false, 1);
                StartObserve("JuiceReady");

            }
        }

        // The dessert order skips the blender: fruit goes to the dessert station, with BarTray1
        // lit, and the bar handlers take over from here.
        if (((Ingredient)notification.data).Name.Equals("001_Fruit01") && orderName == "075_dessert01")
        {
            SendEventRotateArrow("Dessert", 150, SidesTutorialArrow.Bot);
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Fruitbin1");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Dessert");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "BarTray1");
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel7_hint14"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Left), false, false, 1);
            StartObserve("OnBarStartCooking");
            StartObserve("OnBarOrderComplete");
        }

        // Plain juice goes straight to the first client, so this needs cacheJuiceTable set by the
        // first arrival.
        if (((Ingredient)notification.data).Name.Equals("004_Juice01") && orderName == "004_Juice01")
        {
            TurnOffJuicerTrays();
            SendEventRotateArrow(cacheJuiceTable.NameObject, 150, SidesTutorialArrow.Right);
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level43_hint5"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Right), false, false, 1);
        }

        if (((Ingredient)notification.data).Name.Equals("004_Juice01") && orderName == "007_juice01_ice")
        {
            // The juice goes to the freezer rather than to a client, so the trays lit by
            // JuiceReady are switched off again and further JuiceReady events are no longer
            // followed.
            TurnOffJuicerTrays();
            // GameObject.Find returns null if no object with this name is active, and SetArrow
            // receives that null.
            LocalSingletonBehaviour<TutorialManager>.I.SetArrow(GameObject.Find("TargetArrowPointFreezer"), SidesTutorialArrow.Left, 150);
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Freezer");
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel7_hint9"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint( new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0),SidesTutorialArrow.Left), false, false, 1);
            StartObserve("FreezerEndWork");
            StopObserve("JuiceReady");
        }

        // Once iced juice is held, the second client's table can be clicked. This needs the second
        // arrival to have set cacheIcedJuiceTable.
        if(((Ingredient)notification.data).Name.Equals("007_juice01_ice"))
        {
            cacheIcedJuiceTable.CanClick = true;
        }
    }

    /// <summary>
    /// Once the bar starts cooking, the arrow and hint are cleared until OnBarOrderComplete points
    /// at the dessert client.
    /// </summary>
    private void OnBarStartCooking(Notification notification)
    {
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
        LocalSingletonBehaviour<UIManagerGame>.I.ClosePanelHint();
    }
    /// <summary>
    /// Points at the third client's table and makes it clickable, so the third arrival must already
    /// have happened.
    /// </summary>
    private void OnBarOrderComplete(Notification notification)
    {
    NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "BarTray01");
        SendEventRotateArrow(cacheDessertTable.NameObject, 150, SidesTutorialArrow.Right);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level21_hint13"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Bot), false, false, 1);
    cacheDessertTable.CanClick = true;
    }

    /// <summary>
    /// Turns off the same four trays that JuiceReady turns on.
    /// </summary>
    private void TurnOffJuicerTrays()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray01");
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray02");
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray03");
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray04");
    }

    /// <summary>
    /// Only plain juice reacts here; any other item keeps the subscription in place until juice
    /// arrives.
    /// </summary>
    private void JuiceReady(Notification notification)
    {
        if (((Ingredient)notification.data).Name.Equals("004_Juice01"))
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray01");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray02");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray03");
            NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray04");
            cacheJuiceTable.CanClick = true;
            SendEventRotateArrow("JuicerTray03", 200, SidesTutorialArrow.Top);
            // The hint sits 50 units further along z than the panel's own size, on the Bot side.
            LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel7_hint4"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z+50), SidesTutorialArrow.Bot), false, false, 1);
            StopObserve("JuiceReady");
        }
    }

    

    private void FreezerEndWork(Notification notification)
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Freezer");
        // The arrow points at the second client's table from the Right, 250 units away, for
        // handing over the iced juice.
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow(cacheIcedJuiceTable.gameObject,SidesTutorialArrow.Right, 250);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level43_hint11"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Right), false, false, 1);
        StartObserve("OnOrderCompleted");
    }

    /// <summary>
    /// Each completion adds to countOrdersComplete before the checks, so a fourth or later
    /// completion matches no branch and does nothing.
    /// </summary>
    private void OnOrderCompletedClientReturn(Notification notification)
	{
		countOrdersComplete++;
        // The first two completions clear the arrow and hint and reopen orders and the timer that
        // OnClientAppear froze, which lets the next client's order come in.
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
