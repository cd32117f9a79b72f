using System.Linq;
using UnityEngine;

/// <summary>
/// Switches of the level loop that the siren, the tutorials and the stations turn on and off, and
/// the level's end: once its last client has left and no coin is left to take, while CanEnd, the
/// money taken is saved as the level's score and the map opens.
/// </summary>
public class LevelLoopManager : LocalSingletonBehaviour<LevelLoopManager>
{
    public bool IsPause;

    public bool CanClientLeave = true;

    public bool TimerIsUnlock = true;

    public bool OrderIsOpen = true;

    public bool CanDropTakedInFly = true;

    public bool CanEnd = true;

    public bool CanClosePanelBuy = true;

    private bool running;

    private int money;

    public override void DoAwake()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "OnLevelStart");
        NotificationCenter.DefaultCenter().AddObserver(this, "TakeMoneyTask");
    }

    private void OnLevelStart()
    {
        running = true;
    }

    private void TakeMoneyTask(Notification notification)
    {
        money += (int)notification.data;
    }

    private void Update()
    {
        if (!running || !CanEnd || LocalSingletonBehaviour<CustomerManager>.I.RemainedClients() > 0 || FindObjectOfType<DropObject>() != null || FindObjectsOfType<ClientController>().Any(seat => seat.CurrentClient != null))
        {
            return;
        }
        running = false;
        Level level = LocalSingletonBehaviour<LevelInitManager>.I.CurrentLevel;
        bool passed = money >= level.Goal;
        GlobalSingletonBehaviour<UserData>.I.SaveLevel(level.Number, money, passed && GlobalSingletonBehaviour<LevelsData>.I.GetLevel(level.Number + 1) != null);
        if (passed)
        {
            // Single achievements: each passed level counts once. The collector worlds have no
            // world achievement.
            NotificationCenter.DefaultCenter().PostNotification(this, "AchievmentHandler", new AchievmentInfo("passlevels", level.Number, true));
            int world = GlobalSingletonBehaviour<TransitionManager>.I.GetWorldNum(level.Number);
            if (world <= 3)
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "AchievmentHandler", new AchievmentInfo("passworld" + world, level.Number, true));
            }
        }
        GlobalSingletonBehaviour<TransitionManager>.I.LoadMetaMap();
    }
}
