/*
 * Drives whole levels through the game scene the way a player would, following each tutorial's
 * hints and checking what it shows and allows at every step. Each test starts a level with Play,
 * makes a Recorder for the events it cares about, then alternates Step clicks with waits long
 * enough for the scene to move on. Along the way it checks the hint text against a localized key
 * and the arrow against a target's position plus an offset. A tutorial counts as finished when the
 * recorder has seen OnTutorialEnd, no hint remains and AssertOpen passes, and every test ends with
 * AssertNoErrors. The later tests cover the upgrade hints shown before a level starts, skipping
 * them, and the save setting that turns tutorials off.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The level tutorials followed through the game scene as their hints say, and the upgrade hints
/// shown before a level.
/// </summary>
public class TutorialTests : TutorialSceneTest
{
    [Fact]
    public void Tutorial03LeadsAJuiceToTheClientAtTableThree()
    {
        Play(3);
        // The recorder is made after Play, and the expected lists at the end hold only events
        // heard from here on.
        Recorder recorder = Recorder.Listen("TurnOnObject", "OnTutorialEnd");
        // Closes the level's opening hint; the four-second wait then gives the first client time
        // to reach the table.
        CloseHint();
        Wait(4f);
        Step("Table03", 2f);
        Assert.Equal(Text("tutorial_hnt_level5_hint1"), Hint());
        AssertArrow("Table03", new Vector3(220f, 0f, 0f));
        CloseHint();
        Assert.Equal(Text("tutorial_hnt_level5_hint2"), Hint());
        AssertArrow("Fruitbin3", new Vector3(0f, 0f, 150f));
        Step("Fruitbin3", 1f);
        Assert.Equal(Text("tutorial_hnt_level5_hint3"), Hint());
        Step("Blender01", 2f);
        // The hints come in the order hint3, hint5, hint6, hint4, so the numbers in the keys are
        // not the order of display.
        Assert.Equal(Text("tutorial_hnt_level5_hint5"), Hint());
        Wait(6f);
        Assert.Equal(Text("tutorial_hnt_level5_hint6"), Hint());
        AssertArrow("JuicerTray01", new Vector3(150f, 0f, 0f));
        Step("JuicerTray01", 1f);
        Assert.Equal(Text("tutorial_hnt_level5_hint4"), Hint());
        Step("Table03", 2f);

        // The tutorial turns on Fruitbin3, all three blenders, all four juicer trays and then
        // Table03, in that order, and ends only after the juice is served.
        Assert.Equal(new[] { "TurnOnObject Fruitbin3", "TurnOnObject Blender01", "TurnOnObject Blender02", "TurnOnObject Blender03", "TurnOnObject JuicerTray01", "TurnOnObject JuicerTray02", "TurnOnObject JuicerTray03", "TurnOnObject JuicerTray04", "TurnOnObject Table03", "OnTutorialEnd" }, recorder.Seen);
        Assert.Null(Hint());
        AssertOpen();
        AssertNoErrors();
    }

    [Fact]
    public void Tutorial04LeadsAJuiceThenAnIcedJuice()
    {
        Play(4);
        Recorder recorder = Recorder.Listen("OnTutorialEnd");
        CloseHint();
        Wait(4f);
        Step("Table01", 2f);
        Assert.Equal(Text("tutorial_hnt_level4_hint1"), Hint());
        CloseHint();
        Assert.Equal(Text("tutorial_hnt_level4_hint2"), Hint());
        Step("Fruitbin2", 1f);
        Assert.Equal(Text("tutorial_hnt_level4_hint3"), Hint());
        Step("Blender01", 2f);
        Assert.Equal(Text("tutorial_hnt_level4_hint5"), Hint());
        Wait(6f);
        Assert.Equal(Text("tutorial_hnt_level4_hint4"), Hint());
        // The freezer arrow points at a separate marker object, not at the freezer that is clicked
        // two steps later.
        AssertArrow("TargetArrowPointFreezer", new Vector3(-150f, 0f, 0f));
        Step("JuicerTray01", 1f);
        // The first freezer click puts the juice in; no hint shows during the seven-second wait
        // before the next one.
        Step("Freezer_10(Clone)", 2f);
        Assert.Null(Hint());
        Wait(7f);
        Assert.Equal(Text("tutorial_hnt_level4_hint6"), Hint());
        AssertArrow("Table01", new Vector3(250f, 0f, 0f));
        Step("Freezer_10(Clone)", 1f);
        // Taking the juice out of the freezer does not end the tutorial; only serving Table01
        // does.
        Assert.Empty(recorder.Seen);
        Step("Table01", 2f);

        Assert.Equal(new[] { "OnTutorialEnd" }, recorder.Seen);
        Assert.Null(Hint());
        AssertOpen();
        AssertNoErrors();
    }

    [Fact]
    public void Tutorial06LeadsADessert()
    {
        Play(6);
        Recorder recorder = Recorder.Listen("TurnOnObject", "OnTutorialEnd");
        // Unlike levels 3 and 4, no opening hint is closed before waiting for the client.
        Wait(4f);
        Step("Table01", 2f);
        Assert.Equal(Text("tutorial_hnt_level6_hint1"), Hint());
        AssertArrow("Table01", new Vector3(0f, 0f, 200f));
        CloseHint();
        Assert.Equal(Text("tutorial_hnt_level6_hint2"), Hint());
        Step("Fruitbin1", 1f);
        Assert.Equal(Text("tutorial_hnt_level6_hint3"), Hint());
        AssertArrow("Dessert", new Vector3(0f, 0f, -150f));
        Step("Dessert", 2f);
        Assert.Equal(Text("tutorial_hnt_level6_hint5"), Hint());
        Wait(6f);
        Step("BarTray01", 1f);
        Step("Table01", 2f);

        // Plate01 is the first object turned on, before any hint names Fruitbin1.
        Assert.Equal(new[] { "TurnOnObject Plate01", "TurnOnObject Fruitbin1", "TurnOnObject Dessert", "TurnOnObject BarTray01", "OnTutorialEnd" }, recorder.Seen);
        AssertOpen();
        AssertNoErrors();
    }

    /// <summary>
    /// 21, 41, 61, 64 and 67 walk the same three clients: a juice, an iced juice and a dessert.
    /// </summary>
    [Theory]
    [InlineData(21, "Freezer_10(Clone)")]
    [InlineData(41, "Freezer_10(Clone)")]
    [InlineData(61, "Freezer1")]
    [InlineData(64, "Freezer1")]
    [InlineData(67, "Freezer1")]
    public void ThreeClientTutorialsLeadAJuiceAnIcedJuiceAndADessert(int level, string freezer)
    {
        // Each level walks three clients in turn: Table01 gets a juice, Table02 an iced juice and
        // Table03 a dessert.
        Play(level);
        Recorder recorder = Recorder.Listen("OnTutorialEnd");
        Assert.NotNull(Hint());
        Wait(2f);
        Step("Table01", 2f);
        CloseHint();
        AssertArrow("Fruitbin1", new Vector3(0f, 0f, 150f));
        Step("Fruitbin1", 1f);
        AssertArrow("Blender01", new Vector3(0f, 0f, 150f));
        Step("Blender01", 7f);
        Step("JuicerTray01", 1f);
        AssertArrow("Table01", new Vector3(150f, 0f, 0f));
        Step("Table01", 2f);
        Assert.Null(Hint());
        // After the first client is served, the tutorial still keeps clients from leaving.
        Assert.False(Loop.CanClientLeave);

        Wait(3f);
        Step("Table02", 2f);
        CloseHint();
        Step("Fruitbin1", 1f);
        Step("Blender01", 7f);
        Step("JuicerTray01", 1f);
        // The x offset depends on the level: level 21 gives -250, and levels 41, 61, 64 and 67
        // give -250 + 100 = -150.
        AssertArrow("TargetArrowPointFreezer", new Vector3(-250f + (level > 21 ? 100f : 0f), 0f, 0f));
        // The first click puts the juice in the freezer and the ten-second wait lets it ice; the
        // click two lines down takes it out.
        Step(freezer, 10f);
        AssertArrow("Table02", new Vector3(250f, 0f, 0f));
        Step(freezer, 1f);
        Step("Table02", 2f);

        Wait(3f);
        Step("Table03", 2f);
        CloseHint();
        Step("Fruitbin1", 1f);
        AssertArrow("Dessert", new Vector3(0f, 0f, -150f));
        Step("Dessert", 7f);
        AssertArrow("Table03", new Vector3(150f, 0f, 0f));
        Step("BarTray01", 1f);
        // Nothing ends before the dessert reaches Table03.
        Assert.Empty(recorder.Seen);
        Step("Table03", 2f);

        Assert.Equal(new[] { "OnTutorialEnd" }, recorder.Seen);
        Assert.Null(Hint());
        AssertOpen();
        AssertNoErrors();
    }

    [Fact]
    public void WindowShowsOneHintAtTheLevelStart()
    {
        Play(1);
        Recorder recorder = Recorder.Listen("OnTutorialEnd");
        Assert.Equal(Text("tutorial_hnt_level1_hint1"), Hint());
        // While the opening hint is up, ending, ordering and the timer are all held back, and no
        // object can be clicked.
        Assert.False(Loop.CanEnd || Loop.OrderIsOpen || Loop.TimerIsUnlock);
        AssertClickable(false);
        Wait(6f);
        // Six seconds in, the close button is still disabled; CloseHint polls for up to 1000
        // frames until it is enabled.
        Assert.False(GameObject.Find("HintClose").GetComponent<Button>().interactable);
        CloseHint();

        Assert.Equal(new[] { "OnTutorialEnd" }, recorder.Seen);
        Assert.Null(Hint());
        AssertOpen();
        AssertNoErrors();
    }

    [Fact]
    public void RobotPointsOneHintAtTheHelper()
    {
        Play(8);
        Recorder recorder = Recorder.Listen("OnTutorialEnd");
        Assert.Equal(Text("tutorial_hnt_level42_hint7"), Hint());
        AssertArrow("Dog1", new Vector3(0f, 0f, 150f));
        // The hint panel sits 200 units further along z than the arrow.
        Assert.Equal(Arrow.transform.position + new Vector3(0f, 0f, 200f), GameObject.Find("PanelHint").transform.position);
        AssertClickable(false);
        CloseHint();

        Assert.Equal(new[] { "OnTutorialEnd" }, recorder.Seen);
        AssertOpen();
        AssertNoErrors();
    }

    [Fact]
    public void LittleWithArrowAndBasketballLaunchOnTheirLevelsAndAddNothing()
    {
        // Three levels run in one test, with Play restarting the scene for each.
        foreach ((int level, System.Type type) in new[] { (9, typeof(LittleTutorial)), (10, typeof(TutorialImplementationWithArrow)), (11, typeof(TutorialImplementationBasketball)) })
        {
            Play(level);
            // Some of these levels may show an opening hint, so it is closed only when present.
            if (Hint() != null)
            {
                CloseHint();
            }
            // The lookup uses the base type, and IsType then demands the exact subclass.
            TutorialImplementation tutorial = Tutorial<TutorialImplementation>();
            Assert.IsType(type, tutorial);
            Assert.True(tutorial.IsWork);
            Wait(3f);
            Assert.Null(Hint());
            // These tutorials leave every switch open once running; the arrow and
            // CanDropTakedInFly are not checked here.
            Assert.True(Loop.CanEnd && Loop.OrderIsOpen && Loop.TimerIsUnlock && Loop.CanClientLeave);
            AssertClickable(true);
        }
        AssertNoErrors();
    }

    [Fact]
    public void AHintClosedAfterTheTutorialStoppedChangesNothing()
    {
        Play(3);
        CloseHint();
        Wait(4f);
        Step("Table03", 2f);
        Recorder recorder = Recorder.Listen("TurnOnObject", "OnTutorialEnd");
        // Stopping the tutorial mid-way sends only OnTutorialEnd and turns on nothing further.
        Tutorial<TutorialImplementation03>().StopTutorial();
        Wait(1f);

        Assert.Equal(new[] { "OnTutorialEnd" }, recorder.Seen);
        Assert.Null(Hint());
        AssertOpen();
        AssertNoErrors();
    }

    [Fact]
    public void UpgradeHintsShowOnePerRiseWhileTheLevelWaits()
    {
        Play(23);
        // OnLevelStart must not fire until the last upgrade hint is closed.
        Recorder recorder = Recorder.Listen("OnLevelStart");
        Assert.Equal(Text("game_txt_upgrade_update01"), Hint());
        AssertArrow("Plate03", new Vector3(0f, 0f, -200f));
        Assert.Equal(Arrow.transform.position + new Vector3(0f, 0f, -300f), GameObject.Find("PanelHint").transform.position);
        Assert.NotNull(GameObject.Find("TutorialButton"));
        // While upgrade hints show, the timer and orders stay closed, and TutorialButton is
        // present.
        Assert.False(Loop.TimerIsUnlock || Loop.OrderIsOpen);
        AssertClickable(false);
        Wait(4f);
        Assert.False(GameObject.Find("HintClose").GetComponent<Button>().interactable);

        // With the loop paused, closing a hint brings no next hint; it shows only after the pause
        // ends.
        Loop.IsPause = true;
        CloseHint();
        Wait(2f);
        Assert.Null(Hint());
        Loop.IsPause = false;
        Wait(0.5f);
        Assert.Equal(Text("game_txt_upgrade_update05_w02"), Hint());
        AssertArrow("Fruitbin3Station", new Vector3(0f, 0f, 200f));
        Assert.Empty(recorder.Seen);
        AssertClickable(false);
        CloseHint();

        Assert.Equal(new[] { "OnLevelStart" }, recorder.Seen);
        // Once the hints are done and the level starts, TutorialButton is gone.
        Assert.Null(GameObject.Find("TutorialButton"));
        AssertOpen();
        AssertNoErrors();
    }

    [Fact]
    public void StandHintsPointAtThePipeOfTheNewLevelAndTheFirstSaucesLevelHasNone()
    {
        Play(19);
        Assert.Equal(Text("game_txt_upgrade_update02"), Hint());
        // Level 19's arrow points at Pipe2 under the bread stand model, 150 units back along z.
        AssertArrow(GameObject.Find("BreadStandModel").transform.Find("Pipe2").position + new Vector3(0f, 0f, -150f));
        CloseHint();
        Assert.Null(Hint());

        // Level 18 shows two hints in turn, and the second points at the sauces stand's Pipe2.
        Play(18);
        Assert.Equal(Text("game_txt_upgrade_update05_w01"), Hint());
        CloseHint();
        Wait(0.5f);
        Assert.Equal(Text("game_txt_upgrade_update04"), Hint());
        AssertArrow(GameObject.Find("SaucesStandModel").transform.Find("Pipe2").position + new Vector3(0f, 0f, -200f));

        // Level 15 has one hint only, and the siren is over once it is closed.
        Play(15);
        CloseHint();
        Wait(1f);
        Assert.Null(Hint());
        Assert.True(LocalSingletonBehaviour<SirenUpgradesManager>.I.SirenEnd);
        AssertNoErrors();
    }

    [Fact]
    public void SkippingTheHintsStillStartsTheLevelAndItsTutorial()
    {
        Play(23);
        Recorder recorder = Recorder.Listen("OnLevelStart");
        Wait(1f);
        // The key press is read in the next frame, then the remaining hints are gone and the level
        // has started.
        Engine.PressKey(KeyCode.Z);
        Engine.Frame();
        Wait(3f);
        Assert.Null(Hint());
        Assert.Equal(new[] { "OnLevelStart" }, recorder.Seen);
        Assert.Null(GameObject.Find("TutorialButton"));
        AssertOpen();

        Play(3);
        recorder = Recorder.Listen("OnLevelStart");
        // On level 3, the button starts the level and its tutorial at once with no hint showing.
        Click("TutorialButton");
        Engine.Frame();
        Assert.Equal(new[] { "OnLevelStart" }, recorder.Seen);
        Assert.True(Tutorial<TutorialImplementation03>().IsWork);
        Wait(1f);
        Assert.Null(Hint());
        AssertNoErrors();
    }

    [Fact]
    public void WorldStartsAndCollectorLevelsGoStraightToTheirTutorial()
    {
        // Level 1 and level 61 show a tutorial hint right away, with the siren already over.
        foreach ((int level, string tutorialHint) in new[] { (1, "tutorial_hnt_level1_hint1"), (61, "tutorial_hnt_level42_hint6") })
        {
            Play(level);
            Assert.True(LocalSingletonBehaviour<SirenUpgradesManager>.I.SirenEnd);
            Assert.Equal(Text(tutorialHint), Hint());
        }
        AssertNoErrors();
    }

    [Fact]
    public void TheTutorialTurnSettingShowsNoHintAndNoTutorial()
    {
        // The save is written before Play, so the level loads with tutorials turned off: no hint,
        // no tutorial object, but normal play with the mood meter.
        Save("{ \"TutorialTurn\": true }");
        Play(3);
        Assert.True(LocalSingletonBehaviour<SirenUpgradesManager>.I.SirenEnd);
        Assert.Null(Hint());
        Assert.Null(Tutorial<TutorialImplementation>());
        Wait(3f);
        Assert.NotNull(GameObject.Find("MoodMeter"));
        AssertNoErrors();
    }
}
