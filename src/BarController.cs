/*
 * Runs a bar station that cooks one order at a time from a queue. Plates and other senders post
 * "OnBarOrder" notifications whose BarOrder lands in orderQueue. The Worker coroutine moves the
 * head of the queue into currentCookingOrder whenever that field is empty. The Cooking coroutine
 * times that order, waits for a free active tray, places the ingredient there, notifies listeners
 * and the sender, then clears currentCookingOrder so Worker can hand over the next one. Init must
 * run first, since it reads upgrade levels, activates plates and trays, sets the speed multiplier
 * and starts both coroutines.
 */
using RENDATIA;
using System;
using System.Collections;
using System.Collections.Generic;
using Cyvatix.Core;
using Cyvatix.Audio;
using UnityEngine;
using UnityEngine.UI;

public class BarController : ObjectController, IUpgradeObject
{

	/// <summary>
	/// Trays that receive finished ingredients; only the first barTraiesNum are active, and only
	/// active free trays count as room for a new result.
	/// </summary>
	[SerializeField]
	private List<TrayObject> 		barTraies;
	[SerializeField]
	private Slider 					progressBar;
	/// <summary>
	/// Plates that issue orders; Init activates and initialises only the first barPlatesNum of
	/// them.
	/// </summary>
	[SerializeField]
	public List<BarPlate>			BarPlates;
	[SerializeField]
	private float					offsetProgressBar;
	[SerializeField]
	private float					offsetDessertOrder;
	[SerializeField]
	private GameObject				pointArrow;
    [SerializeField]
    private Transform _dessertIndicatorParent;
    [SerializeField]
    private bool                    _needGrillEffect;
    [SerializeField]
    private AudioClip               _dessertWorkAudio;

    [SerializeField]
    private GameObject _grillEffect;
    [SerializeField]
    private GameObject _dessertEffect;

    /// <summary>
    /// FIFO of pending orders: OnBarOrder appends, Worker takes from index 0, and
    /// OnCleanAllPointers empties it.
    /// </summary>
    List<BarOrder>					orderQueue = new List<BarOrder>();
    /// <summary>
    /// Indicators for queued dessert orders; the list is created in Init, so DessertIndicatorCount
    /// is only usable after Init.
    /// </summary>
    private List<DessertIndicator> _dessertIndicators;

    public int DessertIndicatorCount { get { return _dessertIndicators.Count; } }


    public bool IsCooking
    {
        get { return cooking; }
    }

    private AchievmentInfo achievmentInfo;
	/// <summary>
	/// Order being cooked; null means idle, which is the condition Worker waits for before taking
	/// the next queued order.
	/// </summary>
	private BarOrder				currentCookingOrder;
	private List<Ingredient>		readyOrders;
	private int						barTraiesNum;
	private int						barPlatesNum;
	private int						barSpeedUpgrade;
	private float					timeMultiplier;
	private bool					cooking;

	private void Awake()
	{
        achievmentInfo = new AchievmentInfo("cookmeat", 1, false, 1);
	}
    
    public void Init()
    {
        _dessertIndicators = new List<DessertIndicator>();
        // Upgrade values are read once here; later changes reach the bar only through ShowUpgrade
        // or another call to Init.
        barPlatesNum = LocalSingletonBehaviour<UpgradesManager>.I.GetValueUpgradeWithName("Bar1PlatesNum");
		barTraiesNum = LocalSingletonBehaviour<UpgradesManager>.I.GetValueUpgradeWithName("Bar1TraiesNum");
		// The speed level is clamped to 1..100, so the config key built below is at least
		// "Bar1Speed_1" even when the upgrade value is 0 or negative.
		barSpeedUpgrade = Mathf.Clamp(LocalSingletonBehaviour<UpgradesManager>.I.GetValueUpgradeWithName("Bar1Speed"), 1, 100);
        // Collector worlds ignore the upgrades and always use four trays and speed level 2.
        if (GlobalSingletonBehaviour<TransitionManager>.I.IsCollectorWorld()) {
            barTraiesNum = 4;
            barSpeedUpgrade = 2;
        }

		int count = BarPlates.Count;
		for (int i = 0; i < count; i++)
        {
			BarPlate plate = BarPlates[i];
			// A plate stays active only if its index is below barPlatesNum; with barPlatesNum 2
			// and four plates, plates 0 and 1 are shown and plates 2 and 3 are hidden.
			if (i <= barPlatesNum - 1)
            {
                plate.gameObject.SetActive(true);
				plate.Init();
			}
            else
            {
				plate.gameObject.SetActive(false);
			}
		}
		SetTraies(barTraiesNum);
		SetTimeMultiplier(Convert.ToSingle(GlobalSingletonBehaviour<ConfigsData>.I.GetObjectPropertieValue(string.Format("Bar1Speed_{0}", barSpeedUpgrade), "TimeMultiplier")));

        readyOrders = new List<Ingredient>();
		// The observer names match the private handlers OnBarOrder and OnCleanAllPointers below.
		NotificationCenter.DefaultCenter().AddObserver(this, "OnBarOrder");
        NotificationCenter.DefaultCenter().AddObserver(this, "OnCleanAllPointers");
        // Worker and Cooking run for the life of this object and share orderQueue and
        // currentCookingOrder.
        StartCoroutine(Worker());
		StartCoroutine(Cooking());
	}

    public void SetTraies(int barTraiesNum)
    {
        int count = barTraies.Count;
        for (int i = 0; i < count; i++)
        {
            TrayObject tray = barTraies[i];
            // Same rule as for plates: tray i is active when i < barTraiesNum, so a value of 0 or
            // less hides every tray.
            if (i <= barTraiesNum - 1)
            {
                tray.gameObject.SetActive(true);
            }
            else
            {
                tray.gameObject.SetActive(false);
            }
        }
    }

    private void OnCleanAllPointers(Notification notification)
    {
        // Drops pending orders only; an order already in currentCookingOrder still finishes, and
        // dessert indicators stay in their list.
        orderQueue.Clear();
    }

    public void SetTimeMultiplier(float value)
    {
        timeMultiplier = value;
    }

	public void PreviewInit()
	{
		Init();
	}

	public void ShowUpgrade(UpgradeValue upgradeValue)
	{
		switch (upgradeValue.Name)
		{
			case "Bar1TraiesNum":
				SetTraies(upgradeValue.Value);
				break;
			case "Bar1Speed":
				// The level is looked up in the config, as Init does.
				SetTimeMultiplier(Convert.ToSingle(GlobalSingletonBehaviour<ConfigsData>.I.GetObjectPropertieValue(string.Format("Bar1Speed_{0}", upgradeValue.Value), "TimeMultiplier")));
				break;
		}
	}

	public GameObject GetArrowPoint()
	{
		return pointArrow;
	}


	/// <summary>
	/// Every order is queued; dessert orders also get a pooled indicator showing their ingredient,
	/// which is removed when a dessert with that ingredient starts cooking.
	/// </summary>
	private void OnBarOrder(Notification notification)
	{
		orderQueue.Add(notification.data as BarOrder);

        if ((notification.data as BarOrder).OrderType == OrderType.Dessert)
        {
            GameObject obj = LocalSingletonBehaviour<ObjectPool>.I.GetItem(Pool.DessertIndicatorPart, _dessertIndicatorParent);
            DessertIndicator ind = obj.GetComponent<DessertIndicator>();
            ind.ShowIndicator((notification.data as BarOrder).Ingredient);
            _dessertIndicators.Add(obj.GetComponent<DessertIndicator>());
        }
	}

    /// <summary>
    /// Hides and removes only the first indicator whose ingredient matches, so two queued desserts
    /// of the same kind keep one indicator each until each one starts.
    /// </summary>
    private void RemoveDessertIndicator(Ingredient ing)
    {
        foreach (DessertIndicator ind in _dessertIndicators)
        {
            if (ind.Ingridient == ing)
            {
                 _dessertIndicators.Remove(ind);
                ind.HideIndicator();
                // Leaving the loop at once matters: the list was just modified, and continuing a
                // foreach over a changed List throws.
                break;
            }
        }
     
    }
	


	private IEnumerator Worker()
	{
		while (true)
        {
			// Takes at most one order per frame and only when idle, so orders are cooked strictly
			// in arrival order.
			if (currentCookingOrder == null && orderQueue.Count > 0)
            {
                currentCookingOrder = orderQueue[0];
				orderQueue.RemoveAt(0);
            }
			yield return null;
		}
	}

	private IEnumerator Cooking()
	{
		float		deltaTime = 0f;
		float		timeCooking = 0f;
		int			countBarTraies = barTraies.Count;
		while (true)
        {
            if (currentCookingOrder != null)
            {
                Debug.Log("OnBarStart Cooking Ping");
                    NotificationCenter.DefaultCenter().PostNotification(this, "OnBarStartCooking", currentCookingOrder);
                if (currentCookingOrder.OrderType == OrderType.Dessert)
                {
                    RemoveDessertIndicator(currentCookingOrder.Ingredient);
                }
                cooking = true;

                if (currentCookingOrder.OrderType == OrderType.Dessert)
                {
                    _dessertEffect.SetActive(true);
                } else if (_grillEffect != null) {
                    _grillEffect.SetActive(true);
                }

            

                // If there is no grill effect but one is required, one is taken from the pool once
                // and kept in _grillEffect for later orders.
                if (_grillEffect == null && _needGrillEffect)
                {
                    _grillEffect = LocalSingletonBehaviour<ObjectPool>.I.GetItem(Pool.GrillEffect);
                    _grillEffect.SetActive(true);
                }
                // Every plate learns which plate is being cooked for; BarPlate.CleanAllPointers
                // uses this to treat that plate differently.
                foreach (BarPlate plate in BarPlates)
                {
                    plate.CurrentCookPlate = currentCookingOrder.Sender as BarPlate;
                }
                if (currentCookingOrder.OrderType == OrderType.Dessert && _dessertWorkAudio != null)
                {
                    SingletonGlobal<AudioManager>.Instance.PlaySound(_dessertWorkAudio, AudioManager.TypesAudioSource.Sfx, false);
                }
                else
                {
                    SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("bar_grill_work"), AudioManager.TypesAudioSource.Sfx, false);
                }
                
                progressBar.gameObject.SetActive(true);
                Vector3 newPosBar;
                // Base orders place the bar offsetProgressBar behind the sender on z; all other
                // orders place it offsetDessertOrder ahead.
                if (currentCookingOrder.OrderType == OrderType.BaseOrder)
                {
                    newPosBar = new Vector3(currentCookingOrder.Sender.transform.position.x, currentCookingOrder.Sender.transform.position.y, currentCookingOrder.Sender.transform.position.z - offsetProgressBar);
                }
                else
                {
                    newPosBar = new Vector3(currentCookingOrder.Sender.transform.position.x, currentCookingOrder.Sender.transform.position.y, currentCookingOrder.Sender.transform.position.z + offsetDessertOrder);
                }
                progressBar.GetComponent<RectTransform>().position = newPosBar;

                deltaTime = 0f;
                // Example: an order Time of 4 with multiplier 0.5 runs 2 seconds, while
                // progressBar.value climbs from about 0 to 1; a product of 0 or less skips the
                // loop entirely.
                timeCooking = currentCookingOrder.Time * timeMultiplier;
                while (deltaTime < timeCooking)
                {
                    deltaTime += Time.deltaTime;
                    progressBar.value = deltaTime / timeCooking;
                    yield return null;
                }
                // When every active tray is full and nothing is queued, listeners are told the
                // queue is empty before the bar blocks waiting for space.
                if (!AnyPlaceIsFree() && orderQueue.Count == 0)
                {
                    NotificationCenter.DefaultCenter().PostNotification(this, "OnOrdersQueueEmpty");
                }
                // Blocks here until some active tray is free, so a finished order is never dropped
                // for lack of room.
                yield return WaitingPlace();
                countBarTraies = barTraies.Count;
                for (int i = 0; i < countBarTraies; i++)
                {
                    if (barTraies[i].IsFree())
                    {
                        barTraies[i].Init(currentCookingOrder.Ingredient);
                        break;
                    }
                }

                NotificationCenter.DefaultCenter().PostNotification(this, "OnBarOrderComplete", currentCookingOrder.Ingredient);
                SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("bar_grill_ready"), AudioManager.TypesAudioSource.Sfx, false);
                SingletonGlobal<AudioManager>.Instance.StopSound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("bar_grill_work"), 0);
                if (_dessertWorkAudio != null)
                {
                    SingletonGlobal<AudioManager>.Instance.StopSound(_dessertWorkAudio, 0.5f);
                }
                // Each finished order counts once toward the achievement created in Awake.
                NotificationCenter.DefaultCenter().PostNotification(this, "AchievmentHandler", achievmentInfo);
                (currentCookingOrder.Sender as INotificationCallback).SuccessfulCallback();
                cooking = false;
                _grillEffect.SetActive(false);
                _dessertEffect.SetActive(false);
                foreach (BarPlate plate in BarPlates)
                {
                    plate.CurrentCookPlate = currentCookingOrder.Sender as BarPlate;
                }
                // Clearing the order here is what lets Worker move the next queued order in on its
                // next frame.
                currentCookingOrder = null;
                progressBar.gameObject.SetActive(false);
                if (orderQueue.Count == 0)
                {
                    NotificationCenter.DefaultCenter().PostNotification(this, "OnOrdersQueueEmpty");
                }
            }
			yield return null;
		}
	}

	private IEnumerator WaitingPlace()
	{
		bool freePlaceExist = false;
		// Polls once per frame and ends on the first frame that finds an active free tray, so it
		// costs at least one frame even if a tray is already free.
		while (!freePlaceExist)
        {
			freePlaceExist = AnyPlaceIsFree();
			yield return null;
		}
	}

	private bool AnyPlaceIsFree()
	{
		int	countBarTraies = barTraies.Count;
		for (int i = 0; i < countBarTraies; i++)
        {
			// Hidden trays are never counted, even when they are empty.
			if (barTraies[i].gameObject.activeSelf && barTraies[i].IsFree())
            {
				return true;
			}
		}
		return false;
	}
}
