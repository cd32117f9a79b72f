using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Save-file texts a tester writes by hand.
/// </summary>
public static class SaveFiles
{
    /// <summary>
    /// Levels 1..passed scored at their goal, then each level of belowGoal one point under it.
    /// </summary>
    public static string Levels(int passed, params int[] belowGoal)
    {
        JArray data = JArray.Parse(File.ReadAllText(Path.Combine(Engine.ResourcesFolder, "Levels.json")));
        JArray levels = new JArray();
        foreach (JToken level in data.Where(level => (int)level["Number"] <= passed || belowGoal.Contains((int)level["Number"])))
        {
            int number = (int)level["Number"];
            levels.Add(new JObject { ["Number"] = number, ["Scores"] = (int)level["Goal"] - (number <= passed ? 0 : 1) });
        }
        return new JObject { ["Levels"] = levels }.ToString();
    }

    public static void Settings(string folder, bool trophies, bool survey)
    {
        File.WriteAllText(Path.Combine(folder, "ProjectSettings.json"), new JObject { ["isTrophiesEnabled"] = trophies, ["isLORVOZA_Survey"] = survey }.ToString());
    }
}
