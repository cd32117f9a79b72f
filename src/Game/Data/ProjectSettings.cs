using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Build switches: defaults from Resources/ProjectSettings, overridden by a ProjectSettings.json
/// in the save folder when there is one.
/// </summary>
public class ProjectSettings : GlobalSingletonBehaviour<ProjectSettings>
{
    public bool isTrophiesEnabled;

    public bool isLORVOZA_Survey;

    public override void DoAwake()
    {
        JsonConvert.PopulateObject(Resources.Load<TextAsset>("ProjectSettings").text, this);
        string path = Path.Combine(Application.persistentDataPath, "ProjectSettings.json");
        if (File.Exists(path))
        {
            JsonConvert.PopulateObject(File.ReadAllText(path), this);
        }
    }
}
