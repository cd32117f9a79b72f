/*
 * Drives the shop's two tutorials by posting, with no sender, the notifications its panels would
 * post. After each step and wait it checks the hint text, the arrow's target, which buttons are
 * interactable and what the Recorder heard. OpenShop, Loop, Hint, Text, CloseHint, AssertArrow and
 * Arrow come from TutorialSceneTest. The last test checks the station models shown for saved
 * upgrades and for upgrades previewed with ShowUpgrade.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shop scene: its two tutorials, with the shop's own notifications posted as its panels
/// would, and the stations' upgrade previews.
/// </summary>
public class ShopTests : TutorialSceneTest
{
    /// <summary>
    /// A missing button makes this throw rather than return false.
    /// </summary>
    private static bool Pressable(string name)
    {
        return GameObject.Find(name).GetComponent<Button>().interactable;
    }

    private static void Post(string name)
    {
        NotificationCenter.DefaultCenter().PostNotification(null, name);
    }

    [Fact]
    public void ShopTutorialLeadsToTheFirstPurchase()
    {
        // Shop 2 runs the shop tutorial: both buttons start pressable and are locked within half a
        // second, when the first hint shows.
        OpenShop(2);
        Recorder recorder = Recorder.Listen("TurnOnObject", "OnTutorialEnd");
        Assert.False(Loop.CanClosePanelBuy);
        Assert.True(Pressable("ButtonStart") && Pressable("ButtonArtifact"));
        Wait(0.5f);
        Assert.False(Pressable("ButtonStart") || Pressable("ButtonArtifact"));
        Assert.Equal(Text("tutorial_hnt_shop_hint1"), Hint());
        // Closing the first hint switches on UpgradeBar1TraiesNum and shows the second hint.
        CloseHint();
        Assert.Equal(new[] { "TurnOnObject UpgradeBar1TraiesNum" }, recorder.Seen);
        Assert.Equal(Text("tutorial_hnt_shop_hint2"), Hint());

        Wait(0.5f);
        Post("OnPanelBuyOpen");
        // The buy hint waits until the last one has closed.
        Wait(0.1f);
        Assert.Equal(Text("tutorial_hnt_shop_hint2"), Hint());
        // By 0.8 s after the post, the arrow sits on AcceptBuy with a -300 x offset and the third
        // hint shows.
        Wait(0.7f);
        AssertArrow("AcceptBuy", new Vector3(-300f, 0f, 0f));
        Assert.Equal(Text("tutorial_hnt_shop_hint3"), Hint());

        // The purchase clears the hint at once, but Start and the buy panel's close stay locked
        // for another 0.3 s; only then are they free and OnTutorialEnd posted.
        Post("OnUpgradeBought");
        Wait(0.3f);
        Assert.Null(Hint());
        Assert.False(Pressable("ButtonStart") || Loop.CanClosePanelBuy);
        Wait(0.3f);
        Assert.True(Pressable("ButtonStart") && Pressable("ButtonArtifact") && Loop.CanClosePanelBuy);
        Assert.Equal(new[] { "TurnOnObject UpgradeBar1TraiesNum", "OnTutorialEnd" }, recorder.Seen);
        AssertNoErrors();
    }

    [Fact]
    public void CollectionTutorialLeadsToTheFirstArtifactThenStartLoadsTheLevel()
    {
        // Shop 5 runs the collection tutorial: Start is locked and the arrow points to the
        // artifact button.
        OpenShop(5);
        Recorder recorder = Recorder.Listen("OnTutorialEnd");
        Assert.False(Pressable("ButtonStart"));
        Assert.True(Pressable("ButtonArtifact"));
        AssertArrow("TriggerButtonArtifact", new Vector3(-250f, 0f, 0f));
        Assert.Equal(Text("tutorial_hnt_artifactshop_hint1"), Hint());

        // Each posted step moves the arrow on and locks the other choice of the panel just opened:
        // ArtifactOk in the artifact shop, Refuse in the accept panel.
        Post("OnEnterInArtifactShop");
        Wait(1f);
        AssertArrow("SpeedWaiter", new Vector3(300f, 0f, 0f));
        Assert.Equal(Text("tutorial_hnt_artifactshop_hint2"), Hint());
        Assert.False(Pressable("ArtifactOk"));

        Post("OnPanelAcceptArtifactOpen");
        AssertArrow("AcceptBuy", new Vector3(-250f, 0f, 0f));
        Assert.Equal(Text("tutorial_hnt_artifactshop_hint3"), Hint());
        Assert.False(Pressable("Refuse"));

        // The callback ends the tutorial; half a second later no hint or arrow remains and all
        // four buttons are pressable.
        Post("OnArtifactCallback");
        Wait(0.5f);
        Assert.Equal(new[] { "OnTutorialEnd" }, recorder.Seen);
        Assert.Null(Hint());
        Assert.Null(Arrow);
        foreach (string button in new[] { "ButtonStart", "ButtonArtifact", "Refuse", "ArtifactOk" })
        {
            Assert.True(Pressable(button), button);
        }

        // Start then loads GameWorld01 with level 5 as the current level.
        Click("ButtonStart");
        Wait(0.5f);
        Assert.Equal("GameWorld01", SceneManager.GetActiveScene().name);
        Assert.Equal(5, LocalSingletonBehaviour<LevelInitManager>.I.CurrentLevel.Number);
        AssertNoErrors();
    }

    [Fact]
    public void PreviewsShowTheLevelsUpgradesAndEachShownUpgrade()
    {
        // The saved level 5 carries JuicerTraies 3. With this save, Start is pressable on opening,
        // unlike the unsaved shop 5 above.
        Save("{ \"TutorialTurn\": true, \"Levels\": [ { \"Number\": 5, \"Scores\": 0, \"Upgrades\": { \"JuicerTraies\": 3 } } ] }");
        OpenShop(5);
        Assert.True(Pressable("ButtonStart"));
        // Each station shows the model of its current upgrade; BarTray02 is shown and BarTray03 is
        // not.
        foreach (string model in new[] { "Fruitbin1_1(Clone)", "Fruitbin3_1(Clone)", "Juicer1_13(Clone)", "Freezer_10(Clone)", "BarTray02" })
        {
            Assert.NotNull(GameObject.Find(model));
        }
        Assert.Null(GameObject.Find("BarTray03"));

        // Each previewed upgrade must replace the station's model after one frame. BarTray03
        // appears without BarTray04, and Freezer_10, Juicer1_13 and Fruitbin1_1 give way to
        // Freezer_11, Juicer1_23 and Fruitbin1_2.
        Object.FindObjectOfType<BarController>().ShowUpgrade(new UpgradeValue("Bar1TraiesNum", 3));
        FreezerController freezer = Object.FindObjectOfType<FreezerController>();
        freezer.ShowUpgrade(new UpgradeValue("Freezer2", 1));
        Object.FindObjectOfType<JuicerController>().ShowUpgrade(new UpgradeValue("JuicerBlenders", 2));
        FruitbinController bin = GameObject.Find("Fruitbin1Station").GetComponent<FruitbinController>();
        bin.ShowUpgrade(new UpgradeValue("Fruitbin1", 2));
        Engine.Frame();
        foreach (string model in new[] { "BarTray03", "Freezer_11(Clone)", "Juicer1_23(Clone)", "Fruitbin1_2(Clone)" })
        {
            Assert.NotNull(GameObject.Find(model));
        }
        foreach (string model in new[] { "BarTray04", "Freezer_10(Clone)", "Juicer1_13(Clone)", "Fruitbin1_1(Clone)" })
        {
            Assert.Null(GameObject.Find(model));
        }
        // After the previews, the freezer's sum reads 2 and it accepts Freezer1_1 but not
        // Freezer1_2, while the bin's sum stays 0 and it refuses Fruitbin1_1.
        Assert.Equal(2, freezer.GetSumUpgrade());
        Assert.True(freezer.CanBeUpgrade("Freezer1_1"));
        Assert.False(freezer.CanBeUpgrade("Freezer1_2"));
        Assert.False(bin.CanBeUpgrade("Fruitbin1_1"));
        Assert.Equal(0, bin.GetSumUpgrade());

        // Shop 2, with no saved upgrades for its level, shows no Freezer_10 model and a freezer
        // with sum 0 that refuses Freezer1_0.
        OpenShop(2);
        freezer = Object.FindObjectOfType<FreezerController>();
        Assert.Null(GameObject.Find("FreezerStation").transform.Find("Freezer_10(Clone)"));
        Assert.Equal(0, freezer.GetSumUpgrade());
        Assert.False(freezer.CanBeUpgrade("Freezer1_0"));
        AssertNoErrors();
    }
}
