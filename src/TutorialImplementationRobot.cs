/*
 * Hides everything else and shows one hint with an arrow above Dog1. StopTutorial is the hint's
 * close callback, so dismissing the hint ends the tutorial.
 */
using UnityEngine;

public class TutorialImplementationRobot : TutorialImplementation
{
    public override void Launch()
    {
        base.Launch();
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        SendEventRotateArrow("Dog1", 150, SidesTutorialArrow.Top);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_level42_hint7"), true, null, StopTutorial, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), true, true, 7);
    }
}
