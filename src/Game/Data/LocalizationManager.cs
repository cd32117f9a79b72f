using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Texts by key from Resources/Localization, loaded on first use.
/// </summary>
public class LocalizationManager : GlobalSingletonBehaviour<LocalizationManager>
{
    private Dictionary<string, string> texts;

    /// <summary>
    /// The key itself when it has no text.
    /// </summary>
    public string GetText(string key)
    {
        if (texts == null)
        {
            texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Localization").text);
        }
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }
}
