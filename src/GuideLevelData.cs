/*
 * Editor-created asset holding one level's guide content: an illustration, the objects introduced,
 * the objects that can be upgraded, and tip localization keys. GuideWindow turns each enum
 * member's name into a localization key, so renaming a member changes the text it looks up.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GuideData", menuName = "Guide/Data")]
public class GuideLevelData : ScriptableObject
{
    [SerializeField] private Sprite _sprite;

    [SerializeField] private List<NewObject> _newObjects;
    [SerializeField] private List<UpgradeObject> _upgradeObjects;
    
    [SerializeField] private List<string> _tips;

    public Sprite Sprite => _sprite;
    public List<NewObject> NewObjects => _newObjects;
    public List<UpgradeObject> UpgradeObjects => _upgradeObjects;
    public List<string> Tips => _tips;

    /// <summary>
    /// Names are read by guide_txt_{name}; UpgradeObject names by guide_txt_upgrade_{name}.
    /// </summary>
    public enum NewObject
    {
        fruitbin,
        freezer,
        newgarnish,
        newsauce,
        table,
        juicer,
        photozone,
        firework,
        newbarstand,
        newrestaurant,
        robot
    }

    public enum UpgradeObject
    {
        traies,
        cooking,
        tables,
        fruitbin,
        walls,
        floor,
        floorCustomers,
        furniture,
        photozone,
        sauceStand,
        garnishStand,
        inventory,
        speedBlender,
        traiesBlender,
        speedFreezer,
        traiesFreezer,
        speedWrapper,
        traiesWrapper,
        speedSprinkler,
        traiesSprinkler,
        firework
    }
}
