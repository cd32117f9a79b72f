using System.Collections;
using UnityEngine;

/// <summary>
/// Starts the game scene: builds the stations from the level's upgrades, switches the objects on,
/// runs the siren and announces the level start once it is over.
/// </summary>
public class LevelInitManager : LocalSingletonBehaviour<LevelInitManager>
{
    [SerializeField]
    private CharacterSpriteController characterSpriteController;

    public Level CurrentLevel { get; private set; }

    public CharacterSpriteController CharacterSpriteController
    {
        get { return characterSpriteController; }
    }

    public override void DoAwake()
    {
        CurrentLevel = GlobalSingletonBehaviour<LevelsData>.I.GetLevel(Mathf.Max(GlobalSingletonBehaviour<TransitionManager>.I.TargetLevel, 1));
    }

    private IEnumerator Start()
    {
        foreach (IUpgradeObject upgradeObject in LocalSingletonBehaviour<UpgradesManager>.I.UpgradeObjects)
        {
            upgradeObject.Init();
        }
        LocalSingletonBehaviour<AchievementManager>.I.DoInit();
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", true);

        // The siren runs on itself, so its StopSiren (StopAllCoroutines) stops it.
        SirenUpgradesManager siren = LocalSingletonBehaviour<SirenUpgradesManager>.I;
        siren.StartCoroutine(siren.DoInit());
        while (!siren.SirenEnd)
        {
            yield return null;
        }
        NotificationCenter.DefaultCenter().PostNotification(this, "OnLevelStart");
    }
}
