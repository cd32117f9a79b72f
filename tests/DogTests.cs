/*
 * Tests the dog helper. It picks up dropped coins and carries an ordered juice from a juicer tray
 * to the freezer. It waits when no freezer unit is free, and stays hidden without its upgrade.
 * Dog, Carried and Freezer read the scene on each access; Distance measures on the x-z floor
 * plane.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DogTests : ServiceTest
{
    private static Transform Dog
    {
        get { return Engine.Find("Dog1").transform; }
    }

    private static string Carried
    {
        get { return Look("DogSprite"); }
    }

    private static FreezerObject Freezer
    {
        get { return Object.FindObjectOfType<FreezerObject>(); }
    }

    private static float Distance(Transform a, Transform b)
    {
        return Vector2.Distance(new Vector2(a.position.x, a.position.z), new Vector2(b.position.x, b.position.z));
    }

    /// <summary>
    /// Blend waits for the tray holding ingredient 10 + fruit, so fruit 2 gives 12.
    /// </summary>
    private static void Blend(int fruit)
    {
        Click("Fruitbin" + fruit);
        Click("Blender01");
        WaitUntil(() => TrayWith(10 + fruit) != null, 10f);
    }

    private static void Order(string table)
    {
        Click(table);
        // The seat is found by swapping Table for Client in the name, so Table02 pairs with
        // Client02.
        WaitUntil(() => Seat(table.Replace("Table", "Client")).CurrentState == ClientController.State.WaitForOrder, 5f);
    }

    [Fact]
    public void HelperTakesDroppedCoinsAndFreezesAnOrderedIcedJuice()
    {
        Recorder heard = Play(9);
        WaitUntil(() => Seat("Client02").isAppeared, 5f);
        Order("Table01");
        Blend(2);
        Click(TrayWith(12).name);
        Click("Table01");
        WaitUntil(() => Seat("Client01").CurrentState == ClientController.State.WaitForCheck, 8f);
        Click("Table01");
        WaitUntil(() => Coins().Count == 2, 3f);
        // Both coins vanish while the dog is within 120 units of the drop point, with two money
        // posts.
        Transform drop = Seat("Client01").PointDrop.transform;
        WaitUntil(() => Coins().Count == 0, 3f);
        Assert.True(Distance(Dog, drop) < 120f);
        Assert.Equal(2, heard.Of("TakeMoneyTask").Count);

        Order("Table02");
        Blend(2);
        // For an iced-juice order the dog empties the tray. The freezer then keeps the frozen 008
        // result.
        TrayObject tray = TrayWith(12);
        WaitUntil(() => Carried.Contains("005_Juice02"), 3f);
        Assert.True(tray.IsFree());
        Assert.True(Distance(Dog, tray.transform) < 150f);
        WaitUntil(() => Freezer.IsWorking, 3f);
        Assert.DoesNotContain("sprite", Carried);
        WaitUntil(() => !Freezer.IsWorking, 5f);
        Assert.Contains("Item sprite 008_juice02_ice", Look("Freezer_10(Clone)"));
        Assert.DoesNotContain("image 0", Look("Inventory"));
        AssertNoErrors();
    }

    [Fact]
    public void HelperFetchesAWantedJuiceBeforeCoinsAndLeavesOtherJuices()
    {
        Play(9);
        WaitUntil(() => Seat("Client02").isAppeared, 5f);
        Blend(3);
        Wait(2f);
        Assert.NotNull(TrayWith(13));

        Order("Table02");
        Click("Fruitbin2");
        Click("Blender01");
        InventoryManager inventory = LocalSingletonBehaviour<InventoryManager>.I;
        WaitUntil(() => inventory.Contains(new[] { 2 }), 3f);
        WaitUntil(() => !inventory.Contains(new[] { 2 }), 3f);
        // A tutorial switches everything off; the helper stops while coins and the juice come.
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);
        NotificationCenter.DefaultCenter().PostNotification(this, "OnFireworkBlownUp", 3);
        WaitUntil(() => TrayWith(12) != null, 10f);
        // While everything is off, the coins and the juice arrive but nothing is taken.
        Assert.Equal(2, Coins().Count);
        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", true);

        // Once switched on, the dog fetches the ordered juice before the coins and leaves juice 13
        // on its tray.
        WaitUntil(() => Carried.Contains("005_Juice02"), 3f);
        Assert.Equal(2, Coins().Count);
        WaitUntil(() => Coins().Count == 0, 5f);
        Assert.True(Freezer.IsWorking);
        Assert.NotNull(TrayWith(13));
        AssertNoErrors();
    }

    [Fact]
    public void HelperWaitsByTheFreezerUntilAUnitIsFree()
    {
        Play(9);
        WaitUntil(() => Seat("Client02").isAppeared, 5f);
        Blend(3);
        Click(TrayWith(13).name);
        Click("Freezer_10(Clone)");
        WaitUntil(() => Look("Freezer_10(Clone)").Contains("009_juice03_ice"), 8f);

        Order("Table02");
        Blend(2);
        WaitUntil(() => Carried.Contains("005_Juice02"), 3f);
        // With the only unit holding ice juice 03, the dog keeps its juice and waits near the
        // station.
        Wait(3f);
        Assert.Contains("005_Juice02", Carried);
        Assert.True(Distance(Dog, Engine.Find("FreezerStation").transform) < 200f);

        Blend(1);
        Click(TrayWith(11).name);
        Click("Freezer_10(Clone)");
        // A tap while the helper's juice arrives starts no second run.
        WaitUntil(() => Freezer.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("IsArrive"), 5f);
        Click("Freezer_10(Clone)");
        WaitUntil(() => Freezer.IsWorking, 3f);
        // The first tap moved the finished 009 ice into inventory, freeing the unit for the dog.
        // The player's Juice01 is still in inventory after the dog's juice freezes.
        Assert.DoesNotContain("sprite", Carried);
        Assert.Contains("image 009_juice03_ice", Look("Inventory"));
        WaitUntil(() => !Freezer.IsWorking, 5f);
        Assert.Contains("Item sprite 008_juice02_ice", Look("Freezer_10(Clone)"));
        Assert.Contains("image 004_Juice01", Look("Inventory"));
        AssertNoErrors();
    }

    [Fact]
    public void WithoutTheUpgradeTheHelperIsHiddenAndLeavesCoins()
    {
        Play(2);
        WaitUntil(() => Seat("Client01").isAppeared, 3f);
        // With upgrade value 0, Dog1 is inactive, so the firework's coin stays after 5 seconds.
        Assert.Equal(0, LocalSingletonBehaviour<UpgradesManager>.I.GetValueUpgradeWithName("Dog1"));
        Assert.False(Engine.Find("Dog1").activeInHierarchy);
        NotificationCenter.DefaultCenter().PostNotification(this, "OnFireworkBlownUp", 3);
        Wait(5f);
        Assert.Single(Coins());
        AssertNoErrors();
    }
}
