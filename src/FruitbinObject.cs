/*
 * Makes a tap on a fruit bin post its ingredient to inventory, and plays an arrive animation when
 * the add succeeds.
 */
using System;
using System.Collections;
using UnityEngine;

public class FruitbinObject : InteractiveObject, INotificationCallback
{
	[SerializeField]
	private int ingredientValue;

	private Ingredient ingredient;

	[SerializeField]
	private int upgradeValue = 1;

	protected override void Awake()
	{
		ingredient = GameConst.GetIngredientWithValue(ingredientValue);
		// The ingredient's extra cost comes from the config entry "{NameObject}_{upgradeValue}".
		// This runs before base.Awake, which fetches the animator and disables clicks.
		ingredient.SetAddedCost(Convert.ToInt32(GlobalSingletonBehaviour<ConfigsData>.I.GetObjectPropertieValue(string.Format("{0}_{1}", base.NameObject, upgradeValue), "AdditionalCost")));
		base.Awake();
	}

	protected override IEnumerator Processing()
	{
		if (!CanClick)
		{
			CleanAllPointers();
			yield break;
		}
		// Inventory receives the ingredient; the pointer for this order is freed one frame later.
		NotificationCenter.DefaultCenter().PostNotification(this, "AddToInventory", ingredient);
		yield return null;
		CleanPointer();
	}

	public void SuccessfulCallback()
	{
		if (anim != null)
		{
			anim.SetBool("IsArrive", true);
			StartCoroutine(AnimationHandler());
		}
	}

	public void FailedCallback()
	{
	}

	private IEnumerator AnimationHandler()
	{
		// Waits a frame so the animator can enter "Arrive" before the loop checks it.
		yield return new WaitForEndOfFrame();
		while (anim.GetCurrentAnimatorStateInfo(0).IsName("Arrive"))
		{
			yield return null;
		}
		anim.SetBool("IsArrive", false);
	}

    protected override void OnRotateArrow(Notification notification)
    {
        base.OnRotateArrow(notification);
    }
}
