/*
 * Guides the first upgrade purchase in the upgrades shop. Launch stops the buy panel from being
 * closed, then after half a second disables the start and artifact buttons and shows an intro
 * hint. Closing that hint points at one upgrade. Opening the buy panel waits for the hint window
 * to settle and points at the accept button. Buying reactivates all objects and ends the tutorial
 * half a second later. The callbacks return early when IsWork is false, and StopTutorial restores
 * the close flag and both buttons.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialImplementationShop : TutorialImplementation
{
    public override void Launch()
    {
        base.Launch();
        // Stays false until StopTutorial sets it back, so the buy panel cannot be closed for the
        // whole tutorial.
        LocalSingletonBehaviour<LevelLoopManager>.I.CanClosePanelBuy = false;
        StartCoroutine(DelayLaunch());
        
    }

    IEnumerator DelayLaunch()
    {
        yield return new WaitForSeconds(0.5f);
        OnEnterUpgradesShop();
    }

    private void OnEnterUpgradesShop()
	{
        GameObject.Find("ButtonStart").GetComponent<Button>().interactable = false;
        GameObject.Find("ButtonArtifact").GetComponent<Button>().interactable = false;
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_shop_hint1"), true, null, OnPanelHintAfterClose01, null, true, true, 7);
        StopObserve("OnEnterUpgradesShop");
    }

    private void OnPanelHintAfterClose01()
    {
        if (!IsWork)
            return;
        SendEventRotateArrow("UpgradeBar1TraiesNum", 170,SidesTutorialArrow.Bot);
        NotificationCenter.DefaultCenter().PostNotification(this, "TurnOnObject", "UpgradeBar1TraiesNum");
        // The hint is shifted 20 units along x and by the panel's z size, on the Bot side, under
        // the arrow at UpgradeBar1TraiesNum.
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_shop_hint2"),true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(20, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z), SidesTutorialArrow.Bot), false, false, 1);
        StartObserve("OnPanelBuyOpen");
    }

    private void OnPanelBuyOpen()
	{
        if (!IsWork)
            return;
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
        LocalSingletonBehaviour<UIManagerGame>.I.ClosePanelHint();
        StartCoroutine(WaitOpen());
    }

    IEnumerator WaitOpen()
    {
        // Unlike DelayHint in the collection tutorial, this loop also waits while PanelHint is
        // still opening, and it adds no delay afterward.
        while (LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.IsOpenOrOpening("PanelHint") || LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.IsClosing("PanelHint"))
        {
            yield return null;
        }
        GameObject buttonBuy = GameObject.Find("AcceptBuy");
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow(buttonBuy, SidesTutorialArrow.Left, 300);
        LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("tutorial_hnt_shop_hint3"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().x + 100, 0, 0), SidesTutorialArrow.Left), false, false, 1);
        StartObserve("OnUpgradeBought");
        StopObserve("OnPanelBuyOpen");
    }

    private void OnUpgradeBought(Notification notification)
    {
        if (!IsWork)
            return;
        LocalSingletonBehaviour<UIManagerGame>.I.ClosePanelHint();
        LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", true);
        // All objects are reactivated at once, but the tutorial only stops after the 0.5-second
        // wait in DelayStartCollectionTutorial.
        StartCoroutine(DelayStartCollectionTutorial());
        StopObserve("OnUpgradeBought");
    }

    IEnumerator DelayStartCollectionTutorial()
    {
        yield return new WaitForSeconds(0.5f);
        StopTutorial();

        if (GlobalSingletonBehaviour<UserData>.I.GetArtifact("speedwaiter") != -1)
            yield break;
    }

    /// <summary>
    /// Also runs when the tutorial is stopped from outside, so it looks up both buttons by name,
    /// and GameObject.Find returning null makes these lines throw.
    /// </summary>
    public override void StopTutorial()
    {
        LocalSingletonBehaviour<LevelLoopManager>.I.CanClosePanelBuy = true;
        GameObject.Find("ButtonStart").GetComponent<Button>().interactable = true;
        GameObject.Find("ButtonArtifact").GetComponent<Button>().interactable = true;
        base.StopTutorial();
    }
}
