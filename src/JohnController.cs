/*
 * Runs the dessert station. A queued tap takes a matching item from inventory and sends it to the
 * bar as a timed Dessert BarOrder. _dessertIndicatorCount counts desserts that have been sent but
 * not yet started. The bar's "OnBarStartCooking" notification lowers it, and Processing refuses
 * new orders above two.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class JohnController : CookingObject, INotificationCallback
{
	private float timeCooking;

	private BarOrder order;

	private List<int> _fruits;

	private int _dessertIndicatorCount;

	protected override void Awake()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "OnCleanAllPointers");
		NotificationCenter.DefaultCenter().AddObserver(this, "OnBarStartCooking");
		_fruits = new List<int>
		{
			1,
			2,
			3
		};
		base.Awake();
	}

	private void OnDestroy()
	{
		NotificationCenter.DefaultCenter().RemoveObserver(this, "OnCleanAllPointers");
	}

	/// <summary>
	/// A dessert stops counting as pending once the bar starts cooking it.
	/// </summary>
	private void OnBarStartCooking(Notification notification)
	{
		if ((notification.data as BarOrder).OrderType != OrderType.Dessert)
		{
			return;
		}
		_dessertIndicatorCount--;
	}

	private void OnCleanAllPointers(Notification notification)
	{
		CleanAllPointers();
	}

    /// <summary>
    /// This override skips the base checks for game scene and CanClick; Processing checks CanClick
    /// later.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
	{
		if (pointers.Count < 3)
		{
			AddOrder();
		}
	}

	protected override IEnumerator Processing()
	{
		// Refuses once three desserts are pending; for example, after three sends with none
		// started, the count is 3.
		if (!CanClick || _dessertIndicatorCount > 2)
		{
			Debug.Log("DessertIndicatorCount: " + _dessertIndicatorCount);
			CleanAllPointers();
			yield break;
		}
		required = LocalSingletonBehaviour<InventoryManager>.I.GetItem(requiredValues, addedValue, -1);
		if (required != null)
		{
			NotificationCenter.DefaultCenter().PostNotification(this, "RemoveFromInventory", required);
			// The assembly time is read for the result ingredient, found by required.Value plus
			// addedValue, using its lowercased sprite id.
			timeCooking = Convert.ToSingle(GlobalSingletonBehaviour<ConfigsData>.I.GetIngredientPropertieValue(GameConst.GetIngredientWithValue(required.Value + addedValue).SpriteId.ToLower(), "TimeAssemble"));
			order = new BarOrder(required + added, timeCooking, this, OrderType.Dessert);
			NotificationCenter.DefaultCenter().PostNotification(this, "OnBarOrder", order);
			_dessertIndicatorCount++;
			CleanPointer();
		}
        else
        {
            CleanPointer();
            yield return null;
        }
	}
}
