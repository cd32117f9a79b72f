/*
 * Runs one customer seat from arrival to departure, with the scene reached through singletons and
 * the NotificationCenter. Init binds a Client and starts two coroutines: Appearing, which calls
 * OnAppear once the entry animation ends, and Processing, which drains mood over time and starts
 * an angry exit at zero. Button handlers advance service in order: b_GiveMenu starts Ordering,
 * b_CompleteOrders starts Paying and then OnPay, and b_TakePayment starts Leaving and then
 * OnLeave. Every mood change goes through UpdateMood, which also restarts the decay timer.
 * Subclasses supply WaiterArrived and TakePayment and may extend Init, OnAppear and OnOrder.
 */
using UnityEngine;
using Cyvatix.Audio;
using Cyvatix.Core;
using System.Collections;
using System.Collections.Generic;

public abstract class ClientController : RootObject
{
    public enum State
    {
        None,
        WaitForMenu,
        Ordering,
        WaitForOrder,
        WaitForCheck,
        Leaving
    }

    private ParticleSystem clientParticleSystem;
    private MoodEffect _moodEffect;
    public State CurrentState;
    protected Client currClient;
    [SerializeField] private int index;

    [SerializeField] private MoodMeter moodMeter;
    [SerializeField] protected Animator animator;
    [SerializeField] protected BubbleController bubble;

    public GameObject PointDrop, MainParent, SuccessTipPoint;

    /// <summary>
    /// Seconds since the last mood change; Processing adds to it and every UpdateMood call sets it
    /// back to zero.
    /// </summary>
    private float downTimeMood;
    private AchievmentInfo achievmentInfo;

    protected List<ClientOrder> completeOrders = new List<ClientOrder>();

    [SerializeField]
    protected InteractiveObject clientTable;

    public string tagTable = "L";

    /// <summary>
    /// Set by OnAppear once the appear animation has finished, and cleared again by Init.
    /// </summary>
    public bool isAppeared;

    public bool Clickable = true;

    public Client CurrentClient
    {
        get { return currClient; }
        set { currClient = value; }
    }

    protected Animator Animator
    {
        get
        {
            if (animator == null)
                animator = GetComponent<Animator>();
            return animator;
        }
        set
        {
            animator = value;
        }
    }

    public int Index
    {
        get { return index; }
    }

    /// <summary>
    /// True from Init until OnLeave, Kick or the end of an angry exit; firework notifications are
    /// ignored while it is false.
    /// </summary>
    public bool IsReserved
    {
        get;
        set;
    }

    protected bool IsMoodEnable = true;
    protected bool IsLeaving;
    protected bool IsOrdering;

    public abstract void WaiterArrived();

    private void Awake()
    {
        achievmentInfo = new AchievmentInfo("servecustomers", 1, false, 1);

        Animator = GetComponent<Animator>();
        clientParticleSystem = GetComponent<ParticleSystem>();
        // Child 0 is the seat's shadow, hidden until a client is seated. The observer names
        // registered below match the handler methods of the same names in this class.
        _shadow = transform.GetChild(0).gameObject;
        _shadow.SetActive(false);
        
        moodMeter.Show(false);
        IsReserved = false;
        NotificationCenter.DefaultCenter().AddObserver(this, "OnFireworkBlownUp");
        NotificationCenter.DefaultCenter().AddObserver(this, "OnInventoryUpdate");
        NotificationCenter.DefaultCenter().AddObserver(this, "OnUpdateMoodCustomers");
    }

    /// <summary>
    /// Client type copied at Init and used to build animator state names. Type 3 gives
    /// "Client03_Appearing", "Client03_Leaving" and "Client03_LeavingAngry".
    /// </summary>
    private int cachedClientType;

    public virtual void Init(Client client)
    {
        // Остановим бездействие если оно было до этого
        StopAllCoroutines();
        // Clearing these flags lets a reused seat start fresh. UpdateMood(0, false) then redraws
        // the meter and bubble for the new client without playing an up or down effect.
        isAngryMoodStarted = false;

        IsLeaving = false;
        IsOrdering = false;
        IsReserved = true;
        isAppeared = false;

        CurrentClient = client;
        UpdateMood(0, false);
        _shadow.SetActive(true);
        cachedClientType = CurrentClient.Type;

        if (_moodEffect == null)
        {
            // The mood effect comes from the pool only once per seat and is kept and repositioned
            // for every later client.
            _moodEffect = LocalSingletonBehaviour<ObjectPool>.I.GetItem(11).GetComponent<MoodEffect>();
            _moodEffect.transform.position = moodMeter.transform.position;
        }

        Animator.runtimeAnimatorController = LocalSingletonBehaviour<ResourcesManager>.I.GetClientAnimator(
            cachedClientType,
            GlobalSingletonBehaviour<TransitionManager>.I.GetWorldNum(LocalSingletonBehaviour<LevelInitManager>.I.CurrentLevel.Number));
        NotificationCenter.DefaultCenter().PostNotification(this, "OnOrderAdded", client.Orders);
        Animator.SetBool("LeavingAngry", false);
        Animator.SetTrigger("Appearing");

        StartCoroutine(Appearing());
        StartCoroutine(Processing());
    }

    public void OnHighlightOnCurrentOrder()
    {
        bubble.LightOnOrder();
    }

    public void OnHighlightOffCurrentOrder()
    {
        bubble.LightOffOrder();
    }

    public void TryDropTips()
    {
        // Tips drop only when mood is 5 or more; the overload below always drops, with an explicit
        // amount.
        if (CurrentClient.Mood >= 5)
        {
            LocalSingletonBehaviour<EffectsManager>.I.DropCoin(this);
        }
    }

    public void TryDropTips(int value)
    {
        LocalSingletonBehaviour<EffectsManager>.I.DropCoin(this,value);
    }

    /// <summary>
    /// Adds delta to the mood, redraws the meter and bubble, and restarts the decay timer even when
    /// delta is zero. Below 3 the bubble turns angry and the angry sound plays once per dip,
    /// re-armed once mood returns to 3 or more. Only timed decay, with IsTime true, pushes Mood to
    /// the animator and fires Idle.
    /// </summary>
    protected void UpdateMood(int delta, bool IsTime)
    {
        if (CurrentClient == null)
        {
            return;
        }
        downTimeMood = 0;
        CurrentClient.Mood += delta;
        moodMeter.UpdateVisuals(CurrentClient.Mood);

        if (delta > 0)
        {
            _moodEffect.ShowEffect(MoodEffect.EffectType.up);
        }
        if (delta < 0)
        {
            _moodEffect.ShowEffect(MoodEffect.EffectType.down);
        }
        if (CurrentClient.Mood < 3)
        {
            if (!isAngryMoodStarted) // Если мы уже проиграли сфкра перехода в негативный пузырек, больше не проигрываем
            {
                SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("customer_to_angry"), AudioManager.TypesAudioSource.Sfx);

                isAngryMoodStarted = true;
            }
            
            bubble.SetAngryBubble();
        }
        else
        {
            isAngryMoodStarted = false;
            bubble.SetNeutralBubble();
        }

        if (IsTime)
        {
            Animator.SetInteger("Mood", CurrentClient.Mood);
            Animator.SetTrigger("Idle");
        }
    }

    protected void ShowMoodMeter(bool show)
    {
        moodMeter.Show(show);
    }

    protected void PlayRandomSfxOrderComplete()
    {
        // Integer Random.Range(1, 6) yields 1 to 5, padded to two digits, so the clip name is one
        // of "waiter_bring01" through "waiter_bring05"; the two methods below follow the same
        // pattern.
        SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("waiter_bring" + $"{Random.Range(1, 6):00}"), AudioManager.TypesAudioSource.Sfx);
    }
    protected void PlayRandomSfxMenuGived()
    {
        SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("waiter_menu_give" + $"{Random.Range(1, 6):00}"), AudioManager.TypesAudioSource.Sfx);
    }

    protected void PlayRandomSfxMoneyTaked()
    {
        SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("waiter_money_take" + $"{Random.Range(1, 6):00}"), AudioManager.TypesAudioSource.Sfx);
    }

    private void PlayRandomSfx(AudioClip[] arrayClips, int indexStart, int indexEnd)
    {
        // indexEnd is exclusive, as with any integer Random.Range.
        SingletonGlobal<AudioManager>.Instance.PlaySound(arrayClips[Random.Range(indexStart, indexEnd)], AudioManager.TypesAudioSource.Sfx);
    }

    private void OnInventoryUpdate(Notification notification)
    {
        OnHighlightOffCurrentOrder();
    }

    // Сообщение от фейерверка в котором мы тут же ставим мню игрока на максимум
    private void OnFireworkBlownUp(Notification notification)
    {
        if (CurrentClient == null)
        {
            return;
        }
        if (!IsReserved)
        {
            return;
        }
        LocalSingletonBehaviour<EffectsManager>.I.DropCoin(this, (int)notification.data);

        // Drops coins in the amount carried by the notification, and restarts the decay timer so
        // the first point of decay takes a full interval.
        CurrentClient.Mood = 9;
        moodMeter.UpdateVisuals(9);
        _moodEffect.ShowEffect(MoodEffect.EffectType.up);
        bubble.SetNeutralBubble();
        Animator.SetInteger("Mood", CurrentClient.Mood);
        Animator.SetTrigger("Idle");
        downTimeMood = 0;
    }

    private void OnUpdateMoodCustomers(Notification notification)
    {
        // Leaving broadcasts this notification with the leaving client's MoodExitHappy. Skipping
        // the sender means only the other seats gain mood, through the normal UpdateMood path.
        if((ClientController)notification.sender == this)
        {
            return;
        }
        UpdateMood((int)notification.data, false);
    }

    public virtual void OnAppear()
    {
        isAppeared = true;
        SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("customer_appear"),AudioManager.TypesAudioSource.Sfx);
        NotificationCenter.DefaultCenter().PostNotification(this, "OnClientAppear", clientTable);
        LocalSingletonBehaviour<ClocksController>.I.UpdateClients(LocalSingletonBehaviour<CustomerManager>.I.RemainedClients());
    }

    public void OnPay()
    {
        bubble.Show(null, BubbleController.Type.Cash);
        // Entering WaitForCheck also changes how OnPreAngryLeave hides the bubble.
        CurrentState = State.WaitForCheck;
        NotificationCenter.DefaultCenter().PostNotification(this, "OnClientPay");
    }

    public abstract void TakePayment();

    /// <summary>
    /// A normal exit frees the seat: clearing CurrentClient ends the Processing loop, and the clock
    /// is refreshed with the remaining client count.
    /// </summary>
    public void OnLeave()
    {
        if (completeOrders != null && completeOrders.Count > 0)
        {
            completeOrders.Clear();
        }
        SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("customer_exit_happy"),AudioManager.TypesAudioSource.Sfx);
        NotificationCenter.DefaultCenter().PostNotification(this, "AchievmentHandler", achievmentInfo);
        NotificationCenter.DefaultCenter().PostNotification(this, "ServeCustomersTask", 1);
        bubble.Clean();
        ClearSpriteRenderer();
        IsReserved = false;
        CurrentClient = null;
        LocalSingletonBehaviour<ClocksController>.I.UpdateClients(LocalSingletonBehaviour<CustomerManager>.I.RemainedClients());
    }

    /// <summary>
    /// Resets the seat like OnLeave but without sounds, notifications or the clock update.
    /// </summary>
    public void Kick()
    {
        completeOrders.Clear();
        
        bubble.Clean();
        ClearSpriteRenderer();
        IsReserved = false;
        ShowMoodMeter(false);
        CurrentClient = null;
    }


    public void OnPreAngryLeave()
    {
        SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("customer_exit_angry"),AudioManager.TypesAudioSource.Sfx);
        completeOrders.Clear();
        bubble.Clean();
        // While waiting for the check the cash bubble is showing, so it is hidden with HideCash
        // instead of Hide.
        if (CurrentState == State.WaitForCheck)
        {
            bubble.HideCash();
        }
        else
        {
            bubble.Hide();
        }
        ShowMoodMeter(false);

        _moodEffect.ShowEffect(MoodEffect.EffectType.leave);
        StartCoroutine(OnAngryLeave());
    }

    public IEnumerator OnAngryLeave()
    {
        IsLeaving = true;
        Animator.SetBool("LeavingAngry", true);
        NotificationCenter.DefaultCenter().PostNotification(this, "NotToMissTask", false);
        // After the configured delay, the two loops first wait for the animator to reach the
        // LeavingAngry state and then wait for it to leave that state. Only then is the seat
        // released.
        yield return new WaitForSeconds(CurrentClient.TimeExitAngry);
        if (Animator == null)
        {
            Animator = this.GetComponent<Animator>();
        }
        while (!Animator.GetCurrentAnimatorStateInfo(0).IsName("Client" + $"{cachedClientType:00}" + "_LeavingAngry"))
            yield return null;
        while (Animator.GetCurrentAnimatorStateInfo(0).IsName("Client" + $"{cachedClientType:00}" + "_LeavingAngry"))
            yield return null;

        Animator.SetBool("LeavingAngry", false);
        if (CurrentClient.Orders.Count > 0)
        {
            // The first unserved order is marked unrevealed again.
            CurrentClient.Orders[0].Revealed = false;
        }

        bubble.Clean();
        ClearSpriteRenderer();
        CurrentClient = null;
        IsReserved = false;
        
        yield return new WaitForSeconds(0.1f);
        // The sprite is cleared a second time, 0.1 seconds after the first.
        ClearSpriteRenderer();
    }

    public void ClearSpriteRenderer()
    {
        GetComponent<SpriteRenderer>().sprite = null;
        GetComponent<SpriteRenderer>().color = Color.white;
    }

    protected IEnumerator Appearing()
    {
        // The short delay lets the Appearing trigger set in Init take effect. A state check made
        // at once could still see the previous state and call OnAppear too early.
        yield return new WaitForSeconds(0.2f);
        while (Animator.GetCurrentAnimatorStateInfo(0).IsName("Client" + $"{cachedClientType:00}" + "_Appearing"))
            yield return null;

        OnAppear();
    }

    /// <summary>
    /// Decay pauses while mood is disabled or the level loop forbids leaving, and no time
    /// accumulates during a pause. If GetTimeDropOneMoodPoint returns 4 and nothing else changes
    /// the mood, a client at mood 5 reaches 0 after about 20 seconds of waiting and leaves angry.
    /// </summary>
    IEnumerator Processing()
    {
        downTimeMood = 0;
        while (CurrentClient != null)
        {
            while (!IsMoodEnable)
            {
                yield return null;
            }
            while (!LocalSingletonBehaviour<LevelLoopManager>.I.CanClientLeave)
            {
                yield return null;
            }
            if (CurrentClient != null)
            {
                if (CurrentClient.Mood > 0)
                {
                    downTimeMood += Time.deltaTime;
                    if (downTimeMood >= CurrentClient.GetTimeDropOneMoodPoint())
                    {
                        UpdateMood(-1, true);
                        downTimeMood = 0f;
                    }
                    yield return null;
                }
                else
                {
                    ShowMoodMeter(false);
                    OnPreAngryLeave();
                    yield break;
                }
            }
        }
    }

    protected virtual void OnOrder() { }

    protected IEnumerator Ordering()
    {
        CurrentState = State.Ordering;
        bubble.Hide();
        Animator.SetBool("Ordering", true);
        // The order bubble appears only after the ordering animation has run for TimeOrder
        // seconds.
        yield return new WaitForSeconds(CurrentClient.TimeOrder);
        Animator.SetBool("Ordering", false);
        // The bubble type is the order count cast to the enum, so two orders select the Type
        // member whose value is 2.
        bubble.Show(CurrentClient.Orders, (BubbleController.Type)CurrentClient.Orders.Count);
        if (CurrentClient.Orders.Count > 0)
        {
            CurrentClient.Orders[0].Revealed = true;
        }
        yield return new WaitForSeconds(0.1f);
        NotificationCenter.DefaultCenter().PostNotification(this, "UpdateInventory");
        // Orders[0] is read here, so a client must arrive with at least one order. DogController
        // picks up the OrderShowed list posted below.
        NotificationCenter.DefaultCenter().PostNotification(this, "OnOrderAppear", CurrentClient.Orders[0]);
        NotificationCenter.DefaultCenter().PostNotification(this, "OrderShowed", CurrentClient.Orders);
        CurrentState = State.WaitForOrder;
        OnOrder();
    }

    protected IEnumerator Leaving()
    {
        IsLeaving = true;
        ShowMoodMeter(false);
        if (CurrentClient.MoodExitHappy > 0)
        {
            SingletonGlobal<AudioManager>.Instance.PlaySound(LocalSingletonBehaviour<ResourcesManager>.I.GetSfx("boy_mood_up"),AudioManager.TypesAudioSource.Sfx);

            // Every other seated client gains MoodExitHappy through OnUpdateMoodCustomers.
            NotificationCenter.DefaultCenter().PostNotification(this, "OnUpdateMoodCustomers", CurrentClient.MoodExitHappy);
        }
        if (Animator == null)
        {
            Animator = this.GetComponent<Animator>();
        }
        Animator.SetTrigger("Leaving");
        yield return new WaitForSeconds(0.01f);

        while (Animator.GetCurrentAnimatorStateInfo(0).IsName("Client" + $"{cachedClientType:00}" + "_Leaving"))
            yield return null;

        OnLeave();
        yield return null;
    }

    protected IEnumerator Paying()
    {
        bubble.Hide();
        Animator.SetBool("Paying", true);
        // The Paying pose holds for TimePay plus an extra 0.6 seconds before the cash bubble
        // appears.
        yield return new WaitForSeconds(CurrentClient.TimePay);
        yield return new WaitForSeconds(0.6f);
        Animator.SetBool("Paying", false);
        OnPay();
    }

    // Дёрнуть с кнопки, которая назначается на столы
    public void b_GiveMenu()
    {
        IsOrdering = true;
        NotificationCenter.DefaultCenter().PostNotification(this, "OnMenuGived", clientTable);
        StartCoroutine(Ordering());
        // Handing over the menu also gives MoodFromWaiter, which restarts the decay timer.
        UpdateMood(CurrentClient.MoodFromWaiter, false);
    }

    /// <summary>
    /// Completes every order in one call, going backwards so removing one skips none. Paying starts
    /// once, when the list becomes empty.
    /// </summary>
    public void b_CompleteOrders()
    {
        // Each completed order adds MoodFromWaiter. With two orders and MoodFromWaiter 1, mood
        // rises by 2 and Paying starts after the second removal.
        for (int i = CurrentClient.Orders.Count - 1; i >= 0; i--)
        {
            completeOrders.Add(CurrentClient.Orders[i]);
            UpdateMood(CurrentClient.MoodFromWaiter, false);
            CurrentClient.Orders.Remove(CurrentClient.Orders[i]);
            if (CurrentClient.Orders.Count.Equals(0))
            {
                StartCoroutine(Paying());
            }
        }
    }

    public void b_TakePayment()
    {
        // StartCoroutine runs Leaving up to its first yield at once. The happy-mood broadcast and
        // the Leaving trigger therefore happen before TakePayment is called.
        StartCoroutine(Leaving());
        NotificationCenter.DefaultCenter().PostNotification(this, "OnTakePayment");
        TakePayment();
        bubble.HideCash();
        // Tips are judged before the final MoodFromWaiter is added. With mood 4 and MoodFromWaiter
        // 1, no tip drops and mood ends at 5.
        TryDropTips();
        UpdateMood(CurrentClient.MoodFromWaiter, false);
        CurrentState = State.None;
    }

    /// <summary>
    /// Set when the angry sound has played for the current dip below mood 3, so it is not repeated
    /// until mood recovers.
    /// </summary>
    private bool isAngryMoodStarted = false;

    private GameObject _shadow;
}
