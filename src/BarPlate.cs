/*
 * Clickable plate that sends one fixed order to the bar per valid click. The BarOrder is built
 * once in Init from the ingredient for ingredientValue and its "TimeAssemble" config value.
 * countOrders tracks orders that have been sent but not yet answered by SuccessfulCallback or
 * FailedCallback.
 */
using RENDATIA;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BarPlate : InteractiveObject, INotificationCallback
{
	[SerializeField]
	private int 		ingredientValue;

	private float		timeCooking;
	private BarOrder	order;
	private int			countOrders;
	private bool		cooking
	{
		get { return countOrders > 0; }
	}
	public BarPlate		CurrentCookPlate;

	public void Init()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "OnCleanAllPointers");
		timeCooking = System.Convert.ToSingle(GlobalSingletonBehaviour<ConfigsData>.I.GetIngredientPropertieValue(GameConst.GetIngredientWithValue(ingredientValue).SpriteId.ToLower(), "TimeAssemble"));
		order = new BarOrder(GameConst.GetIngredientWithValue(ingredientValue), timeCooking, this, OrderType.BaseOrder);
	}

	public void SuccessfulCallback()
	{
		countOrders--;
		CleanPointer();
	}

	public void FailedCallback()
	{
		countOrders--;
		CleanPointer();
	}

	/// <summary>
	/// The plate currently being cooked for removes its pointers one by one through CleanPointer;
	/// any other plate returns all its pointers to the pool at once.
	/// </summary>
	public override void CleanAllPointers()
	{
		if (CurrentCookPlate == this)
		{
			while (pointers.Count >= 1)
			{
				CleanPointer();
			}
			if (pointers.Count > 0)
			{
				pointers[0].transform.position = transform.position + pointerVericalOffset;
			}
		}
		else
		{
			int	count = pointers.Count;
			for (int i = 0; i < count; i++)
			{
				Transform pointer = pointers[i];
				LocalSingletonBehaviour<ObjectPool>.I.FreeItem(pointer.gameObject);
			}
			pointers.Clear();
		}
	}

	private void OnCleanAllPointers(Notification notification)
	{
		CleanAllPointers();
	}

	protected override IEnumerator Processing()
	{
		if (!CanClick)
		{
			ForceCleanAllPointes();
			yield break;
		}
		// Counted before posting, so cooking already reads true while the order waits in the bar's
		// queue.
		countOrders++;
		NotificationCenter.DefaultCenter().PostNotification(this, "OnBarOrder", order);
		yield return null;
	}
}
