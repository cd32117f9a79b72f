/*
 * Tests the juicer and freezer stations built from a level's upgrades. It checks which blender and
 * tray models and counts appear, and how fruit goes through a blender to a tray and into
 * inventory. It also checks how freezers ice a juice and report a free unit. Play takes a level
 * and an optional fragment of upgrade values.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JuicerFreezerTests : StationTest
{
    /// <summary>
    /// Lists the NameObject of every T under the named model, in hierarchy order.
    /// </summary>
    private static string[] Names<T>(string model) where T : InteractiveObject
    {
        return System.Array.ConvertAll(GameObject.Find(model).GetComponentsInChildren<T>(), item => item.NameObject);
    }

    [Fact]
    public void InitBuildsTheJuicerOfTheLevelsUpgradesAndTheCollectorsFixedOne()
    {
        Play(3);
        // The model's name digits match the blender and tray counts built: 1 and 1 by default, 3
        // and 2 with the upgrades, 4 and 4 on level 61, which also gets Freezer_22.
        Assert.Equal(new[] { "Blender01" }, Names<BlenderObject>("Juicer1_11(Clone)"));
        Assert.Equal(new[] { "JuicerTray01" }, Names<TrayObject>("Juicer1_11(Clone)"));

        Play(3, "\"JuicerBlenders\": 3, \"JuicerTraies\": 2");
        Assert.Equal(new[] { "Blender01", "Blender02", "Blender03" }, Names<BlenderObject>("Juicer1_32(Clone)"));
        Assert.Equal(new[] { "JuicerTray01", "JuicerTray02" }, Names<TrayObject>("Juicer1_32(Clone)"));

        Play(61);
        Assert.Equal(new[] { "Blender01", "Blender02", "Blender03", "Blender04" }, Names<BlenderObject>("Juicer1_44(Clone)"));
        Assert.Equal(new[] { "JuicerTray01", "JuicerTray02", "JuicerTray03", "JuicerTray04" }, Names<TrayObject>("Juicer1_44(Clone)"));
        Assert.NotNull(GameObject.Find("Freezer_22(Clone)"));
        AssertNoErrors();
    }

    [Fact]
    public void FreezerModelIsChosenByTheUpgradeKeyWithTheNonzeroLevelFirst()
    {
        Play(3);
        // Freezer2 at value 2 builds Freezer_20 aimed at FreezerPoint. At value 1 it builds
        // Freezer_11, with two units and no target on Freezer1.
        Assert.Equal(1, GameObject.Find("FreezerStation").transform.childCount);

        Play(3, "\"Freezer2\": 2");
        FreezerObject single = Get<FreezerObject>("Freezer_20(Clone)");
        Assert.Same(GameObject.Find("FreezerPoint").transform, single.Target);
        Assert.Equal(85.1f, single.transform.localPosition.x, 3);

        Play(4, "\"Freezer2\": 1");
        Assert.Equal(new[] { "Freezer", "Freezer" }, Names<FreezerObject>("Freezer_11(Clone)"));
        Assert.Null(Get<FreezerObject>("Freezer1").Target);
        AssertNoErrors();
    }

    [Fact]
    public void BlenderTurnsAFruitIntoAJuiceOnTheFirstFreeTrayAndTheHandleTakesIt()
    {
        Play(4);
        BlenderObject blender = Get<BlenderObject>("Blender01");
        Click("Fruitbin1");
        WaitUntil(() => InInventory("001_Fruit01") == 1);
        Click("Blender01");
        WaitUntil(() => InInventory("001_Fruit01") == 0);
        float start = Time.time;
        Assert.True(blender.IsWorking);
        Slider bar = GameObject.Find("BlenderProgressBar(Clone)").GetComponent<Slider>();
        Wait(1.5f);
        // Progress is 0.5 at 1.5 seconds and the juice lands near 3 seconds, so the blend takes 3
        // seconds.
        Assert.Equal(0.5f, bar.value, 1);

        WaitUntil(() => Sprite("JuicerTray01") != null);
        Assert.Equal(3f, Time.time - start, 1);
        Assert.Equal("004_Juice01", Sprite("JuicerTray01"));
        Assert.False(blender.IsWorking);
        Assert.False(bar.gameObject.activeSelf);

        Click("JuiceHandle01");
        Wait(1f);
        Assert.Equal(1, InInventory("004_Juice01"));
        Assert.Null(Sprite("JuicerTray01"));
        AssertNoErrors();
    }

    [Fact]
    public void ClicksGoToTheFirstIdleBlenderAndWaitingBlendersAreReleasedInOrderAsTheTrayEmpties()
    {
        Play(3, "\"JuicerBlenders\": 3");
        BlenderObject[] blenders = { Get<BlenderObject>("Blender01"), Get<BlenderObject>("Blender02"), Get<BlenderObject>("Blender03") };
        for (int i = 0; i < 3; i++)
        {
            Click("Fruitbin1");
        }
        WaitUntil(() => InInventory("001_Fruit01") == 3);
        for (int i = 0; i < 3; i++)
        {
            Click("Blender01");
        }
        // Three clicks on Blender01 go to the idle blenders in turn, one pointer each.
        Assert.All(blenders, blender => Assert.Single(blender.pointers));

        WaitUntil(() => Sprite("JuicerTray01") != null);
        Wait(1f);
        // With one tray, the first juice fills it and the other blenders wait. Each emptying
        // releases the next blender in order.
        Assert.Equal(new[] { false, true, true }, System.Array.ConvertAll(blenders, blender => blender.IsWorking));

        Click("JuicerTray01");
        Wait(1f);
        Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(blenders, blender => blender.IsWorking));
        Assert.Equal("004_Juice01", Sprite("JuicerTray01"));

        Click("JuiceHandle01");
        Wait(1f);
        Assert.Equal(new[] { false, false, false }, System.Array.ConvertAll(blenders, blender => blender.IsWorking));
        Assert.Equal(2, InInventory("004_Juice01"));
        Assert.Equal("004_Juice01", Sprite("JuicerTray01"));
        AssertNoErrors();
    }

    [Fact]
    public void AFruitOneBlenderHasTakenIsNotHandedToTheNext()
    {
        Play(4, "\"JuicerBlenders\": 2, \"JuicerTraies\": 2");
        Click("Fruitbin1");
        WaitUntil(() => InInventory("001_Fruit01") == 1);
        Click("Blender01");
        // The second click finds no fruit left, so only one juice appears.
        Click("Blender01");
        Wait(8f);
        Assert.Equal("004_Juice01", Sprite("JuicerTray01"));
        Assert.Null(Sprite("JuicerTray02"));
        AssertNoErrors();
    }

    [Fact]
    public void FreezerIcesAJuiceAndHandsItOverUnlessTheInventoryIsFullWhileGetFreeFreezerSkipsBusyAndFullUnits()
    {
        Play(61);
        FreezerController freezers = Object.FindObjectOfType<FreezerController>();
        FreezerObject first = Get<FreezerObject>("Freezer1");
        FreezerObject second = Get<FreezerObject>("Freezer2");
        for (int i = 0; i < 3; i++)
        {
            Click("Fruitbin1");
        }
        Click("Blender01");
        WaitUntil(() => Sprite("JuicerTray01") != null);
        Click("JuicerTray01");
        WaitUntil(() => InInventory("004_Juice01") == 1);

        Click("Freezer1");
        WaitUntil(() => InInventory("004_Juice01") == 0);
        float start = Time.time;
        Assert.True(first.IsWorking);
        // While the first unit works and later holds its result, GetFreeFreezer returns the
        // second.
        Assert.Same(second, freezers.GetFreeFreezer());
        SpriteProgressBarController bar = Object.FindObjectOfType<SpriteProgressBarController>();
        Assert.Equal("007_juice01_ice", bar.transform.GetChild(0).GetComponent<Image>().sprite.name);
        Wait(1.25f);
        Assert.Equal(0.5f, bar.Value, 1);

        WaitUntil(() => Times("FreezerEndWork").Count == 1);
        Assert.Equal(2.5f, Time.time - start, 1);
        Assert.Equal("007_juice01_ice", Sprite("Freezer1"));
        Assert.False(bar.gameObject.activeSelf);
        Assert.Same(second, freezers.GetFreeFreezer());

        // A third fruit fills the inventory, so the tap leaves the ice in the freezer. Blending
        // one fruit frees a place, and the next tap hands the ice over and frees Freezer1.
        Click("Fruitbin1");
        Wait(1f);
        Click("Freezer1");
        Wait(1f);
        Assert.Equal("007_juice01_ice", Sprite("Freezer1"));
        Assert.Equal(0, InInventory("007_juice01_ice"));

        Click("Blender01");
        Wait(1f);
        Click("Freezer1");
        Wait(1f);
        Assert.Equal(1, InInventory("007_juice01_ice"));
        Assert.Null(Sprite("Freezer1"));
        Assert.Same(first, freezers.GetFreeFreezer());
        AssertNoErrors();
    }
}
