using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Tuning values from Resources/Configs: object upgrades, ingredients, artifacts and achievement
/// targets. Loaded on first use; a missing key or property gives null.
/// </summary>
public class ConfigsData : GlobalSingletonBehaviour<ConfigsData>
{
    private class ConfigsFile
    {
        public Dictionary<string, Dictionary<string, object>> Objects;
        public Dictionary<string, Dictionary<string, object>> Ingredients;
        public Dictionary<string, Dictionary<string, object>> Artifacts;
        public Dictionary<string, AchievmentConfig> Achievments;
    }

    private class AchievmentConfig
    {
        public bool Single;
        public List<int> Targets;
    }

    private ConfigsFile configs;

    private ConfigsFile Configs
    {
        get
        {
            if (configs == null)
            {
                LoadConfigs();
            }
            return configs;
        }
    }

    public void LoadConfigs()
    {
        configs = JsonConvert.DeserializeObject<ConfigsFile>(Resources.Load<TextAsset>("Configs").text);
    }

    /// <summary>
    /// Key "<upgrade>_<level>", e.g. GetObjectPropertieValue("Bar1Speed_2", "TimeMultiplier").
    /// </summary>
    public object GetObjectPropertieValue(string key, string property)
    {
        return GetValue(Configs.Objects, key, property);
    }

    /// <summary>
    /// Key: the ingredient's SpriteId in lower case.
    /// </summary>
    public object GetIngredientPropertieValue(string key, string property)
    {
        return GetValue(Configs.Ingredients, key, property);
    }

    /// <summary>
    /// Key "<artifact>_<bought level>", -1 for not bought.
    /// </summary>
    public object GetArtifactPropertieValue(string key, string property)
    {
        return GetValue(Configs.Artifacts, key, property);
    }

    public List<int> GetAchievmentTargets(string name)
    {
        return Configs.Achievments[name].Targets;
    }

    public bool IsAchievmentSingle(string name)
    {
        return Configs.Achievments[name].Single;
    }

    private static object GetValue(Dictionary<string, Dictionary<string, object>> section, string key, string property)
    {
        Dictionary<string, object> properties;
        object value;
        if (section.TryGetValue(key, out properties) && properties.TryGetValue(property, out value))
        {
            return value;
        }
        return null;
    }
}
