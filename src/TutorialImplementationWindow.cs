/*
 * Shows one hint when the level starts, with its text taken from a serialized key, and freezes the
 * level loop until the hint is closed. OnLevelStart forbids ending, closes orders, hides objects
 * and locks the timer. Closing the hint calls StopTutorial.
 */
using UnityEngine;

public class TutorialImplementationWindow : TutorialImplementation
{
    /// <summary>
    /// Localization key passed to GetText in OnLevelStart; it stays null unless set in the
    /// Inspector.
    /// </summary>
    [SerializeField]
    private string            _tutorialTextLocalizationKey = null;



    public override void Launch()
    {
        base.Launch();
        StartObserve("OnLevelStart");
    }

    private void OnLevelStart(Notification notification)
    {
        LocalSingletonBehaviour<LevelLoopManager>.I.CanEnd      = false;
        LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = false;
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText(_tutorialTextLocalizationKey), true, null, OnLevelStart_OnPanelHintAfterClose, null, true, true, 7);
        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = false;
        StopObserve("OnLevelStart");
        StartObserve("AddToInventory");
    }
    private void OnLevelStart_OnPanelHintAfterClose()
    {
        StopTutorial();
    }
}
