using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyvatix.Profiles;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The player's progress, kept per profile in a readable file "<profile>.json" under
/// Application.persistentDataPath:
/// { "Levels": [ { "Number": 1, "Scores": 120, "Upgrades": { "Bar1PlatesNum": 2 } } ],
///   "Achievments": { "cookmeat": { "Progress": [3], "Done": [5] } },
///   "Artifacts": { "speeddog": 1 }, "TutorialTurn": false }
/// A missing file means no progress. Loaded on first use; DoInit and LoadDumps read it again.
/// </summary>
public class UserData : GlobalSingletonBehaviour<UserData>
{
    private string profile;
    private JObject save;
    private DumpLevel[] loadedDumps;

    private JObject Save
    {
        get
        {
            if (save == null)
            {
                Load();
            }
            return save;
        }
    }

    /// <summary>
    /// The played levels, by ascending number.
    /// </summary>
    public DumpLevel[] LoadedDumps
    {
        get
        {
            if (loadedDumps == null)
            {
                LoadDumps();
            }
            return loadedDumps;
        }
    }

    // The profile given to DoInit, else the chosen profile, else "default".
    private string SavePath
    {
        get
        {
            string name = profile;
            if (string.IsNullOrEmpty(name))
            {
                name = ProfilesManager.Instance.CurrentProfileName;
            }
            if (string.IsNullOrEmpty(name))
            {
                name = "default";
            }
            return Path.Combine(Application.persistentDataPath, name + ".json");
        }
    }

    public void DoInit(string profile)
    {
        this.profile = profile;
        Load();
    }

    public void LoadDumps()
    {
        Load();
        JToken levels = save["Levels"];
        loadedDumps = levels == null ? new DumpLevel[0] : levels.ToObject<List<DumpLevel>>().Where(dump => dump != null).OrderBy(dump => dump.Number).ToArray();
    }

    /// <summary>
    /// One Achievment per name: targets and Single from the configs, the saved progress, and
    /// each target done when its value is saved as done.
    /// </summary>
    public List<Achievment> GetAchievments(string[] names)
    {
        List<Achievment> achievments = new List<Achievment>();
        foreach (string name in names)
        {
            JToken saved = Save["Achievments"]?[name];
            List<int> done = saved?["Done"]?.ToObject<List<int>>() ?? new List<int>();
            List<int> progress = saved?["Progress"]?.ToObject<List<int>>() ?? new List<int>();
            List<int> values = GlobalSingletonBehaviour<ConfigsData>.I.GetAchievmentTargets(name);
            List<AchievmentTarget> targets = new List<AchievmentTarget>();
            for (int i = 0; i < values.Count; i++)
            {
                targets.Add(new AchievmentTarget(name, values[i], done.Contains(values[i]), i));
            }
            achievments.Add(new Achievment(name, targets, progress, GlobalSingletonBehaviour<ConfigsData>.I.IsAchievmentSingle(name)));
        }
        return achievments;
    }

    /// <summary>
    /// Writes the achievement's progress (its sum, unless Single) and the values of its done
    /// targets to the save file.
    /// </summary>
    public void SaveAchievment(Achievment achievment)
    {
        if (Save["Achievments"] == null)
        {
            save["Achievments"] = new JObject();
        }
        save["Achievments"][achievment.ShortName] = new JObject
        {
            ["Progress"] = new JArray(achievment.Single ? achievment.Progress : new List<int> { achievment.GetSumProgress() }),
            ["Done"] = new JArray(achievment.Targets.Where(target => target.Done).Select(target => target.Value))
        };
        Write();
    }

    /// <summary>
    /// Writes a played level's entry: the better of its saved score and this one, its saved
    /// upgrades kept; when openNext, the next level gets an entry (Scores 0) unless it has one.
    /// </summary>
    public void SaveLevel(int number, int scores, bool openNext)
    {
        if (Save["Levels"] == null)
        {
            save["Levels"] = new JArray();
        }
        JArray levels = (JArray)save["Levels"];
        JToken level = levels.FirstOrDefault(saved => (int)saved["Number"] == number);
        if (level == null)
        {
            levels.Add(level = new JObject { ["Number"] = number, ["Scores"] = 0 });
        }
        level["Scores"] = System.Math.Max((int)level["Scores"], scores);
        if (openNext && !levels.Any(saved => (int)saved["Number"] == number + 1))
        {
            levels.Add(new JObject { ["Number"] = number + 1, ["Scores"] = 0 });
        }
        Write();
    }

    /// <summary>
    /// The bought level of an artifact, -1 when it is not bought.
    /// </summary>
    public int GetArtifact(string name)
    {
        return (int?)Save["Artifacts"]?[name] ?? -1;
    }

    /// <summary>
    /// True when the player turned the level hints and tutorials off.
    /// </summary>
    public bool GetTutorialTurnState()
    {
        return (bool?)Save["TutorialTurn"] ?? false;
    }

    private void Write()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath, save.ToString());
    }

    private void Load()
    {
        string path = SavePath;
        save = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
    }
}
