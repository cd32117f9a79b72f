/*
 * Plays the grill level through the SceneTest helpers and checks the cookmeat achievement: it
 * unlocks once at its dish count, and its progress and done targets are saved to default.json on
 * unload. Achievement popups are queued so that only one shows at a time, and nothing is tracked
 * or saved under the settings written by SaveFiles.Settings. The last test builds Achievment
 * objects directly to check how progress sums or counts distinct values and how many targets one
 * check unlocks. Time moves only by stepping Engine frames, and Unlocked and Popups are read anew
 * on each use.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AchievementTests : SceneTest
{
    /// <summary>
    /// Read anew on each use, so a check after more frames sees unlocks added meanwhile; it holds
    /// achievement ids in unlock order, as the last test's final assertion shows.
    /// </summary>
    private static List<string> Unlocked => GlobalSingletonBehaviour<GamePlatformManager>.I.Unlocked;

    /// <summary>
    /// Searches the scene on each use; FindObjectsOfType skips inactive objects, so a hidden popup
    /// is not counted.
    /// </summary>
    private static UIAchievment[] Popups => Object.FindObjectsOfType<UIAchievment>();

    /// <summary>
    /// Reads the save file from disk, so it shows only what the last Engine.Unload wrote; it throws
    /// if the file or the cookmeat entry is missing.
    /// </summary>
    private JToken SavedCookmeat => JObject.Parse(File.ReadAllText(Path.Combine(SaveFolder, "default.json")))["Achievments"]["cookmeat"];

    /// <summary>
    /// Level 20's grill bar: four plates and four trays; the siren is over after 10 s.
    /// </summary>
    private void StartGrill()
    {
        StartLevel(20);
        Wait(10f);
    }

    /// <summary>
    /// Five orders: four fill the trays, the fifth waits for a free tray.
    /// </summary>
    private static void OrderFive()
    {
        foreach (string plate in new[] { "Plate01", "Plate02", "Plate03", "Plate04", "Plate01" })
        {
            Click(plate);
        }
        Wait(12f);
    }

    private static void WaitForUnlocks(int count)
    {
        // Steps at most 500 frames and stops as soon as count is reached; the exact-count
        // assertion then also fails when more than count have unlocked.
        for (int frame = 0; frame < 500 && Unlocked.Count < count; frame++)
        {
            Engine.Frame();
        }
        Assert.Equal(count, Unlocked.Count);
    }

    [Fact]
    public void CookingToTheTargetUnlocksItOnceAndProgressIsKept()
    {
        StartGrill();
        OrderFive();
        Assert.Empty(Unlocked);
        // Nothing is unlocked until this tray is clicked; the popup checked below then shows the
        // count of 5.
        Click("BarTray01");
        WaitForUnlocks(1);
        Engine.Frame();
        Assert.Equal("cookmeat", Unlocked[0]);
        Assert.Equal("Grill cook: 5 dishes cooked", Assert.Single(Popups).GetComponentInChildren<Text>().text);
        Engine.Unload();
        Assert.Equal(new[] { 5 }, SavedCookmeat["Progress"].ToObject<int[]>());

        // The second run starts from the saved progress, so one more dish makes 6, while Done
        // keeps the 5 target and it does not unlock again.
        StartGrill();
        Click("Plate01");
        Wait(4f);
        Assert.Empty(Unlocked);
        Engine.Unload();
        Assert.Equal(new[] { 6 }, SavedCookmeat["Progress"].ToObject<int[]>());
        Assert.Equal(new[] { 5 }, SavedCookmeat["Done"].ToObject<int[]>());
        AssertNoErrors();
    }

    [Fact]
    public void TargetsReachedTogetherShowOnePopupAfterTheOther()
    {
        // Starts from a saved progress of 24, so the two dishes below cross 25; the popups then
        // shown are for 25 first and 5 second.
        Save("{\"Achievments\": {\"cookmeat\": {\"Progress\": [24]}}}");
        StartGrill();
        Click("Plate01");
        Click("Plate02");
        List<string> shown = new List<string>();
        bool overlapped = false;
        for (float time = 0f; time < 12f; time += Engine.Step)
        {
            Engine.Frame();
            Assert.True(Popups.Length <= 1);
            string text = Popups.Select(popup => popup.GetComponentInChildren<Text>().text).FirstOrDefault();
            // True once both ids are unlocked while the popup still shows the first text, so the
            // second popup waited instead of appearing beside it, which the per-frame Length check
            // also requires.
            overlapped |= Unlocked.Count == 2 && shown.Count == 1 && text == shown[0];
            if (text != null && !shown.Contains(text))
            {
                shown.Add(text);
            }
        }
        Assert.True(overlapped);
        Assert.Equal(new[] { "Grill cook: 25 dishes cooked", "Grill cook: 5 dishes cooked" }, shown);
    }

    [Fact]
    public void WithTrophiesOffNothingIsTrackedOrSaved()
    {
        // Written before the level starts; with these two flags false, no achievement is tracked
        // and Unload writes no default.json.
        SaveFiles.Settings(SaveFolder, false, false);
        StartGrill();
        OrderFive();
        Click("BarTray01");
        Wait(4f);
        Assert.Empty(Unlocked);
        Engine.Unload();
        Assert.False(File.Exists(Path.Combine(SaveFolder, "default.json")));
    }

    private static List<AchievmentTarget> Targets(string name, params int[] values)
    {
        // Each target takes its position in values as its index, so Targets(name, 10, 50, 100)
        // gives indices 0, 1 and 2.
        return values.Select((value, index) => new AchievmentTarget(name, value, false, index)).ToList();
    }

    [Fact]
    public void SingleCountsDistinctValuesOthersAddAndOneTargetUnlocksPerCheck()
    {
        // Unlocked comes from the GamePlatformManager singleton, so a scene is started and run for
        // a second before the achievements below are built.
        Engine.StartScene("metaMap");
        Wait(1f);

        // The initial values 3 and 4 sum to a Progress of 7; after UpdateProgress(5, 3) the
        // asserted sum is 22, which is 7 + 5 × 3 and enough for the 10 target.
        Achievment summed = new Achievment("cookmeat", Targets("cookmeat", 10, 50, 100), new List<int> { 3, 4 }, false);
        Assert.Equal(new[] { 7 }, summed.Progress);
        summed.UpdateProgress(5, 3);
        Assert.Equal(22, summed.GetSumProgress());
        Assert.Equal(1, summed.GetProggressValue());
        Assert.Equal(10, summed.GetTargetValue());

        // Marked single: the values 1 and 2, then 2 again and then 7, count as three distinct
        // values, so the sum goes 2, 2, 3 and the 3 target is met only at the end.
        Achievment single = new Achievment("passlevels", Targets("passlevels", 3), new List<int> { 1, 2 }, true);
        single.UpdateProgress(2);
        Assert.Equal(2, single.GetSumProgress());
        Assert.Equal(0, single.GetProggressValue());
        Assert.Equal(0, single.GetTargetValue());
        single.UpdateProgress(7);
        Assert.Equal(3, single.GetSumProgress());

        // A jump to 60 marks only the highest target reached, 50. Each CheckUnlock then unlocks at
        // most one more, here 10, and the second call finds none left, which gives the four ids
        // asserted.
        Achievment jump = new Achievment("cookmeat", Targets("cookmeat", 10, 50, 100), new List<int>(), false);
        jump.UpdateProgress(60);
        Assert.Equal(new[] { false, true, false }, jump.Targets.Select(target => target.Done));
        Assert.Equal(2, jump.GetProggressValue());
        Assert.Equal(50, jump.GetTargetValue());
        jump.CheckUnlock();
        Assert.True(jump.Targets[0].Done);
        jump.CheckUnlock();
        Assert.Equal(new[] { "cookmeat", "passlevels", "cookmeat", "cookmeat" }, Unlocked);
    }
}
