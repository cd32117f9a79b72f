/*
 * Runs one freezer unit that turns an inventory ingredient into a frozen one over a timed cycle. A
 * queued tap reaches Processing, which takes the required item from inventory and starts Working.
 * Working waits on the animator, shows a progress bar for workDuration seconds, then displays the
 * result and posts "FreezerEndWork". A later tap hands the result back through "AddToInventory".
 * SuccessfulCallback then empties the unit and plays the close animation, and FailedCallback
 * refills it. RobotFreezJuice feeds RobotWorking the same way, except that it is given the
 * ingredient directly and removes nothing from inventory.
 */
using System;
using System.Collections;
using Cyvatix.Audio;
using Cyvatix.Core;
using UnityEngine;
using UnityEngine.UI;

public class FreezerObject : CookingObject, INotificationCallback
{
	[SerializeField]
	private SpriteRenderer ingredientSprite;

	[SerializeField]
	private SpriteProgressBarController progressBar;

    [SerializeField]
	private Image image;

	[SerializeField]
	private float workDuration;

	[SerializeField]
	private int upgradeValue;

    public GameObject pointProgressBar;

	/// <summary>
	/// Holds the finished ingredient from the end of the arrive animation until SuccessfulCallback
	/// clears it.
	/// </summary>
	private Ingredient currentIngredient;

	private bool isWorking = false;

	/// <summary>
	/// True while ClosingHandler waits for the close animation; both processing paths wait for it
	/// before reopening.
	/// </summary>
	private bool isClosing = false;

	private Coroutine _robotProcessing;

	public SpriteRenderer IngridientSprite
	{
		get
		{
			return ingredientSprite;
		}
	}

	public bool IsWorking
	{
		get
		{
			return isWorking;
		}
	}

	public void DestroyProgressBar()
	{
		if (progressBar != null && progressBar.gameObject != null)
		{
			UnityEngine.Object.Destroy(progressBar.gameObject);
		}
	}

	public void Init()
	{
        progressBar = LocalSingletonBehaviour<UIManagerGame>.I.GetFreezerProgressBar().GetComponent<SpriteProgressBarController>();
        // The bar is placed at the marker's world position first, and SetParent keeps that world
        // position; only the depth is then forced to 1.
        progressBar.transform.position = pointProgressBar.transform.position;
        progressBar.transform.SetParent(LocalSingletonBehaviour<EffectsManager>.I.CanvasUI.transform, true);
        progressBar.transform.SetSiblingIndex(0);
        progressBar.transform.localPosition = new Vector3(progressBar.transform.localPosition.x, progressBar.transform.localPosition.y, 1f);
        progressBar.transform.localRotation = Quaternion.identity;
        progressBar.transform.localScale = Vector3.one;
        image = progressBar.transform.GetChild(0).GetComponent<Image>();
		progressBar.gameObject.SetActive(false);
		// The duration always comes from the "Freezer1_{upgradeValue}" config entry, whichever
		// unit this is.
		workDuration = Convert.ToSingle(GlobalSingletonBehaviour<ConfigsData>.I.GetObjectPropertieValue(string.Format("Freezer1_{0}", upgradeValue), "WorkDuration"));
	}
    
    public void RobotFreezJuice(Ingredient robotIngredient)
    {
        // The robot supplies the ingredient itself, so nothing is taken from inventory. If the
        // unit is busy, the ingredient is stored but no run starts.
        required = robotIngredient;
		if (!isWorking)
		{
			_robotProcessing = StartCoroutine(RobotProcessing());
		}
    }

    private IEnumerator RobotProcessing()
    {
        if (isWorking)
        {
            yield break;
        }
        if (isClosing)
        {
            while (anim.GetCurrentAnimatorStateInfo(0).IsName("Close"))
            {
                yield return null;
            }
        }
        if (required != null)
        {
            if (anim != null)
            {
                anim.SetBool("IsArrive", true);
            }
            StartCoroutine(RobotWorking());
        }
    }

	protected override IEnumerator Processing()
	{
		if (!CanClick)
		{
			// A disabled unit drops every queued pointer, not just the one for this order.
			CleanAllPointers();
			yield break;
		}
		// Frees the pointer for this order before any early exit, so a tap on a busy unit is still
		// used up.
		CleanPointer();
		if (isWorking)
		{
			yield break;
		}
		if (currentIngredient != null)
		{
			// A ready result is handed over only when inventory has room; otherwise it stays and
			// the tap is spent.
			if (!LocalSingletonBehaviour<InventoryManager>.I.InventoryIsFull)
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "AddToInventory", currentIngredient);
				currentIngredient = null;
			}
			yield break;
		}
		required = LocalSingletonBehaviour<InventoryManager>.I.GetItem(requiredValues, added.Value, -1);
		if (isClosing)
		{
			while (anim.GetCurrentAnimatorStateInfo(0).IsName("Close"))
			{
				yield return null;
			}
		}
		if (required != null)
		{
			if (anim != null)
			{
				anim.SetBool("IsArrive", true);
			}
			StartCoroutine(Working());
		}
		yield return null;
	}

	private IEnumerator ClosingHandler()
	{
		isClosing = true;
		// Waits a frame so the animator can enter the Close state before the loop checks it.
		yield return new WaitForEndOfFrame();
		while (anim.GetCurrentAnimatorStateInfo(0).IsName("Close"))
		{
			yield return null;
		}
		anim.SetBool("IsClose", false);
		isClosing = false;
	}

	private IEnumerator RobotWorking()
	{
		Debug.Log("freezerWorking");
		// Set before the arrive animation, so a tap during it starts no second run.
		isWorking = true;
		yield return new WaitForEndOfFrame();
		while (anim.GetCurrentAnimatorStateInfo(0).IsName("IsArrive"))
		{
			yield return null;
		}
		anim.SetBool("IsArrive", false);
		// The result is the required ingredient combined with the station's added value.
		currentIngredient = required + added;
		SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fridge_work"), AudioManager.TypesAudioSource.Sfx, false);
		anim.SetBool("Work", true);
		yield return new WaitForEndOfFrame();
		while (!anim.GetCurrentAnimatorStateInfo(0).IsName("Work"))
		{
			yield return null;
		}
		progressBar.gameObject.SetActive(true);
        image.sprite = LocalSingletonBehaviour<ResourcesManager>.I.GetIngridientSprite(currentIngredient);
		float deltaTime = 0f;
		while (deltaTime < workDuration)
		{
            // Restarts the work loop sound if it ended, unless the level is paused.
            if (!SingletonGlobal<AudioManager>.Instance.IsPlaying(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fridge_work")) && !LocalSingletonBehaviour<LevelLoopManager>.I.IsPause)
			{
				SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fridge_work"), AudioManager.TypesAudioSource.Sfx, false);
			}
			deltaTime += Time.deltaTime;
			// Progress runs from 0 toward 1; for example, with workDuration 4, one second in gives
			// 0.25. A zero or negative duration skips the loop and ends at once.
			progressBar.Value = deltaTime / workDuration;
			yield return null;
		}
		anim.SetBool("Work", false);
		anim.SetBool("Wait", true);
		ingredientSprite.sprite = LocalSingletonBehaviour<ResourcesManager>.I.GetIngridientSprite(currentIngredient);
		progressBar.gameObject.SetActive(false);
        SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fridge_ready"), AudioManager.TypesAudioSource.Sfx, false);
        SingletonGlobal<AudioManager>.Instance.StopSound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fridge_work"), 0f);
        NotificationCenter.DefaultCenter().PostNotification(this, "FreezerEndWork");
		isWorking = false;
    }

    private IEnumerator Working()
	{
		Debug.Log("freezerWorking");
		isWorking = true;
		yield return new WaitForEndOfFrame();
		while (anim.GetCurrentAnimatorStateInfo(0).IsName("IsArrive"))
		{
			yield return null;
		}
		anim.SetBool("IsArrive", false);
		currentIngredient = required + added;
		SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fridge_work"), AudioManager.TypesAudioSource.Sfx, false);
		// Only the player path removes the ingredient from inventory, and it does so after the
		// arrive animation.
		NotificationCenter.DefaultCenter().PostNotification(this, "RemoveFromInventory", required);
		anim.SetBool("Work", true);
		yield return new WaitForEndOfFrame();
		while (!anim.GetCurrentAnimatorStateInfo(0).IsName("Work"))
		{
			yield return null;
		}
		progressBar.gameObject.SetActive(true);
        image.sprite = LocalSingletonBehaviour<ResourcesManager>.I.GetIngridientSprite(currentIngredient);
		float deltaTime = 0f;
		while (deltaTime < workDuration)
		{
            if (!SingletonGlobal<AudioManager>.Instance.IsPlaying(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fridge_work")) && !LocalSingletonBehaviour<LevelLoopManager>.I.IsPause)
			{
				SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fridge_work"), AudioManager.TypesAudioSource.Sfx, false);
			}
			deltaTime += Time.deltaTime;
			progressBar.Value = deltaTime / workDuration;
			yield return null;
		}
		anim.SetBool("Work", false);
		anim.SetBool("Wait", true);
        ingredientSprite.sprite = LocalSingletonBehaviour<ResourcesManager>.I.GetIngridientSprite(currentIngredient);
		progressBar.gameObject.SetActive(false);
        SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fridge_ready"), AudioManager.TypesAudioSource.Sfx, false);
        SingletonGlobal<AudioManager>.Instance.StopSound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fridge_work"), 0f);
        NotificationCenter.DefaultCenter().PostNotification(this, "FreezerEndWork");
		isWorking = false;
	}

	public void SetProgressBar(SpriteProgressBarController bar, Vector3 offset)
	{
		progressBar = bar;
		// An alternative to Init's bar setup: it places the bar at this unit's world position plus
		// an offset in local space, with depth 1, and hides it.
		progressBar.GetComponent<RectTransform>().position = base.transform.position;
		Vector3 localPosition = progressBar.GetComponent<RectTransform>().localPosition;
		progressBar.GetComponent<RectTransform>().localPosition = new Vector3(localPosition.x + offset.x, localPosition.y + offset.y, 1f);
		progressBar.gameObject.SetActive(false);
	}

	public override void SuccessfulCallback()
	{
		// Empties the unit so GetFreeFreezer can pick it again, then plays the close animation.
		currentIngredient = null;
		ingredientSprite.sprite = null;
		anim.SetBool("Wait", false);
		anim.SetBool("IsClose", true);
		StartCoroutine(ClosingHandler());
	}

	public override void FailedCallback()
	{
		// Runs again only if inventory still holds a required item: it takes that item, returns
		// the current result and starts a new cycle.
		if (LocalSingletonBehaviour<InventoryManager>.I.Contains(requiredValues))
		{
			required = LocalSingletonBehaviour<InventoryManager>.I.GetItem(requiredValues);
			NotificationCenter.DefaultCenter().PostNotification(this, "RemoveFromInventory", required);
			NotificationCenter.DefaultCenter().PostNotification(this, "AddToInventory", currentIngredient);
			StartCoroutine(Working());
		}
	}

	private IEnumerator AnimationHandler()
	{
		// Waits until the animator reaches "Arrive" and then clears the flag that triggered it.
		while (!anim.GetCurrentAnimatorStateInfo(0).IsName("Arrive"))
		{
			yield return null;
		}
		if (anim != null)
		{
			anim.SetBool("IsArrive", false);
		}
	}
}
