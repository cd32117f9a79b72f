/*
 * Checks the level map scenes and the TransitionManager routing behind them. The map tests write a
 * save with SaveFiles.Levels, which scores levels 1..passed at their goal and the listed levels
 * one point under. They open a map scene and read which level buttons are interactable, which
 * button holds the flag, whether the collector-map button exists and whether the main-menu music
 * plays. The other tests start scene 0 and call TransitionManager directly. They read back the
 * target scene id, scene name and level it records for level loading, shop routing, upgrade
 * merging and the loader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Cyvatix.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests : SceneTest
{
    /// <summary>
    /// The global TransitionManager; routing calls record their result in its TargetSceneId,
    /// TargetSceneName and TargetLevel, which the tests read back.
    /// </summary>
    private static TransitionManager Transition => GlobalSingletonBehaviour<TransitionManager>.I;

    /// <summary>
    /// True while AudioManager reports the clip at Resources path "Sounds/Music/mainmenu" playing.
    /// </summary>
    private static bool MusicPlays => AudioManager.Instance.IsPlaying(Resources.Load<AudioClip>("Sounds/Music/mainmenu"));

    /// <summary>
    /// Level buttons carry a two-digit number, so level 6 is "Level06"; open means its Button is
    /// interactable, and a name with no object fails with a null reference instead of returning
    /// false.
    /// </summary>
    private static bool IsOpen(int level)
    {
        return GameObject.Find(string.Format("Level{0:00}", level)).GetComponent<Button>().interactable;
    }

    private static string FlaggedButton()
    {
        // The flag sits under the flagged level button, so its parent's name is that button's
        // name.
        return LocalSingletonBehaviour<MetaMapManager>.I.UILevelFlag.transform.parent.name;
    }

    /// <summary>
    /// Starts the map scene and runs one second of game time before the test inspects or clicks it.
    /// </summary>
    private void OpenMap(string map)
    {
        Engine.StartScene(map);
        Wait(1f);
    }

    [Fact]
    public void MapOpensPlayedLevelsAndFlagsTheFirstUnpassed()
    {
        // A missing entry in the hand-written save is passed over.
        Save(SaveFiles.Levels(5, 6).Replace("[", "[ null,"));
        // Levels 1..5 pass and level 6 is scored one under its goal, so level 6 is open and
        // flagged while level 7 stays closed.
        OpenMap("metaMap");

        Assert.True(IsOpen(6));
        Assert.False(IsOpen(7));
        Assert.Equal("Level06", FlaggedButton());
        // Level 60 is not passed, so no collector-map button exists.
        Assert.Null(GameObject.Find("ButtonCollectorMap"));
        Assert.True(MusicPlays);

        // Clicking an open level moves the flag onto it.
        Click("Level03");
        Assert.Equal("Level03", FlaggedButton());
        // Engine.Click is called directly because the Click helper asserts success, and a closed
        // level must refuse the click.
        Assert.False(Engine.Click("Level07"));
        AssertNoErrors();
    }

    [Theory]
    [InlineData("metaMap", 1, TransitionManager.idSceneComics1)]
    [InlineData("metaMap", 2, TransitionManager.idSceneShopWorld01)]
    [InlineData("metaMap_Collector", 61, TransitionManager.idSceneComics10)]
    public void PlayRoutesTheFlaggedLevelThroughTheLoader(string map, int level, int scene)
    {
        // Levels 1..60 pass and 61 sits one under its goal, so each row's level is open. Play then
        // routes level 1 to the first comics scene, level 2 to the world-1 shop and level 61 to
        // the tenth comics scene.
        Save(SaveFiles.Levels(60, 61));
        OpenMap(map);

        Click(string.Format("Level{0:00}", level));
        Click("ButtonPlay");
        // The music stops at the click, before the one-second transition has run.
        Assert.False(MusicPlays);
        Wait(1f);

        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(scene, Transition.TargetSceneId);
        Assert.Equal(level, Transition.TargetLevel);
        AssertNoErrors();
    }

    /// <summary>
    /// The unlock chain across worlds, the survey's cap at 16 and the collector button at 60.
    /// </summary>
    [Theory]
    [InlineData(0, 0, false, 1, 1, false)]
    [InlineData(20, 0, false, 21, 20, false)]
    [InlineData(60, 61, false, 60, 60, true)]
    [InlineData(60, 0, false, 60, 60, false)]
    [InlineData(30, 0, true, 16, 16, false)]
    public void MapChainsOpenLevelsAndPlacesTheFlag(int passed, int below, bool survey, int lastOpen, int flagged, bool collector)
    {
        // The settings file turns the survey on in the last row. Rows trace as follows: nothing
        // passed opens and flags only level 1. With 20 passed, level 21 opens but the flag stays
        // on Level20. With 60 passed, the collector button appears only if 61 was played. With the
        // survey on, 30 passed opens and flags only up to 16.
        SaveFiles.Settings(SaveFolder, true, survey);
        Save(SaveFiles.Levels(passed, below));
        OpenMap("metaMap");

        Assert.True(IsOpen(lastOpen));
        // Level 60 ends the standard map, so no next button is checked there.
        if (lastOpen < 60)
        {
            Assert.False(IsOpen(lastOpen + 1));
        }
        Assert.Equal(string.Format("Level{0:00}", flagged), FlaggedButton());
        Assert.Equal(collector, GameObject.Find("ButtonCollectorMap") != null);
    }

    [Fact]
    public void MapButtonsWaitForTheFadeAndTheMusicStartsOnce()
    {
        Save(SaveFiles.Levels(60, 61));
        // Console output is captured so the "play mainmenu" lines the audio writes can be counted.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Engine.StartScene("metaMap");
        // Only one frame runs after the start, so these three clicks land while the map is still
        // coming in; all are ignored, and after a second the scene is still metaMap.
        Engine.Frame();
        Click("ButtonPlay");
        Click("ButtonCollectorMap");
        Click("ButtonBack");
        Wait(1f);
        Assert.Equal("metaMap", SceneManager.GetActiveScene().name);

        // Right after the collector map is requested, Play and Back in the same frame are ignored
        // while it loads.
        Click("ButtonCollectorMap");
        Click("ButtonPlay");
        Click("ButtonBack");
        Wait(1f);
        Assert.Equal("metaMap_Collector", SceneManager.GetActiveScene().name);
        Click("ButtonStandardMap");
        Wait(1f);
        Assert.Equal("metaMap", SceneManager.GetActiveScene().name);
        Click("ButtonBack");
        Wait(1f);
        // The console is restored before asserting, so a failure does not leave later output
        // captured.
        Console.SetOut(console);

        Assert.Equal(TransitionManager.idSceneMainMenu, SceneManager.GetActiveScene().buildIndex);
        // Over the whole round of map switches and the return to the menu, the main-menu music
        // starts once and is still playing at the end.
        Assert.Single(Regex.Matches(output.ToString(), "play mainmenu"));
        Assert.True(MusicPlays);
    }

    [Fact]
    public void DemoWindowOpensOnceWhenRequested()
    {
        Engine.StartScene(0);
        // The flag is set before the map opens; the map shows PanelDemo and clears the flag, so a
        // second opening shows no panel.
        Transition.MustOpenDemoWindow = true;
        OpenMap("metaMap");
        Assert.NotNull(GameObject.Find("PanelDemo"));
        Assert.False(Transition.MustOpenDemoWindow);

        OpenMap("metaMap");
        Assert.Null(GameObject.Find("PanelDemo"));
    }

    [Fact]
    public void LevelsMapToWorldsAndGameScenesByRange()
    {
        Engine.StartScene(0);
        // Levels 1–20, 21–40 and 41–60 are worlds 1–3 with game scenes 4, 6 and 8. Levels 61–63,
        // 64–66 and 67–70 are worlds 4–6, loaded by name. Levels 0 and 71 give world 0 and no
        // target.
        var cases = new (int level, int world, object scene)[]
        {
            (0, 0, null), (1, 1, 4), (20, 1, 4), (21, 2, 6), (40, 2, 6), (41, 3, 8), (60, 3, 8),
            (61, 4, "CollectorWorld01"), (63, 4, "CollectorWorld01"), (64, 5, "CollectorWorld02"),
            (66, 5, "CollectorWorld02"), (67, 6, "CollectorWorld03"), (70, 6, "CollectorWorld03"), (71, 0, null)
        };
        foreach (var (level, world, scene) in cases)
        {
            // Targets are reset each round, so an out-of-range level leaves -1 and null, which the
            // expected null matches through "scene ?? -1".
            Transition.TargetSceneId = -1;
            Transition.TargetSceneName = null;
            Transition.LoadLevel(level);
            Assert.Equal(world, Transition.GetWorldNum(level));
            // A non-empty target name wins over the id, so collector levels compare by name and
            // the others by boxed id.
            Assert.Equal(scene ?? -1, string.IsNullOrEmpty(Transition.TargetSceneName) ? Transition.TargetSceneId : Transition.TargetSceneName);
        }
    }

    [Fact]
    public void GoShopSkipsTheShopOfEachRestaurantsFirstLevelAndTheCollectorLevels()
    {
        Engine.StartScene(0);
        // The first level of each restaurant (1, 21, 41) goes straight to its game scene 4, 6 or
        // 8. Any other level goes to the shop scene one below it: 3, 5 or 7.
        var cases = new (int level, int scene)[]
        {
            (1, 4), (2, 3), (20, 3), (21, 6), (22, 5), (40, 5), (41, 8), (42, 7), (60, 7)
        };
        foreach (var (level, scene) in cases)
        {
            Transition.GoShop(level);
            Assert.Equal(scene, Transition.TargetSceneId);
            Assert.Equal(level, Transition.TargetLevel);
        }
        // A collector level routes by scene name instead of id.
        Transition.GoShop(61);
        Assert.Equal("CollectorWorld01", Transition.TargetSceneName);
    }

    [Fact]
    public void FinalUpgradesKeepTheLargerValueOfEachKey()
    {
        Engine.StartScene(0);
        var level = new Dictionary<string, int> { ["Tables"] = 3, ["Bar1PlatesNum"] = 1 };
        var dump = new Dictionary<string, int> { ["Tables"] = 2, ["Bar1PlatesNum"] = 2, ["Fruitbin1"] = 1 };

        // Each key keeps the larger value and a key in only one dictionary is kept, e.g. Tables
        // max(3,2)=3, Bar1PlatesNum max(1,2)=2.
        var merged = Transition.GetFinalUpgrades(dump, level);

        Assert.Equal(new Dictionary<string, int> { ["Tables"] = 3, ["Bar1PlatesNum"] = 2, ["Fruitbin1"] = 1 }, merged);
        // With no dump, the level's own dictionary object is returned.
        Assert.Same(level, Transition.GetFinalUpgrades(null, level));
    }

    [Fact]
    public void LoaderPrefersTheSceneNameAndTheIdClearsIt()
    {
        Engine.StartScene(0);
        // The id points at the shop, but loading by name must win; two frames are run for the
        // load, as StartLevel does.
        Transition.TargetSceneId = TransitionManager.idSceneShopWorld01;
        Transition.LoadScene("metaMap");
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("metaMap", SceneManager.GetActiveScene().name);

        // The main menu is then reached by id although a scene name was set before.
        Transition.LoadMainMenu();
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(TransitionManager.idSceneMainMenu, SceneManager.GetActiveScene().buildIndex);
    }
}
