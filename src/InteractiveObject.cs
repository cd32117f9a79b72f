/*
 * Base class for tappable level objects. A tap adds a pointer marker and queues the object in
 * QueueManager. ProcessOrder later runs the subclass's Processing and then asks the queue for the
 * next order. Named notifications switch CanClick on or off, and pointers are kept in a row
 * centred above the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class InteractiveObject : RootObject, IPointerDownHandler, IEventSystemHandler
{
	[SerializeField]
	private Transform target;

	[SerializeField]
	protected Animator anim;

	protected bool processing;

	[SerializeField]
	protected bool shouldClear = true;

    /// <summary>
    /// When false, "SetActiveAllObjects" broadcasts cannot enable this object; only "TurnOnObject"
    /// can.
    /// </summary>
    [SerializeField]
	private bool IsCanClick = true;

	[HideInInspector]
	public bool CanClick = true;

    [SerializeField]
    private string nameObject = "DefaultObjectName";

	/// <summary>
	/// Spacing between neighbouring pointers; each shift moves pointers by half of it, which is 5
	/// units.
	/// </summary>
	private readonly Vector3 pointerHorizontalOffset = new Vector3(10f, 0f, 0f);

	protected Vector3 pointerVericalOffset = Vector3.zero;

	/// <summary>
	/// One pooled marker per pending order, oldest first; CleanPointer removes from the front.
	/// </summary>
	public List<Transform> pointers = new List<Transform>();

    public string NameObject
    {
		get
		{
			return nameObject;
		}
		set
		{
			nameObject = value;
		}    
	}

	public Transform Target
	{
		get
		{
			return target;
		}
		set
		{
			target = value;
		}
	}

	public bool IsClicked { get; set; }

    protected abstract IEnumerator Processing();

	protected virtual void Awake()
	{
		anim = GetComponent<Animator>();
		DoAwake();
		// Objects start unclickable until a "TurnOnObject" or "SetActiveAllObjects" notification
		// enables them.
		CanClick = false;
	}

	protected virtual void DoAwake()
	{
        NotificationCenter.DefaultCenter().AddObserver(this, "SetActiveAllObjects");
		NotificationCenter.DefaultCenter().AddObserver(this, "TurnOffObject");
		NotificationCenter.DefaultCenter().AddObserver(this, "TurnOnObject");
		NotificationCenter.DefaultCenter().AddObserver(this, "OnRotateArrow");
	}

    public virtual void OnPointerDown(PointerEventData eventData)
	{
		if (!GlobalSingletonBehaviour<TransitionManager>.I.CurrentSceneIsGame())
		{
			return;
		}
		if (!CanClick)
		{
            return;
        }
		// A player tap queues at most three orders at once; SimulateClick skips this limit.
		if (pointers.Count < 3)
		{
			AddOrder();
		}
	}

	public virtual void AddOrder()
	{
		LocalSingletonBehaviour<QueueManager>.I.AddTargetToQueue(this);
		AddPointer();
	}

	private void AddPointer()
	{
		Transform newPointer = LocalSingletonBehaviour<ObjectPool>.I.GetItem(0).transform;
		// Keeps the row centred. The first pointer sits at p; adding a second moves it to p-5 and
		// puts the new one at p+5; a third gives p-10, p and p+10.
		if (pointers.Count == 0)
		{
			newPointer.position = transform.position + pointerVericalOffset;
		}
        else
        {
            foreach (Transform pointer in pointers)
            {
                pointer.position -= pointerHorizontalOffset / 2f;
            }
            newPointer.position = pointers[pointers.Count - 1].position + pointerHorizontalOffset;
            newPointer.GetComponent<SpriteRenderer>().sortingOrder++;
        }
		pointers.Add(newPointer);
	}

	protected void CleanPointer()
    {
        if (pointers.Count == 0)
        {
            return;
        }
        // Removes the oldest pointer and shifts the rest left by 5. For example, p-10, p and p+10
        // become p-5 and p+5.
        LocalSingletonBehaviour<ObjectPool>.I.FreeItem(pointers[0].gameObject);
        pointers.RemoveAt(0);
        var pointersCount = pointers.Count;
        for (var i = 0; i < pointersCount; i++)
        {
            var pointer = pointers[i];
            pointer.position -= pointerHorizontalOffset / 2f;
        }
    }

    public virtual void CleanAllPointers()
    {
        // Objects with shouldClear off keep their pointers; ForceCleanAllPointes removes them
        // regardless.
        if (!shouldClear)
        {
            return;
        }
        int count = pointers.Count;
        for (int i = 0; i < count; i++)
        {
            var pointer = pointers[i];
            LocalSingletonBehaviour<ObjectPool>.I.FreeItem(pointer.gameObject);
        }
        pointers.Clear();
    }

    public void ForceCleanAllPointes()
    {
        Debug.Log("ForceCleanPointers");
        int count = pointers.Count;
        for (int i = 0; i < count; i++)
        {
            Transform t = pointers[i];
            LocalSingletonBehaviour<ObjectPool>.I.FreeItem(t.gameObject);
        }
        pointers.Clear();
    }

	public IEnumerator ProcessOrder()
	{
		processing = true;
		// Yielding the nested coroutine waits for Processing to finish before the queue moves on.
		yield return Processing();
		processing = false;
		IsClicked = false;
		LocalSingletonBehaviour<QueueManager>.I.NextOrder();
	}

	private void TurnOnObject(Notification notification)
	{
        // The notification data must be a string matching NameObject, or the cast throws.
        if (!((string)notification.data).Equals(NameObject))
        {
            return;
        }
        CanClick = true;
    }

	private void TurnOffObject(Notification notification)
    {
        if (!((string)notification.data).Equals(NameObject))
        {
            return;
        }
        CanClick = false;
        // Turning off also removes this object's queued orders, so none run after it is disabled.
        LocalSingletonBehaviour<QueueManager>.I.RemoveTargetsFromQueue(this);
        CleanAllPointers();
    }

	private void SetActiveAllObjects(Notification notification)
	{
		if (!IsCanClick)
		{
			return;
		}
        CanClick = (bool)notification.data;
	}

	public void SimulateClick()
	{
		if (!GlobalSingletonBehaviour<TransitionManager>.I.CurrentSceneIsGame())
		{
			return;
		}
		if (!CanClick)
		{
            return;
        }
		AddOrder();
		IsClicked = true;
	}

    protected virtual void OnRotateArrow(Notification notification)
    {
        DataTutorialArrow data = (DataTutorialArrow)notification.data;
        if (!data.NameObject.Equals(NameObject))
        {
            return;
        }
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow(base.gameObject, data.SideArrow, data.OffsetArrow);
    }
}
