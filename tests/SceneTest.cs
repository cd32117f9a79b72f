using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine with the host's scene catalog and an empty save folder.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "restaurant-tests-" + Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Engine.Reset();
        SceneCatalog.RegisterAll();
        Directory.CreateDirectory(SaveFolder);
        Application.persistentDataPath = SaveFolder;
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        Engine.Unload();
        Directory.Delete(SaveFolder, true);
    }

    /// <summary>
    /// Starts the game at scene 0 and routes to the level as the host's "level N" does.
    /// </summary>
    protected void StartLevel(int number)
    {
        Engine.StartScene(0);
        GlobalSingletonBehaviour<TransitionManager>.I.LoadLevel(number);
        Engine.Frame();
        Engine.Frame();
    }

    protected void StartShop(int number)
    {
        Engine.StartScene(0);
        GlobalSingletonBehaviour<TransitionManager>.I.GoShop(number);
        Engine.Frame();
        Engine.Frame();
    }

    protected static void Wait(float seconds)
    {
        Engine.Run(seconds);
    }

    /// <summary>
    /// Runs frames until the condition holds, failing after that much game time.
    /// </summary>
    protected static void WaitUntil(Func<bool> done, float seconds = 10f)
    {
        for (float time = 0f; !done(); time += Engine.Step)
        {
            Assert.True(time < seconds, "timed out");
            Engine.Frame();
        }
    }

    protected static void Click(string name)
    {
        Assert.True(Engine.Click(name), "cannot click " + name);
    }

    protected static string Look(string name = null)
    {
        return Engine.Look(name);
    }

    /// <summary>
    /// Writes the default profile's save file, as a tester prepares progress by hand.
    /// </summary>
    protected void Save(string json)
    {
        File.WriteAllText(Path.Combine(SaveFolder, "default.json"), json);
    }

    protected static void AssertNoErrors()
    {
        Assert.Empty(Engine.Errors);
    }
}
