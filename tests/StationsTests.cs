/*
 * Exercises the stations of a running level through StationTest.Play, which saves the given
 * upgrades and starts the level. Clicks queue pointers on a station, and the waiter walks to it
 * and serves the queue. Results are read from the inventory's shown sprites, tray sprites, the
 * station's pointers and the times the Recorder heard the bar's posts. Orders run in game time, so
 * each test waits with Wait or WaitUntil before checking.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StationsTests : StationTest
{
    [Fact]
    public void BinClickSendsTheWaiterAndHandsOutTheFruitWithTheBinsCostUntilTheInventoryIsFull()
    {
        Play(1);
        // The single pointer of one click sits exactly at the bin.
        FruitbinObject bin = Get<FruitbinObject>("Fruitbin1");
        Transform waiter = GameObject.Find("Waiter").transform;
        float distance = Vector3.Distance(waiter.position, bin.transform.position);

        Click("Fruitbin1");
        Assert.Equal(bin.transform.position, Assert.Single(bin.pointers).position);
        // After two frames the waiter has moved closer, yet no fruit is handed out before it
        // arrives.
        Engine.Frame();
        Engine.Frame();
        Assert.True(Vector3.Distance(waiter.position, bin.transform.position) < distance);
        Assert.Equal(0, InInventory("001_Fruit01"));

        // The fruit comes once the waiter is within 5 units, with the bin's IsArrive state
        // playing. It carries AddedCost 1 and Price 3, and its pointer is gone half a second
        // later.
        WaitUntil(() => InInventory("001_Fruit01") == 1);
        Assert.True(Vector3.Distance(waiter.position, bin.transform.position) <= 5f);
        Assert.True(bin.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("IsArrive"));
        Ingredient fruit = LocalSingletonBehaviour<InventoryManager>.I.GetItem(new[] { 1 });
        Assert.Equal(1, fruit.AddedCost);
        Assert.Equal(3, fruit.Price);
        Wait(0.5f);
        Assert.Empty(bin.pointers);

        // Two more fruits fill the inventory at three; a further click adds no pointer and no
        // fruit, and the bin leaves its IsArrive state.
        Click("Fruitbin1");
        Click("Fruitbin1");
        Wait(1.5f);
        Assert.True(LocalSingletonBehaviour<InventoryManager>.I.InventoryIsFull);
        Click("Fruitbin1");
        Wait(0.5f);
        Assert.Equal(3, InInventory("001_Fruit01"));
        Assert.False(bin.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("IsArrive"));
        Assert.Empty(bin.pointers);
        AssertNoErrors();
    }

    [Fact]
    public void ObjectsRefuseClicksUntilSwitchedOnAndTurningOneOffDropsItsOrders()
    {
        // StartLevel without Play writes no save, and here the bin refuses its first click; after
        // the hint is closed, four clicks queue only three pointers.
        StartLevel(1);
        Wait(1f);
        FruitbinObject bin = Get<FruitbinObject>("Fruitbin1");
        Click("Fruitbin1");
        Assert.Empty(bin.pointers);

        Wait(7f);
        Click("HintClose");
        Wait(0.5f);
        for (int i = 0; i < 4; i++)
        {
            Click("Fruitbin1");
        }
        Assert.Equal(3, bin.pointers.Count);

        // Switching the bin off drops its queued pointers, delivers nothing and refuses clicks
        // until it is switched back on.
        Post("TurnOffObject", "Fruitbin1");
        Assert.Empty(bin.pointers);
        Wait(2f);
        Assert.Equal(0, InInventory("001_Fruit01"));
        Click("Fruitbin1");
        Assert.Empty(bin.pointers);

        Post("TurnOnObject", "Fruitbin1");
        Click("Fruitbin1");
        Wait(1f);
        Assert.Equal(1, InInventory("001_Fruit01"));
        AssertNoErrors();
    }

    [Fact]
    public void PointersStayInACentredRowOfThreeAndTheWaiterServesInClickOrderUnlessTheQueueIsStopped()
    {
        Play(4);
        FruitbinObject bin = Get<FruitbinObject>("Fruitbin1");
        Vector3 x = bin.transform.position;
        Vector3 step = new Vector3(5f, 0f, 0f);
        // Stopping the queue keeps the waiter still, so the pointers can be checked in place and
        // no fruit comes.
        LocalSingletonBehaviour<QueueManager>.I.stopQueue = true;

        Click("Fruitbin2");
        Click("Fruitbin1");
        Click("Fruitbin1");
        // The row is centred on the bin: two pointers sit 5 units either side, three at -10, 0 and
        // +10. A fourth click on Fruitbin1 adds none.
        Assert.Equal(new[] { x - step, x + step }, bin.pointers.ConvertAll(p => p.position));
        Click("Fruitbin1");
        Click("Fruitbin1");
        Assert.Equal(new[] { x - 2 * step, x, x + 2 * step }, bin.pointers.ConvertAll(p => p.position));
        Wait(1f);
        // The pattern "image 00" matches both fruit sprites, so neither bin has handed out
        // anything.
        Assert.Equal(0, InInventory("00"));

        LocalSingletonBehaviour<QueueManager>.I.stopQueue = false;
        // Once the queue runs, Fruitbin2, clicked first, is served first; when a Fruitbin1 pointer
        // is served, the other two re-centre at ±5.
        WaitUntil(() => bin.pointers.Count == 2);
        Assert.Equal(new[] { x - step, x + step }, bin.pointers.ConvertAll(p => p.position));
        Wait(2f);
        string slots = Look("Inventory");
        Assert.True(slots.IndexOf("002_Fruit02") < slots.IndexOf("001_Fruit01"));
        Assert.Equal(2, InInventory("001_Fruit01"));
        Assert.Empty(bin.pointers);
        AssertNoErrors();
    }

    [Fact]
    public void PlateOrdersCookOneAtATimeOntoTheFirstFreeActiveTrayAndWaitWhileTheTraysAreFull()
    {
        // Bar1Speed 2 is saved as an upgrade for the bar.
        Play(2, "\"Bar1Speed\": 2");
        // A bar may leave its grill effect to the pool.
        SceneKit.Set(Object.FindObjectOfType<BarController>(), "_grillEffect", null);
        SceneKit.Set(Object.FindObjectOfType<BarController>(), "_needGrillEffect", true);
        BarPlate plate = Get<BarPlate>("Plate01");
        Slider bar = Engine.Find("BarProgress").GetComponent<Slider>();
        // Three clicks queue three plate orders, which cook one at a time.
        Click("Plate01");
        Click("Plate01");
        Click("Plate01");
        Assert.Equal(3, plate.pointers.Count);

        // While an order cooks, the progress bar shows at the plate, offset -50 on z. The gap
        // between the start and completion posts must be 3 × 0.85 = 2.55 s, to one decimal place.
        WaitUntil(() => Times("OnBarStartCooking").Count == 1);
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(plate.transform.position - new Vector3(0f, 0f, 50f), bar.transform.position);
        WaitUntil(() => Times("OnBarOrderComplete").Count == 1);
        Assert.Equal(3f * 0.85f, Times("OnBarOrderComplete")[0] - Times("OnBarStartCooking")[0], 1);
        // The finished steak goes to the first free tray, and one pointer is removed.
        Assert.Equal("031_Steak01", Sprite("BarTray01"));
        Assert.Null(Sprite("BarTray02"));
        Assert.Equal(2, plate.pointers.Count);

        WaitUntil(() => Times("OnBarOrderComplete").Count == 2);
        Assert.Equal("031_Steak01", Sprite("BarTray02"));
        // The third order starts right after the second completes and its bar fills to 1. With
        // both active trays taken, it does not complete and BarTray03 stays empty.
        Wait(4f);
        Assert.Single(Times("OnBarStartCooking"), t => t > Times("OnBarOrderComplete")[1] - 0.1f);
        Assert.Equal(2, Times("OnBarOrderComplete").Count);
        Assert.Equal(1f, bar.value, 2);
        Assert.Null(Sprite("BarTray03"));

        // Taking BarTray01's steak frees that tray, so the waiting order completes onto it, the
        // bar hides and no pointer remains.
        Click("BarTray01");
        Wait(1f);
        Assert.Equal(1, InInventory("031_Steak01"));
        Assert.Equal(3, Times("OnBarOrderComplete").Count);
        Assert.Equal("031_Steak01", Sprite("BarTray01"));
        Assert.False(bar.gameObject.activeSelf);
        Assert.Empty(plate.pointers);
        AssertNoErrors();
    }

    [Fact]
    public void DessertStationOrdersAtTheBarAndRefusesAFourthPendingDessert()
    {
        // Two plate orders and three fruits are queued before three dessert orders.
        Play(1);
        Transform indicators = GameObject.Find("DessertIndicators").transform;
        System.Func<int> pending = () => indicators.GetComponentsInChildren<DessertIndicator>().Length;
        Click("Plate01");
        Click("Plate01");
        for (int i = 0; i < 3; i++)
        {
            Click("Fruitbin1");
        }
        for (int i = 0; i < 3; i++)
        {
            Click("Dessert");
        }
        Wait(4f);
        // The three desserts wait as indicators with the dessert sprite, and none of the three
        // fruits is left in the inventory.
        Assert.Equal(3, pending());
        Assert.Equal("075_dessert01", Sprite("DessertIndicator(Clone)"));
        Assert.Equal(0, InInventory("001_Fruit01"));

        Wait(3f);
        // A fourth dessert is refused: the fruit stays in the inventory and the count stays at 3.
        Click("Fruitbin1");
        Wait(1.5f);
        Click("Dessert");
        Wait(1.5f);
        Assert.Equal(1, InInventory("001_Fruit01"));
        Assert.Equal(3, pending());

        // Taking the steak from BarTray01 drops the pending count to 2, so the next dessert click
        // takes the fruit and brings it back to 3.
        Click("BarTray01");
        Wait(1f);
        Assert.Equal(1, InInventory("031_Steak01"));
        Assert.Equal(2, pending());
        Click("Dessert");
        Wait(1.5f);
        Assert.Equal(0, InInventory("001_Fruit01"));
        Assert.Equal(3, pending());
        AssertNoErrors();
    }

    [Fact]
    public void AJuiceOfABinsFruitBillsTheJuicesCostPlusTheBinsAddedCost()
    {
        // Level 21 is played with Fruitbin1 at upgrade 2.
        Play(21, "\"Fruitbin1\": 2");
        ClientController client = Get<ClientController>("Client01");
        // The client is seated, its order taken, and a juice made in Blender01 from the bin's
        // fruit is served; the client then pays at the table.
        WaitUntil(() => client.isAppeared);
        Click("Table01");
        WaitUntil(() => client.CurrentState == ClientController.State.WaitForOrder);
        Click("Fruitbin1");
        Click("Blender01");
        WaitUntil(() => Sprite("JuicerTray01") != null);
        Click("JuiceHandle01");
        Click("Table01");
        WaitUntil(() => client.CurrentState == ClientController.State.WaitForCheck);
        Click("Table01");
        Wait(0.5f);
        // The coin must be worth 10 + 2 = 12.
        Assert.Contains(Object.FindObjectsOfType<DropObject>(), coin => coin.Value == 10 + 2);
        AssertNoErrors();
    }
}
