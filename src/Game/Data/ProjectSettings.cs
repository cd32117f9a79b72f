using System.IO;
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
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("ProjectSettings").text, this);
        string path = Path.Combine(Application.persistentDataPath, "ProjectSettings.json");
        if (File.Exists(path))
        {
            JsonUtility.FromJsonOverwrite(File.ReadAllText(path), this);
        }
    }
}
