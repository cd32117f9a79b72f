/*
 * Runs a scripted tutorial of three orders, steering the player with hints, arrows and objects
 * switched on or off. Launch shows an opening hint, subscribes to client and order notifications,
 * and one frame later switches every object off. Each new order stores its ingredient name in
 * orderName and shows an intro hint; closing that hint lights the fruit bin. AddToInventory then
 * compares the picked ingredient with orderName to route the player to the blender, freezer or
 * dessert station. The client tables cached by arrival count are used later, so the code relies on
 * clients arriving in juice, iced juice, dessert order, and the third returned order ends the
 * tutorial.
 */
using UnityEngine;

public class TutorialImplementation61 : TutorialImplementation {
	/// <summary>
	/// Counts OnClientAppear calls; the values 1, 2 and 3 pick which cached table is filled, and
	/// later arrivals only lock the level flags.
	/// </summary>
	int countAppearClients=0;
	int countMenuGived=0;
	/// <summary>
	/// Picks the intro hint for the 1st, 2nd or 3rd order; a fourth order updates orderName but
	/// shows no hint.
	/// </summary>
	int countOrdersAppear=0;
	/// <summary>
	/// Reaching 3 here ends the tutorial; the first two completions only reopen the level loop.
	/// </summary>
	int countOrdersComplete=0;
	/// <summary>
	/// Set from the first client's notification data; used as the arrow target and click target for
	/// the plain juice order.
	/// </summary>
	InteractiveObject cacheJuiceTable;
	InteractiveObject cacheIcedJuiceTable;
	InteractiveObject cacheDessertTable;
	/// <summary>
	/// Ingredient name of the latest order; before any order it is null, and the == comparisons in
	/// AddToInventory are then simply false.
	/// </summary>
	string orderName;

	public TutorialImplementation61 () {}

	public override void Launch () {
		base.Launch();
		StartCoroutine(LaunchDelay());
		LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level42_hint6"), true, null, null, null, true, true, 7);
		StartObserve("OnClientAppear");
		StartObserve("OnOrderAppear");
	}
		
	/// <summary>
	/// Waits until the end of the frame, so the switch-off is posted after Launch and the rest of
	/// the current frame have run, not during Launch itself.
	/// </summary>
	System.Collections.IEnumerator LaunchDelay() {
		yield return new WaitForEndOfFrame();
		NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
	}

	/// <summary>
	/// Every arrival freezes the timer, closes ordering and stops clients leaving.
	/// OnOrderCompletedClientReturn reopens ordering and the timer after the first two completions.
	/// </summary>
	void OnClientAppear(Notification notification) {
		LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = false;
		LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = false;
		LocalSingletonBehaviour<LevelLoopManager>.I.CanClientLeave = false;

		countAppearClients++;
		// Notification data must be an InteractiveObject: any other type makes the cast throw. The
		// first client also starts the completion observer that counts toward the end of the
		// tutorial.
		if (countAppearClients == 1) {
			cacheJuiceTable = (InteractiveObject)notification.data;
			cacheJuiceTable.CanClick = true;
			StartObserve("OnOrderAppear");
			StartObserve("OnOrderCompletedClientReturn");
		}
		if (countAppearClients == 2) {
			cacheIcedJuiceTable = (InteractiveObject)notification.data;
			cacheIcedJuiceTable.CanClick = true;
		}
		if (countAppearClients == 3) {
			cacheDessertTable = (InteractiveObject)notification.data;
			cacheDessertTable.CanClick = true;
		}
	}

	void OnOrderAppear(Notification notification) {
		countOrdersAppear++;
		// Overwritten on every order, so AddToInventory always routes by the most recent order
		// only.
		orderName = ((ClientOrder)notification.data).ingredient.Name;
		if(countOrdersAppear == 1) {
			LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel1_hint7"), true, null, OnPanelHintAfterClose01, null, true, true, 7);
		}
		if(countOrdersAppear == 2) {
			LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel1_hint1"), true, null, OnPanelHintAfterClose02, null, true, true, 7);
		}
		if(countOrdersAppear == 3) {
			LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel1_hint13"), true, null, OnPanelHintAfterClose03, null, true, true, 7);
		}
	}

	/// <summary>
	/// Switches everything off, then re-enables only the fruit bin so it is the one usable object.
	/// After that it points the arrow at it, shows a positioned hint, and starts reacting to
	/// inventory pickups.
	/// </summary>
	void OnPanelHintAfterClose01() {
		NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
		SendEventRotateArrow ("Fruitbin1", 150.0f, SidesTutorialArrow.Top);
		// The hint is offset along z by the panel's own z size and anchored with the arrow on top.
		LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel1_hint2"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0.0f, 0.0f, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false);
		StartObserve("AddToInventory");
	}

	/// <summary>
	/// Same steps as the first close callback, run after the second order's intro hint.
	/// </summary>
	void OnPanelHintAfterClose02() {
		NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
		SendEventRotateArrow ("Fruitbin1", 150.0f, SidesTutorialArrow.Top);
		LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel1_hint2"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0.0f, 0.0f, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false);
		StartObserve("AddToInventory");
	}

	/// <summary>
	/// Same steps again for the third order's intro hint.
	/// </summary>
	void OnPanelHintAfterClose03() {
		NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
		SendEventRotateArrow ("Fruitbin1", 150.0f, SidesTutorialArrow.Top);
		LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel1_hint2"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0.0f, 0.0f, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false);
		StartObserve("AddToInventory");
	}

	/// <summary>
	/// Example with orderName "007_juice01_ice": picking "001_Fruit01" leads to the blender and
	/// JuiceReady. Picking "004_Juice01" leads to the freezer and stops JuiceReady, and picking
	/// "007_juice01_ice" makes the second client's table clickable.
	/// </summary>
	void AddToInventory(Notification notification) {
		// Returns before any Name access when the pickup carries no ingredient.
		if ((Ingredient)notification.data == null) {
			return;
		}
		// Fruit picked for either juice order: the bin goes off, the blender comes on, and
		// JuiceReady starts watching for the blended result.
		if (((Ingredient)notification.data).Name.Equals("001_Fruit01") ){
			if(orderName == "004_Juice01" || orderName == "007_juice01_ice") {
				SendEventRotateArrow ("Blender01", 150.0f, SidesTutorialArrow.Top);
				NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Fruitbin1");
				NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Blender01");
				LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel1_hint3"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0.0f, 0.0f), SidesTutorialArrow.Left), false, false);
				StartObserve("JuiceReady");
			}
		}
		// Fruit picked for the dessert order: the dessert station and its tray come on instead of
		// the blender, and both bar cooking events are observed.
		if (((Ingredient)notification.data).Name.Equals("001_Fruit01") && (orderName == "075_dessert01")){
			SendEventRotateArrow ("Dessert", 150.0f, SidesTutorialArrow.Bot);
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Fruitbin1");
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Dessert");
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "BarTray1");
			LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel1_hint15"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0.0f, 0.0f), SidesTutorialArrow.Left), false, false);
			StartObserve("OnBarStartCooking");
			StartObserve("OnBarOrderComplete");
		}
		// Plain juice picked up: the trays go off and the arrow moves to the first client's table
		// to deliver it.
		if (((Ingredient)notification.data).Name.Equals("004_Juice01") && orderName == "004_Juice01") {
			TurnOffJuicerTrays();
			SendEventRotateArrow (cacheJuiceTable.NameObject, 150.0f, SidesTutorialArrow.Right);
			LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel7_hint11"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0.0f, 0.0f), SidesTutorialArrow.Right), false, false);
		}
		// Juice picked up for the iced order: the arrow goes to the scene object named
		// TargetArrowPointFreezer, and the freezer comes on. JuiceReady stops so the trays are not
		// lit again.
		if (((Ingredient)notification.data).Name.Equals("004_Juice01") && orderName == "007_juice01_ice") {
			TurnOffJuicerTrays();
			LocalSingletonBehaviour<TutorialManager>.I.SetArrow(GameObject.Find("TargetArrowPointFreezer"), SidesTutorialArrow.Left, 150.0f);
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Freezer");
			LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel1_hint4"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0.0f, 0.0f), SidesTutorialArrow.Left), false, false);
			StartObserve("FreezerEndWork");
			StopObserve("JuiceReady");
		}
		// Checked against the ingredient alone, not orderName, and relies on the second client
		// having already been cached.
		if (((Ingredient)notification.data).Name.Equals("007_juice01_ice")){
			cacheIcedJuiceTable.CanClick = true;
		}
	}

	/// <summary>
	/// Uses the parameterless SetArrow together with ClosePanelHint, the same pair used when an
	/// order completes, once the player starts cooking at the bar.
	/// </summary>
	void OnBarStartCooking(Notification notification) {
		LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
		LocalSingletonBehaviour<UIManagerGame>.I.ClosePanelHint();
	}

	/// <summary>
	/// Needs cacheDessertTable, which is set only on the third client's arrival.
	/// </summary>
	void OnBarOrderComplete(Notification notification) {
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "BarTray01");
		SendEventRotateArrow (cacheDessertTable.NameObject, 150.0f, SidesTutorialArrow.Right);
		LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel1_hint17"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0.0f, 0.0f, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Bot), false, false);
		cacheDessertTable.CanClick = true;
	}

	/// <summary>
	/// Undoes the four tray switches made in JuiceReady once the juice has been taken.
	/// </summary>
	void TurnOffJuicerTrays() {
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray01");
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray02");
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray03");
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray04");
	}

	/// <summary>
	/// Reacts only to "004_Juice01". The hint's z offset is the panel size plus 50, so a panel z of
	/// 100 gives 150, and observation stops after the first match.
	/// </summary>
	void JuiceReady(Notification notification) {
		if(((Ingredient)notification.data).Name.Equals("004_Juice01")) {
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray01");
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray02");
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray03");
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray04");
			cacheJuiceTable.CanClick = true;
			SendEventRotateArrow ("JuicerTray03", 200.0f, SidesTutorialArrow.Top);
			LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel1_hint12"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0.0f, 0.0f, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z + 50.0f), SidesTutorialArrow.Bot), false, false);
			StopObserve("JuiceReady");
		}
	}

	/// <summary>
	/// The arrow distance of 250 is larger than the 150 used elsewhere, aimed at the second
	/// client's table.
	/// </summary>
	void FreezerEndWork(Notification notification) {
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Freezer");
		LocalSingletonBehaviour<TutorialManager>.I.SetArrow(cacheIcedJuiceTable.gameObject, SidesTutorialArrow.Right, 250.0f);
		LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel1_hint17"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0.0f, 0.0f), SidesTutorialArrow.Right), false, false);
		StartObserve("OnOrderCompleted");
	}

	/// <summary>
	/// Counts each returned completed order. The first two clear the guidance and reopen ordering
	/// and the timer so the next client can come, the third ends the tutorial, and later calls do
	/// nothing.
	/// </summary>
	void OnOrderCompletedClientReturn(Notification notification) {
		countOrdersComplete++;
		
		if (countOrdersComplete == 1){
			LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
			LocalSingletonBehaviour<UIManagerGame>.I.ClosePanelHint();
			LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = true;
			LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = true;

		}
		if (countOrdersComplete == 2){
			LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
			LocalSingletonBehaviour<UIManagerGame>.I.ClosePanelHint();
			LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = true;
			LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = true;
		}
		if (countOrdersComplete == 3){
			StopTutorial();
		}
	}
}
