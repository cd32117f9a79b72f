using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Helpers of the tutorial and shop tests: the hint panel, the arrow and the loop's switches.
/// </summary>
public abstract class TutorialSceneTest : SceneTest
{
    /// <summary>
    /// StartLevel, then the first hints' frames; StartShop, then the frame the shop starts in.
    /// </summary>
    protected void Play(int level)
    {
        StartLevel(level);
        Wait(0.5f);
    }

    protected void OpenShop(int level)
    {
        StartShop(level);
        Engine.Frame();
    }

    protected static LevelLoopManager Loop
    {
        get { return LocalSingletonBehaviour<LevelLoopManager>.I; }
    }

    protected static string Text(string key)
    {
        return LocalizationManager.Instance.GetText(key);
    }

    /// <summary>
    /// The hint's text while it is shown, else null.
    /// </summary>
    protected static string Hint()
    {
        return GameObject.Find("PanelHint") == null ? null : GameObject.Find("HintText").GetComponent<Text>().text;
    }

    /// <summary>
    /// Waits until the player may close the hint, closes it and lets it go.
    /// </summary>
    protected static void CloseHint()
    {
        for (int i = 0; i < 1000 && !GameObject.Find("HintClose").GetComponent<Button>().interactable; i++)
        {
            Engine.Frame();
        }
        Click("HintClose");
        Wait(0.5f);
    }

    protected static void Step(string name, float seconds)
    {
        Click(name);
        Wait(seconds);
    }

    protected static GameObject Arrow
    {
        get { return GameObject.Find("TutorialArrow"); }
    }

    protected static void AssertArrow(string target, Vector3 offset)
    {
        AssertArrow(GameObject.Find(target).transform.position + offset);
    }

    protected static void AssertArrow(Vector3 position)
    {
        Assert.NotNull(Arrow);
        Assert.Equal(position, Arrow.transform.position);
    }

    protected static T Tutorial<T>() where T : TutorialImplementation
    {
        return Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// After StopTutorial: no arrow, every switch of the loop open, every object clickable.
    /// </summary>
    protected static void AssertOpen()
    {
        Assert.Null(Arrow);
        Assert.True(Loop.CanDropTakedInFly && Loop.CanEnd && Loop.OrderIsOpen && Loop.TimerIsUnlock && Loop.CanClientLeave);
        AssertClickable(true);
    }

    /// <summary>
    /// Every object of play.
    /// </summary>
    protected static void AssertClickable(bool clickable)
    {
        Assert.All(Object.FindObjectsOfType<InteractiveObject>(), o => Assert.True(o.CanClick == clickable, o.name));
    }
}
