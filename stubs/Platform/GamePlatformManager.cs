// Stand-in for the platform's achievement service: records and logs each unlocked achievement.
using System.Collections.Generic;
using UnityEngine;

public class GamePlatformManager : GlobalSingletonBehaviour<GamePlatformManager>
{
    public List<string> Unlocked = new List<string>();

    public void UnlockAchievement(string name)
    {
        Unlocked.Add(name);
        Debug.Log("[platform] achievement unlocked: " + name);
    }
}
