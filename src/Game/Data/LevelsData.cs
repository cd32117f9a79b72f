using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The levels from Resources/Levels, loaded on first use. Each GetLevel builds a fresh copy, so
/// a level's clients, moods and orders are never shared between plays.
/// </summary>
public class LevelsData : GlobalSingletonBehaviour<LevelsData>
{
    private SortedDictionary<int, JObject> levels;

    public bool IsLoaded
    {
        get { return levels != null; }
    }

    public void LoadLevels()
    {
        levels = new SortedDictionary<int, JObject>();
        foreach (JObject level in JArray.Parse(Resources.Load<TextAsset>("Levels").text))
        {
            levels[(int)level["Number"]] = level;
        }
    }

    /// <summary>
    /// All levels by number, in ascending order.
    /// </summary>
    public Dictionary<int, Level> GetLevels()
    {
        if (!IsLoaded)
        {
            LoadLevels();
        }
        return levels.Keys.ToDictionary(number => number, GetLevel);
    }

    /// <summary>
    /// Null for a number that has no level.
    /// </summary>
    public Level GetLevel(int number)
    {
        if (!IsLoaded)
        {
            LoadLevels();
        }
        JObject level;
        return levels.TryGetValue(number, out level) ? level.ToObject<Level>() : null;
    }
}
