using System;
using System.Collections.Generic;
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

    /// <summary>
    /// Records, in order, the posts of the names it listens to and the game time each came.
    /// </summary>
    protected class Recorder : MonoBehaviour
    {
        private readonly List<KeyValuePair<Notification, float>> heard = new List<KeyValuePair<Notification, float>>();

        public static Recorder Listen(params string[] names)
        {
            Recorder recorder = new GameObject("Recorder").AddComponent<Recorder>();
            foreach (string name in names)
            {
                NotificationCenter.DefaultCenter().AddObserver(recorder, name);
            }
            return recorder;
        }

        /// <summary>
        /// The names heard, with a text sent along after its name ("TurnOnObject Fruitbin3").
        /// </summary>
        public List<string> Seen => heard.ConvertAll(post => post.Key.data is string data ? post.Key.name + " " + data : post.Key.name);

        public List<Notification> Of(string name) => heard.FindAll(post => post.Key.name == name).ConvertAll(post => post.Key);

        public List<float> Times(string name) => heard.FindAll(post => post.Key.name == name).ConvertAll(post => post.Value);

        private void Hear(Notification n) { heard.Add(new KeyValuePair<Notification, float>(n, Time.time)); }
        private void OnLevelStart(Notification n) { Hear(n); }
        private void OnTutorialEnd(Notification n) { Hear(n); }
        private void TurnOnObject(Notification n) { Hear(n); }
        private void OnOrderAppear(Notification n) { Hear(n); }
        private void OnOrderCompleted(Notification n) { Hear(n); }
        private void OnOrderCompletedClientReturn(Notification n) { Hear(n); }
        private void TakeMoneyTask(Notification n) { Hear(n); }
        private void SnapshotTask(Notification n) { Hear(n); }
        private void AchievmentHandler(Notification n) { Hear(n); }
        private void OnBarStartCooking(Notification n) { Hear(n); }
        private void OnBarOrderComplete(Notification n) { Hear(n); }
        private void FreezerEndWork(Notification n) { Hear(n); }
    }

    protected static void AssertNoErrors()
    {
        Assert.Empty(Engine.Errors);
    }
}
