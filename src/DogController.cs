/*
 * Steers a NavMeshAgent helper that picks up dropped coins and carries juices from juicer trays to
 * a free freezer. Init builds the lists and registers observers, and notifications then keep them
 * current. OnDogTarget feeds coin targets, OnTrayIngredient and OnTrayClear track juicer trays,
 * and OrderShowed records ordered ingredients valued 111 to 113. Update does nothing until
 * SetActiveAllObjects turns it on. It then picks a target, lets the agent walk, and acts once
 * close enough on the x/z plane. A juice run has two phases tracked by _robotState, and speed
 * comes from the "speeddog" artifact config.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

public class DogController : MonoBehaviour, IUpgradeObject
{
    public enum TargetType
    {
        Coin,
        Juice
    }

    public enum RobotState
    {
        TakeJuice,
        FreezJuice
    }

    [SerializeField] private DogSpriteController dogSpriteController;
    [SerializeField] private string nameObject = "Default";
    
    [SerializeField] private Transform target;
    [SerializeField] private NavMeshAgent agent;
    [SerializeField] private Transform pointHome;
    
    private List<TargetDog> _targetCoins = new List<TargetDog>();
    private List<TargetDog> _targetJuices = new List<TargetDog>();

    [SerializeField] private float baseSpeed;

    private int upgradeValue;

    /// <summary>
    /// Every target change goes through this setter. A transform sends the agent there and resumes
    /// it, while null sends it back to pointHome.
    /// </summary>
    public Transform Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
            if (target != null)
            {
                agent.SetDestination(target.position);
                agent.Resume();
            }
            else
            {
                agent.SetDestination(pointHome.transform.position);
            }
        }
    }

    private float SpeedFactor
    {
        get
        {
            return speedFactor;
        }
        set
        {
            speedFactor = value;
            // Speed is baseSpeed scaled by the factor; baseSpeed 100 with factor 1.5 gives an
            // agent speed of 150.
            agent.speed = baseSpeed * value;
        }
    }

    private float speedFactor;
    private TargetDog _currentTarget;
    private FreezerController _freezerController;
    private List<TrayIngridient> _juices;
    private List<Ingredient> _orderedJuices;
    private List<int> _juicesValue;
    private Ingredient _takedIngredient;
    [SerializeField] private RobotState _robotState;
    private bool _active;
    
    private void Awake()
    {
        ApplySpeed();
    }

    /// <summary>
    /// Returns the first tray juice, in _juices order, whose value plus 100 equals an ordered
    /// ingredient. An order valued 111 matches a tray juice valued 11, and null means nothing
    /// matches.
    /// </summary>
    private TrayIngridient GetJuicesForFreezing()
    {
        foreach(var juice in _juices)
        {
            foreach(var order in _orderedJuices)
            {
                if(order.Value == (juice.Ingredient.Value + 100))
                {
                    return juice;
                }
            }
        }
        return null;
    }

    private void RemoveJuice()
    {
         
    }

    private void ApplySpeed()
    {
        var idArtefact = GlobalSingletonBehaviour<UserData>.I.GetArtifact("speeddog");

        // The config key is built from the owned artifact id; id 2 reads property "speed" of
        // "speeddog_2".
        SpeedFactor = System.Convert.ToSingle(GlobalSingletonBehaviour<ConfigsData>.I
            .GetArtifactPropertieValue($"speeddog_{idArtefact}", "speed"));
    }

    private void OnArtifactBought(Notification notification)
    {
        ApplySpeed();
    }

    private void GetTarget()
    {
        // Juices come before coins. Coins are considered only when no juice matches and Init has
        // created the lists, and the first unclaimed coin with a transform is marked active so it
        // is not picked twice.
        if(GetJuicesForFreezing() == null && _juices != null)
        {
            foreach(var coin in _targetCoins)
            {
                if(coin.TargetTransform != null && !coin.IsActive)
                {
                    _currentTarget = coin;
                    Target = coin.TargetTransform;
                    coin.IsActive = true;
                    break;
                }
            }
        }
        else
        {
            var juice = GetJuicesForFreezing();
            if(juice != null)
            {
                // Each juice run wraps the tray in a new TargetDog and resets the phase to
                // TakeJuice.
                _currentTarget = new TargetDog(juice.Tray.transform, TargetType.Juice);
                _currentTarget.IsActive = true;
                Target = _currentTarget.TargetTransform;
                _robotState = RobotState.TakeJuice;
            }
        }
    }

    private void SetActiveAllObjects(Notification notification)
    {
        _active = (bool)notification.data;
    }

    private void Update()
    {
        if (!_active)
        {
            return;
        }

        // A missing target, or one whose object was deactivated, leads to a re-pick and nothing
        // else this frame.
        if(Target == null || !_currentTarget.TargetTransform.gameObject.activeSelf)
        {
            GetTarget();
            return;
        }
        if(_currentTarget.Type == TargetType.Coin)
        {
            // The Vector2 positions become Vector3 with z 0, so the distance is measured only
            // across x and z of the world.
            Vector2 robotPos = new Vector2(transform.position.x, transform.position.z);
            Vector2 coinPos = new Vector2(_currentTarget.TargetTransform.transform.position.x, _currentTarget.TargetTransform.transform.position.z);
            if(Vector3.Distance(robotPos, coinPos) < 120f)
            {
                _currentTarget.TargetTransform.GetComponent<DropObject>().Take();
                Target = null;
                _targetCoins.Remove(_currentTarget);
                if(_targetCoins.Count > 0)
                {
                    GetTarget();
                }
                else
                {
                    Target = null;
                }
            }
        }
        else
        {
            switch (_robotState)
            {
                case RobotState.TakeJuice:
                    Vector2 robotTakePos = new Vector2(transform.position.x, transform.position.z);
                    Vector2 juicePos = new Vector2(_currentTarget.TargetTransform.transform.position.x, _currentTarget.TargetTransform.transform.position.z);
                    if (Vector3.Distance(robotTakePos, juicePos) < 150f)
                    {
                        var juiceTray = _currentTarget.TargetTransform.GetComponent<TrayObject>();
                        _takedIngredient = juiceTray.CurrentIngredient;
                        
                        // The tray is empty on arrival, so the target is dropped and a new one is
                        // chosen next frame.
                        if (_takedIngredient == null)
                        {
                            Target = null;
                            break;
                        }

                        dogSpriteController.UpdateInventory(_takedIngredient);
                        
                        juiceTray.RobotTakeJuice();
                        // The taken juice leaves _juices so GetJuicesForFreezing cannot choose it
                        // again.
                        RemoveJuice(_takedIngredient);
                        
                        _robotState = RobotState.FreezJuice;
                        Target = _freezerController.transform;
                    }
                    break;
                case RobotState.FreezJuice:
                    Vector2 robotFreezePos = new Vector2(transform.position.x, transform.position.z);
                    Vector2 freezerPos = new Vector2(Target.transform.position.x, Target.transform.position.z);
                    if (Vector3.Distance(robotFreezePos, freezerPos) < 200f)
                    {
                        var freezer = _freezerController.GetFreeFreezer();
                        // Without a free freezer the state and target stay as they are, so the
                        // check repeats every frame until one frees up.
                        if(freezer == null || _takedIngredient == null)
                        {
                            break;
                        }
                        freezer.RobotFreezJuice(_takedIngredient);
                        
                        dogSpriteController.UpdateInventory(null);
                        
                        // Exactly one matching order entry is removed; the break also stops the
                        // foreach right after the list changes, since continuing would make the
                        // enumerator throw.
                        foreach(var juice in _orderedJuices)
                        {
                            if(juice.Value == _takedIngredient.Value + 100)
                            {
                                _orderedJuices.Remove(juice);
                                break;
                            }
                        }
                        // _robotState stays FreezJuice until the next juice run sets TakeJuice;
                        // coin runs test Type first, so the stale state does not affect them.
                        Target = null;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Removes only the first entry whose ingredient matches, with the break ending enumeration
    /// after the list changes.
    /// </summary>
    private void RemoveJuice(Ingredient takedIngredient)
    {
        foreach (var juice in _juices)
        {
            if (juice.Ingredient == takedIngredient)
            {
                _juices.Remove(juice);
                break;
            }
        }
    }

    private void OnTrayIngredient(Notification notification)
    {
        var data = notification.data as TrayIngridient;

        // Only juicer trays are tracked; ingredients on other tray types are ignored.
        if (data.TrayType == TrayIngridientType.JuicerTray)
        {
            _juices.Add(data);
        }
    }

    private void OnTrayClear(Notification notification)
    {
        var data = notification.data as TrayObject;

        foreach (var juice in _juices)
        {
            if (juice.Tray == data)
            {
                _juices.Remove(juice);
                break;
            }
        }
    }

    private void AddToInventory(Notification notification)
    {
        var data = notification.data as Ingredient;
        
        foreach(var juice in _juices)
        {
            if(juice.Ingredient == data)
            {
                _juices.Remove(juice);
                break;
            }
        }
    }

    private void OnDogTarget(Notification notification)
    {
        var data = notification.data as TargetDog;
        // Coin and juice targets are kept in separate lists; GetTarget walks only the coin list.
        switch (data.Type)
        {
            case TargetType.Coin:
                _targetCoins.Add(data);
                break;
            case TargetType.Juice:
                _targetJuices.Add(data);
                break;
        }
    }

    private void OrderShowed(Notification notification)
    {
        var data = notification.data as List<ClientOrder>;

        // The list comes from ClientController's OrderShowed notification.
        foreach(var order in data)
        {
            if (_juicesValue.Contains(order.ingredient.Value))
            {
                _orderedJuices.Add(order.ingredient);
            }
        }
    }

    public void Init()
    {
        upgradeValue = LocalSingletonBehaviour<UpgradesManager>.I.GetValueUpgradeWithName(nameObject);

        _juices = new List<TrayIngridient>();
        _orderedJuices = new List<Ingredient>();
        _juicesValue = new List<int>() { 111, 112, 113 };

        var upgrades = LocalSingletonBehaviour<UpgradesManager>.I.UpgradeObjects;
        foreach (var upgrade in upgrades)
        {
            if (upgrade is FreezerController)
            {
                _freezerController = upgrade as FreezerController;
            }
        }

        NotificationCenter.DefaultCenter().AddObserver(this, "OnDogTarget");
        NotificationCenter.DefaultCenter().AddObserver(this, "OnTrayIngredient");
        NotificationCenter.DefaultCenter().AddObserver(this, "OnTrayClear");
        NotificationCenter.DefaultCenter().AddObserver(this, "OrderShowed");
        NotificationCenter.DefaultCenter().AddObserver(this, "SetActiveAllObjects");
        NotificationCenter.DefaultCenter().AddObserver(this, "OnArtifactBought");

        // With no upgrade level bought, the dog and its sprite are switched off; the observers
        // above stay registered.
        if (upgradeValue == 0)
        {
            dogSpriteController.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Both IUpgradeObject members do nothing for the dog.
    /// </summary>
    public void PreviewInit()
    {
        return;
    }

    public void ShowUpgrade(UpgradeValue upgradeValue)
    {
        return;
    }
}

/// <summary>
/// Pairs a destination with its kind. For coins, IsActive marks one already claimed so GetTarget
/// skips it.
/// </summary>
public class TargetDog
{
    public Transform TargetTransform;
    public bool IsActive;
    public DogController.TargetType Type;

    public TargetDog(Transform Target, DogController.TargetType targetType)
    {
        TargetTransform = Target;
        Type = targetType;
    }
}
