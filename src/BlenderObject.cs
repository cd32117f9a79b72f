/*
 * Blender that turns an inventory item plus its added ingredient into juice. Clicks go to
 * JuicerController. When the blender is idle, Processing takes a matching item from
 * InventoryManager and starts Working. Working waits out the arrive animation, removes the item
 * through a notification, runs the progress bar for workDuration and posts "JuiceReady" with the
 * combined ingredient. SuccessfulCallback then resets the blender for the next run.
 */
using RENDATIA;
using System;
using System.Collections;
using Cyvatix.Core;
using Cyvatix.Audio;
using UnityEngine;
using UnityEngine.UI;

public class BlenderObject : CookingObject, INotificationCallback
{

	[SerializeField]
	private float		workDuration;
	[SerializeField]
	private Slider		progressBar;
	[SerializeField]
	private int			upgradeValue;

	/// <summary>
	/// Non-null while a juice is in progress or awaiting its callback; Processing ignores clicks
	/// while it is set.
	/// </summary>
	private Ingredient	currentIngredient;
    private AchievmentInfo achievmentInfo;
	public bool IsWorking { get; set; }

    public JuicerController JuicerController { get; set; }

    #region Initialization

    protected override void DoAwake()
	{
		base.DoAwake();
        achievmentInfo = new AchievmentInfo("cookfresh", 1, false, 1);
	}

	public void Init(Slider progressBar)
	{
		this.progressBar = progressBar;
		// Default duration for blenders set up this way; the GameObject overload reads the
		// duration from config instead.
		workDuration = 1f;
	}

	#endregion

	#region Pointers and interactivity control

	public override void CleanAllPointers()
	{
        IsClicked = false;
        base.CleanAllPointers();
	}

	public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (!CanClick)
			return;

		// This blender does not handle the click itself; the controller decides which blender
		// receives it.
		JuicerController.ClickFirstBlender();
	}

	public void DestroyProgressBar()
	{
		if (progressBar != null && progressBar.gameObject != null)
		{
			Destroy(progressBar.gameObject);
		}
	}

	#endregion

	#region Visual

	public void Init(GameObject point)
	{
		Sort();

		// The bar is taken from the UI manager, placed 60 units ahead on z, re-parented under the
		// effects canvas while keeping its world position, and made first sibling so the other
		// canvas children draw over it.
		progressBar = LocalSingletonBehaviour<UIManagerGame>.I.GetBlenderProgressBar().GetComponent<Slider>();
		progressBar.transform.position = transform.position + new Vector3(0, 0, 60);
		progressBar.transform.SetParent(LocalSingletonBehaviour<EffectsManager>.I.CanvasUI.transform, true);
		progressBar.transform.SetSiblingIndex(0);
		progressBar.transform.localPosition = new Vector3(progressBar.transform.localPosition.x, progressBar.transform.localPosition.y, 1f);
		progressBar.transform.localRotation = Quaternion.identity;
		progressBar.transform.localScale = Vector3.one;
		progressBar.gameObject.SetActive(false);

		// Duration comes from the config row for this blender's upgradeValue, e.g.
		// "JuicerBlenders_2" for level 2.
		workDuration = System.Convert.ToSingle(GlobalSingletonBehaviour<ConfigsData>.I.GetObjectPropertieValue(string.Format("JuicerBlenders_{0}", upgradeValue), "WorkDuration"));
	}

	protected override void Start()
	{
		base.Start();

		anim = GetComponent<Animator>();
	}

	/// <summary>
	/// Empty override, so this blender does no sorting.
	/// </summary>
	public override void Sort()
	{
	}

	#endregion

	protected override IEnumerator Processing()
	{
		if (!CanClick)
		{
			CleanAllPointers();
			yield break;
		}

		CleanPointer();
		if (currentIngredient != null)
			yield break;

		// Asks for an item matching requiredValues combined with added.Value; null means nothing
		// suitable was found, and the blender stays idle.
		required = LocalSingletonBehaviour<InventoryManager>.I.GetItem(requiredValues, added.Value, 100);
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

	private IEnumerator Working()
	{
		// Busy from the start, so a click during the arrive animation starts no second run.
		IsWorking = true;
		currentIngredient = required + added;
		// Waiting a frame lets the animator enter the arrive state set in Processing before that
		// state is polled.
		yield return new WaitForEndOfFrame();
		while (anim.GetCurrentAnimatorStateInfo(0).IsName("IsArrive"))
		{
			yield return null;
		}
		anim.SetBool("IsArrive", false);

		SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fruit_blender_work"),AudioManager.TypesAudioSource.Sfx, false);
		NotificationCenter.DefaultCenter().PostNotification(this, "RemoveFromInventory", required);

		progressBar.gameObject.SetActive(true);

		anim.SetInteger("Required", required.Value);
		anim.SetBool("Work", true);
		float deltaTime = 0f;
		while (deltaTime < workDuration)
		{
			// Restarts the work sound if it ended before the timer did, except while the level is
			// paused.
			if (!SingletonGlobal<AudioManager>.Instance.IsPlaying(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fruit_blender_work")) && !LocalSingletonBehaviour<LevelLoopManager>.I.IsPause)
			{
				SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fruit_blender_work"),AudioManager.TypesAudioSource.Sfx, false);
			}
			deltaTime += Time.deltaTime;
			progressBar.value = deltaTime / workDuration;
			yield return null;
		}
		SingletonGlobal<AudioManager>.Instance.StopSound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fruit_blender_work"), 0);
		SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("fruit_blender_ready"), AudioManager.TypesAudioSource.Sfx, false);

        NotificationCenter.DefaultCenter().PostNotification(this, "AchievmentHandler", achievmentInfo);
		NotificationCenter.DefaultCenter().PostNotification(this, "JuiceReady", required + added);
	}

	public override void SuccessfulCallback()
	{
		anim.SetBool("Work", false);
		progressBar.gameObject.SetActive(false);
		currentIngredient = null;
		IsWorking = false;
	}

	/// <summary>
	/// Posts the same juice again and clears currentIngredient, so Processing will accept a new
	/// item.
	/// </summary>
	public override void FailedCallback()
	{
		NotificationCenter.DefaultCenter().PostNotification(this, "JuiceReady", required + added);
		currentIngredient = null;
		anim.SetBool("Work", false);
		progressBar.gameObject.SetActive(false);
	}
}
