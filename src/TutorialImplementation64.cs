/*
 * Runs a three-order tutorial that walks the player through juice, iced juice and dessert orders,
 * using hints, arrows and objects switched on or off. Launch shows a first hint and subscribes to
 * client and order notifications, then switches all objects off after the current frame. Client
 * arrivals fill three cached tables by count, and each order stores its ingredient name in
 * orderName. The hint shown for each order enables the fruit bin when it closes. From there,
 * inventory pickups compared against orderName lead to the blender, the freezer or the dessert
 * station. The tutorial stops on the third returned order.
 */
using UnityEngine;

public class TutorialImplementation64 : TutorialImplementation {
	/// <summary>
	/// Arrival counter; only the values 1 to 3 store a table, and every arrival relocks the level
	/// loop.
	/// </summary>
	int countAppearClients=0;
	int countMenuGived=0;
	/// <summary>
	/// Selects among three intro hints, each with its own close callback.
	/// </summary>
	int countOrdersAppear=0;
	/// <summary>
	/// Drives OnOrderCompletedClientReturn, where the value 3 calls StopTutorial.
	/// </summary>
	int countOrdersComplete=0;
	/// <summary>
	/// First arriving client's object, later the arrow target after plain juice is picked and
	/// clickable again when juice is ready.
	/// </summary>
	InteractiveObject cacheJuiceTable;
	InteractiveObject cacheIcedJuiceTable;
	InteractiveObject cacheDessertTable;
	/// <summary>
	/// Latest order's ingredient name, compared in AddToInventory; null until the first order
	/// arrives, which matches no branch.
	/// </summary>
	string orderName;

	public TutorialImplementation64 () {}

	public override void Launch () {
		base.Launch();
		StartCoroutine(LaunchDelay());
		LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level42_hint6"), true, null, null, null, true, true, 7);
		StartObserve("OnClientAppear");
		StartObserve("OnOrderAppear");
	}
		
	/// <summary>
	/// Defers the global switch-off to the end of the frame instead of posting it inside Launch.
	/// </summary>
	System.Collections.IEnumerator LaunchDelay() {
		yield return new WaitForEndOfFrame();
		NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
	}

	/// <summary>
	/// Locks timer, ordering and client leaving on each arrival, so nothing moves on until a
	/// completion reopens the first two.
	/// </summary>
	void OnClientAppear(Notification notification) {
		LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = false;
		LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = false;
		LocalSingletonBehaviour<LevelLoopManager>.I.CanClientLeave = false;

		countAppearClients++;
		// The cast throws if data is not an InteractiveObject. Completion counting starts only
		// here, with the first client.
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
		// Each new order replaces the previous name, so routing follows only the current order.
		orderName = ((ClientOrder)notification.data).ingredient.Name;
		// Orders one to three show different hints, and a fourth order shows none.
		if(countOrdersAppear == 1) {
			LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel4_hint1"), true, null, OnPanelHintAfterClose01, null, true, true, 7);
		}
		if(countOrdersAppear == 2) {
			LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel4_hint6"), true, null, OnPanelHintAfterClose02, null, true, true, 7);
		}
		if(countOrdersAppear == 3) {
			LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel4_hint12"), true, null, OnPanelHintAfterClose03, null, true, true, 7);
		}
	}

	/// <summary>
	/// After the intro hint closes, all objects go off except the fruit bin, which gets the arrow
	/// and a hint placed above it. Pickups are then observed.
	/// </summary>
	void OnPanelHintAfterClose01() {
		NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
		SendEventRotateArrow ("Fruitbin1", 150.0f, SidesTutorialArrow.Top);
		LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel4_hint2"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0.0f, 0.0f, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false);
		StartObserve("AddToInventory");
	}

	/// <summary>
	/// Identical steps for the second order's hint.
	/// </summary>
	void OnPanelHintAfterClose02() {
		NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
		SendEventRotateArrow ("Fruitbin1", 150.0f, SidesTutorialArrow.Top);
		LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel4_hint2"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0.0f, 0.0f, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false);
		StartObserve("AddToInventory");
	}

	/// <summary>
	/// Identical steps for the third order's hint.
	/// </summary>
	void OnPanelHintAfterClose03() {
		NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Fruitbin1");
		SendEventRotateArrow ("Fruitbin1", 150.0f, SidesTutorialArrow.Top);
		LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel4_hint2"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0.0f, 0.0f, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false);
		StartObserve("AddToInventory");
	}

	/// <summary>
	/// Picks a branch from the picked ingredient and orderName. For example, "001_Fruit01" with
	/// order "075_dessert01" goes to the dessert station and tray, while the same fruit with
	/// "004_Juice01" goes to the blender.
	/// </summary>
	void AddToInventory(Notification notification) {
		// Stops before Name is read on an ingredient-less pickup.
		if ((Ingredient)notification.data == null) {
			return;
		}
		if (((Ingredient)notification.data).Name.Equals("001_Fruit01") ){
			// Either juice order sends the fruit to the blender; JuiceReady then lights the trays
			// once blended juice exists.
			if(orderName == "004_Juice01" || orderName == "007_juice01_ice") {
				SendEventRotateArrow ("Blender01", 150.0f, SidesTutorialArrow.Top);
				NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Fruitbin1");
				NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Blender01");
				LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel4_hint3"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0.0f, 0.0f), SidesTutorialArrow.Left), false, false);
				StartObserve("JuiceReady");
			}
		}
		// The dessert path skips the blender and waits for the bar to start and finish cooking.
		if (((Ingredient)notification.data).Name.Equals("001_Fruit01") && (orderName == "075_dessert01")){
			SendEventRotateArrow ("Dessert", 150.0f, SidesTutorialArrow.Bot);
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "Fruitbin1");
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Dessert");
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "BarTray1");
			LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel4_hint14"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0.0f, 0.0f), SidesTutorialArrow.Left), false, false);
			StartObserve("OnBarStartCooking");
			StartObserve("OnBarOrderComplete");
		}
		// Plain juice collected: trays off, arrow to the first client so the order can be served.
		if (((Ingredient)notification.data).Name.Equals("004_Juice01") && orderName == "004_Juice01") {
			TurnOffJuicerTrays();
			SendEventRotateArrow (cacheJuiceTable.NameObject, 150.0f, SidesTutorialArrow.Right);
			LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level43_hint5"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0.0f, 0.0f), SidesTutorialArrow.Right), false, false);
		}
		// Juice for the iced order: freezer on, arrow at the object found by name
		// TargetArrowPointFreezer. JuiceReady stops so the trays stay off.
		if (((Ingredient)notification.data).Name.Equals("004_Juice01") && orderName == "007_juice01_ice") {
			TurnOffJuicerTrays();
			LocalSingletonBehaviour<TutorialManager>.I.SetArrow(GameObject.Find("TargetArrowPointFreezer"), SidesTutorialArrow.Left, 150.0f);
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Freezer");
			LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel4_hint9"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0.0f, 0.0f), SidesTutorialArrow.Left), false, false);
			StartObserve("FreezerEndWork");
			StopObserve("JuiceReady");
		}
		// Enables the second client's table for any iced juice pickup, whatever orderName holds.
		if (((Ingredient)notification.data).Name.Equals("007_juice01_ice")){
			cacheIcedJuiceTable.CanClick = true;
		}
	}

	/// <summary>
	/// Clears the arrow and hint as soon as bar cooking begins.
	/// </summary>
	void OnBarStartCooking(Notification notification) {
		LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
		LocalSingletonBehaviour<UIManagerGame>.I.ClosePanelHint();
	}

	/// <summary>
	/// Turns the finished tray on and points at the third client's table, with the hint anchored by
	/// its top side.
	/// </summary>
	void OnBarOrderComplete(Notification notification) {
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "BarTray01");
		SendEventRotateArrow (cacheDessertTable.NameObject, 150.0f, SidesTutorialArrow.Right);
		LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level21_hint13"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0.0f, 0.0f, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false);
		// The third client, switched off with everything when its hint closed, becomes clickable
		// again once the dessert is complete.
		cacheDessertTable.CanClick = true;
	}

	/// <summary>
	/// Reverses the tray switches that JuiceReady makes.
	/// </summary>
	void TurnOffJuicerTrays() {
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray01");
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray02");
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray03");
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOffObject", "JuicerTray04");
	}

	/// <summary>
	/// Ignores results other than "004_Juice01"; the hint sits lower by an extra 50 on z, for
	/// example 100 becomes 150. Observation then stops after this first juice.
	/// </summary>
	void JuiceReady(Notification notification) {
		if(((Ingredient)notification.data).Name.Equals("004_Juice01")) {
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray01");
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray02");
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray03");
			NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "JuicerTray04");
			cacheJuiceTable.CanClick = true;
			SendEventRotateArrow ("JuicerTray03", 200.0f, SidesTutorialArrow.Top);
			LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_collectorlevel4_hint4"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0.0f, 0.0f, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z + 50.0f), SidesTutorialArrow.Bot), false, false);
			StopObserve("JuiceReady");
		}
	}

	/// <summary>
	/// Freezer work done: the freezer comes back on and the arrow targets the second client at a
	/// distance of 250.
	/// </summary>
	void FreezerEndWork(Notification notification) {
		NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "Freezer");
		LocalSingletonBehaviour<TutorialManager>.I.SetArrow(cacheIcedJuiceTable.gameObject, SidesTutorialArrow.Right, 250.0f);
		LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level43_hint11"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0.0f, 0.0f), SidesTutorialArrow.Right), false, false);
		StartObserve("OnOrderCompleted");
	}

	/// <summary>
	/// Counts returned orders from one. After each of the first two, it clears the arrow and hint
	/// and reopens ordering and the timer. On the third it ends the tutorial.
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
