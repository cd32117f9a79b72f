/*
 * A tutorial step that, once launched, subscribes to the OnLevelStart notification; each
 * LittleTutorialSettings entry pairs a localization key with the name of an object for the arrow.
 */
using System.Collections.Generic;
using UnityEngine;
using RENDATIA.Fns;
using RENDATIA;
using UnityEngine.UI;


public class LittleTutorial : TutorialImplementation
{
    [SerializeField]
    private List<LittleTutorialSettings> _tutorials;

    public override void Launch()
    {
        base.Launch();
        // Runs after base.Launch so IsWork is already true; otherwise StartObserve would return
        // without subscribing.
        StartObserve("OnLevelStart");
    }
}

[System.Serializable]
public class LittleTutorialSettings
{
    #region Fields

    [SerializeField]
    private string _localizationKey;

    [SerializeField]
    private string _objectNameForArrow;

    #endregion

    public string LocalizationKey
    {
        get { return _localizationKey; }
    }

    public string ObjectNameForArrow
    {
        get { return _objectNameForArrow; }
    }
}
