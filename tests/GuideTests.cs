/*
 * Tests the guide scene opened from a given save. The list enables only the levels the save opens,
 * and a level's page fills its parts from level data. Arrows move between open levels, and close
 * and back return to the list and the main menu. Page returns null for an absent part, which is
 * how hidden parts are checked.
 */
using System.Linq;
using Cyvatix.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GuideTests : SceneTest
{
    private void OpenGuides(string save)
    {
        Save(save);
        Engine.StartScene(TransitionManager.idSceneGuides);
        Engine.Frame();
    }

    private static string Page(string part)
    {
        GameObject go = GameObject.Find(part);
        return go == null ? null : go.GetComponent<Text>().text;
    }

    private static bool CanPress(string button)
    {
        return GameObject.Find(button).GetComponent<Button>().interactable;
    }

    [Fact]
    public void GuideShowsAnOpenLevelsPageThenClosesAndGoesBack()
    {
        OpenGuides(SaveFiles.Levels(14, 15));
        Text[] labels = GameObject.Find("Content").GetComponentsInChildren<Text>();
        // The list shows all 70 levels. With this save, level 16 is not clickable, so Engine.Click
        // reports false.
        Assert.Equal(70, labels.Length);
        Assert.Equal("Level 70", labels[69].text);
        Assert.False(Engine.Click("Level 16"));

        Click("Level 15");
        Assert.Null(GameObject.Find("LevelsWindow"));
        Assert.Equal("Level 15", Page("headereader"));
        Assert.Equal("10", Page("clientCount"));
        Assert.Equal("100", Page("moneyGoal"));
        Assert.Equal("150", Page("moneyExpert"));
        Assert.Equal("Tips:\nHappy clients leave tips: serve them quickly.", Page("tips"));
        Assert.Equal("Upgrades: fruit bins", Page("hintUpgrade"));
        Assert.Equal("New: sauce stand", Page("newObjects"));
        Assert.Equal("Bonus tasks:\nServe 9 drinks and desserts\nHand out 9 menus", Page("bonusTasks"));

        Click("ButtonClose");
        // Close plays the click sound at once, but the panel is gone only after half a second.
        Assert.True(AudioManager.Instance.IsPlaying(Resources.Load<AudioClip>("Sounds/Sfx/buttonclick")));
        Wait(0.5f);
        Assert.Null(GameObject.Find("PanelGuide"));
        Click("ButtonBack");
        Wait(0.5f);
        Assert.Equal(TransitionManager.idSceneMainMenu, SceneManager.GetActiveScene().buildIndex);
        AssertNoErrors();
    }

    /// <summary>
    /// Parts without content are hidden; lists join with ", ", tips and tasks take a line each.
    /// </summary>
    [Fact]
    public void PageHidesEmptyPartsAndJoinsLists()
    {
        OpenGuides(SaveFiles.Levels(20, 21));
        Click("Level 1");
        // Level 1 has no upgrades, new objects, tasks or image, so those parts are absent.
        Assert.Null(Page("hintUpgrade"));
        Assert.Null(Page("newObjects"));
        Assert.Null(Page("bonusTasks"));
        Assert.Null(GameObject.Find("image"));

        // Two Next taps reach level 3, which shows its image and a comma-joined list of new
        // objects.
        Click("ButtonNext");
        Click("ButtonNext");
        Assert.Equal("New: table, fruit bin, juicer", Page("newObjects"));
        Assert.Equal("level03", GameObject.Find("image").GetComponent<Image>().sprite.name);
        Assert.Null(Page("hintUpgrade"));

        Click("ButtonClose");
        Wait(0.5f);
        Click("Level 21");
        // Level 21 has three tips, one per line. Previous shows level 20: its upgrades join with
        // commas and it has no image.
        Assert.Equal(3, Page("tips").Split('\n').Length);
        Click("ButtonPrevious");
        Assert.Equal("Upgrades: bar trays, more blenders", Page("hintUpgrade"));
        Assert.Null(GameObject.Find("image"));
        AssertNoErrors();
    }

    [Fact]
    public void ArrowsStopAtTheFirstAndLastOpenLevels()
    {
        // An empty save opens only level 1, so both arrows are off. With levels through 3 open,
        // Next stays on until the last one.
        OpenGuides("{}");
        Assert.Equal(1, GameObject.Find("Content").GetComponentsInChildren<Button>().Count(button => button.interactable));
        Click("Level 1");
        Assert.False(CanPress("ButtonPrevious"));
        Assert.False(CanPress("ButtonNext"));

        OpenGuides(SaveFiles.Levels(2, 3));
        Assert.False(Engine.Click("Level 4"));
        Click("Level 1");
        Assert.False(CanPress("ButtonPrevious"));
        Assert.True(CanPress("ButtonNext"));
        Click("ButtonNext");
        Assert.Equal("Level 2", Page("headereader"));
        Assert.True(CanPress("ButtonPrevious"));
        Assert.True(CanPress("ButtonNext"));
        Click("ButtonNext");
        Assert.Equal("Level 3", Page("headereader"));
        Assert.False(CanPress("ButtonNext"));
        Click("ButtonPrevious");
        Assert.Equal("Level 2", Page("headereader"));
    }
}
