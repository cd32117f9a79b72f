/*
 * Walks the player through buying an artifact in the artifact shop. Launch disables the start
 * button, hides other objects and points at the artifact button. Entering the shop switches to
 * listening for the artifact callback and, through DelayHint, points at an item once the previous
 * hint window has gone. Opening the purchase confirmation points at its accept button with Refuse
 * disabled. The artifact callback ends the tutorial, and StopTutorial turns the buttons it
 * disabled back on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialImplementationCollection : TutorialImplementation
{
    /// <summary>
    /// Kept from Launch so StopTutorial can turn the start button back on without looking it up
    /// again.
    /// </summary>
    Button btnStart;

    public override void Launch()
    {
        base.Launch();
        btnStart = GameObject.Find("ButtonStart").GetComponent<Button>();
        SetInteretableButton(btnStart, false);

        SetInteretableButton("ButtonArtifact", true);
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow(GameObject.Find("TriggerButtonArtifact").transform.position, SidesTutorialArrow.Left, 250);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_artifactshop_hint1"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Top), false, false, 1);
        StartObserve("OnEnterInArtifactShop");
    }

    private void OnEnterInArtifactShop(Notification notification)
	{
		LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
        LocalSingletonBehaviour<UIManagerGame>.I.ClosePanelHint();
        StartCoroutine(DelayHint());
        StopObserve("OnEnterInArtifactShop");
        StartObserve("OnArtifactCallback");
    }

    IEnumerator DelayHint()
    {
        // Checks every frame until PanelHint is neither open nor closing, then waits another 0.3
        // seconds. This keeps the next hint from opening while the one closed in
        // OnEnterInArtifactShop is still leaving.
        while (LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.IsOpen("PanelHint") || LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.IsClosing("PanelHint"))
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.3f);
        SetInteretableButton("ArtifactOk", false);
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow(GameObject.Find("SpeedWaiter"), SidesTutorialArrow.Right, 300);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_artifactshop_hint2"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x, 0, 0), SidesTutorialArrow.Right), false, false, 1);
        StartObserve("OnPanelAcceptArtifactOpen");
    }

    private void OnPanelAcceptArtifactOpen(Notification notification)
    {
        GameObject buttonOk = GameObject.Find("AcceptBuy");
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow(buttonOk, SidesTutorialArrow.Left, 250);
        // The hint sits 50 units less far along x than the panel's width, on the Left side.
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_artifactshop_hint3"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3( LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x - 50, 0, 0), SidesTutorialArrow.Left), false, false, 1);
        SetInteretableButton("Refuse", false);
        StopObserve("OnPanelAcceptArtifactOpen");
    }

    private void OnArtifactCallback(Notification notification)
	{
        StopTutorial();
    }

    public override void StopTutorial()
    {
        SetInteretableButton(btnStart, true);
        SetInteretableButton("ButtonArtifact", true);
        SetInteretableButton("Refuse", true);
        SetInteretableButton("ArtifactOk", true);
        base.StopTutorial();
    }

    /// <summary>
    /// This overload skips missing objects, since GameObject.Find returns null for a name with no
    /// active object; the Button overload below does no null check.
    /// </summary>
    private void SetInteretableButton(string nameObject, bool value)
    {
        if (GameObject.Find(nameObject) != null)
            GameObject.Find(nameObject).GetComponent<Button>().interactable = value;
    }

    private void SetInteretableButton(Button btn, bool value)
    {
        btn.interactable = value;
    }
}
