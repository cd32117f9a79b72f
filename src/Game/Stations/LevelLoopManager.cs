using UnityEngine;

/// <summary>
/// Switches of the level loop that the siren, the tutorials and the stations turn on and off.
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
}
