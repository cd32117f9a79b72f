using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the station tests: a level played with the upgrade hints and tutorials turned off, and
/// the notifications the stations post, with the time they came.
/// </summary>
public abstract class StationTest : SceneTest
{
    private Recorder posts;

    /// <summary>
    /// Starts the level with the saved upgrades (JSON members, e.g. "\"Freezer2\": 1") merged
    /// into the level's.
    /// </summary>
    protected void Play(int level, string upgrades = "")
    {
        // Leaving a level saves the progress held in memory, so the file is written after that.
        Engine.StartScene(0);
        Save("{ \"TutorialTurn\": true, \"Levels\": [ { \"Number\": " + level + ", \"Scores\": 0, \"Upgrades\": { " + upgrades + " } } ] }");
        StartLevel(level);
        Wait(0.2f);
        posts = Recorder.Listen("OnBarStartCooking", "OnBarOrderComplete", "FreezerEndWork");
    }

    protected List<float> Times(string name)
    {
        return posts.Times(name);
    }

    protected static T Get<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>
    /// The inventory's slots as the player sees them: how many show the sprite.
    /// </summary>
    protected static int InInventory(string sprite)
    {
        return Regex.Matches(Look("Inventory"), "image " + sprite).Count;
    }

    protected static string Sprite(string name)
    {
        SpriteRenderer renderer = Engine.Find(name).GetComponentInChildren<SpriteRenderer>(true);
        return renderer.sprite == null ? null : renderer.sprite.name;
    }

    protected static void Post(string name, object data)
    {
        NotificationCenter.DefaultCenter().PostNotification(null, name, data);
    }
}
