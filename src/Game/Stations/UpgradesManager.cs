using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The scene's stations built from upgrades, and the upgrade levels of the level being played:
/// the level's own upgrades merged with the ones saved for it.
/// </summary>
public class UpgradesManager : LocalSingletonBehaviour<UpgradesManager>
{
    private List<IUpgradeObject> upgradeObjects;

    private Dictionary<string, int> upgrades;

    public List<IUpgradeObject> UpgradeObjects
    {
        get
        {
            if (upgradeObjects == null)
            {
                upgradeObjects = FindObjectsOfType<MonoBehaviour>(true).OfType<IUpgradeObject>().ToList();
            }
            return upgradeObjects;
        }
    }

    /// <summary>
    /// The shop (a scene without a LevelInitManager) shows every station's preview on its start.
    /// </summary>
    private void Start()
    {
        if (LocalSingletonBehaviour<LevelInitManager>.I == null)
        {
            foreach (IUpgradeObject upgradeObject in UpgradeObjects)
            {
                upgradeObject.PreviewInit();
            }
        }
    }

    /// <summary>
    /// 0 when neither the level nor the save has the upgrade. The shop scene has no
    /// LevelInitManager and reads the level it leads to. The save is read once a scene.
    /// </summary>
    public int GetValueUpgradeWithName(string name)
    {
        if (upgrades == null)
        {
            Level level = LocalSingletonBehaviour<LevelInitManager>.I != null
                ? LocalSingletonBehaviour<LevelInitManager>.I.CurrentLevel
                : GlobalSingletonBehaviour<LevelsData>.I.GetLevel(Mathf.Max(GlobalSingletonBehaviour<TransitionManager>.I.TargetLevel, 1));

            GlobalSingletonBehaviour<UserData>.I.LoadDumps();
            DumpLevel dump = Array.Find(GlobalSingletonBehaviour<UserData>.I.LoadedDumps, d => d.Number == level.Number);

            upgrades = GlobalSingletonBehaviour<TransitionManager>.I.GetFinalUpgrades(dump != null ? dump.Upgrades : null, level.ObjectsUpgrades);
        }
        int value;
        return upgrades.TryGetValue(name, out value) ? value : 0;
    }
}
