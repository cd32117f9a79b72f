/*
 * Drives full customer flows: a client sits, orders, is served, pays and leaves coins. The
 * recorder from Play collects posted notifications for the checks. Tests change level data
 * (tables, client timing, mood) to force situations. Where timing may vary, they wait on scene
 * state rather than fixed delays. Each test ends with AssertNoErrors, so any logged error fails
 * it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CustomerTests : ServiceTest
{
    [Fact]
    public void ClientIsSeatedGivenTheMenuServedPaysAndTheNextOneSits()
    {
        // heard.Of(name) gives the notifications posted under that name, with their sender and
        // data.
        Recorder heard = Play(2);
        Client first = CurrentLevel.Tables[0].Clients[0];
        Client next = CurrentLevel.Tables[0].Clients[1];
        ClientController seat = Seat("Client01");
        WaitUntil(() => seat.isAppeared, 3f);
        Assert.Same(first, seat.CurrentClient);
        Assert.Contains("Clocks \"3\"", Look("Clocks"));

        Click("Table01");
        // The order shows after TimeOrder plus a lag. At exactly TimeOrder none has appeared; 0.5
        // seconds later exactly one has, carrying the client's first order, steak 032.
        Wait(first.TimeOrder);
        Assert.Empty(heard.Of("OnOrderAppear"));
        Wait(0.5f);
        Assert.Same(first.Orders[0], heard.Of("OnOrderAppear").Single().data);
        Assert.Contains("Order1 sprite 032_Steak02", Look("Table01"));

        // Cook(2) readies the 032 steak, so the table highlights. Handing it over posts both
        // completion notifications once, empties the order list and takes ingredient 32 out of the
        // inventory.
        Cook(2);
        Assert.Contains("Highlight", Look("Table01"));
        Click("Table01");
        WaitUntil(() => heard.Of("OnOrderCompleted").Count > 0, 3f);
        Assert.Single(heard.Of("OnOrderCompleted"));
        Assert.Single(heard.Of("OnOrderCompletedClientReturn"));
        Assert.Empty(first.Orders);
        Assert.False(LocalSingletonBehaviour<InventoryManager>.I.Contains(new[] { 32 }));
        Assert.DoesNotContain("Order1", Look("Table01"));
        // The cash follows the same lag: it is absent at TimePay and present 0.7 seconds later.
        Wait(first.TimePay);
        Assert.DoesNotContain("Cash", Look("Table01"));
        Wait(0.7f);
        Assert.Contains("Cash sprite cash", Look("Table01"));

        Click("Table01");
        Wait(0.5f);
        // The bill drops a 5 and a 10 coin. Both the money task and the takemoney achievement must
        // total 15 after collecting them, so a coin counted twice or skipped fails here.
        Assert.Equal(new[] { 5, 10 }, Coins().Select(coin => coin.Value).OrderBy(v => v));
        Click("Coin(Clone)");
        Click("Coin(Clone)");
        Assert.Empty(Coins());
        Assert.Equal(15, heard.Of("TakeMoneyTask").Sum(n => (int)n.data));
        Assert.Equal(15, heard.Of("AchievmentHandler").Select(n => (AchievmentInfo)n.data)
            .Where(info => info.ShortName == "takemoney").Sum(info => info.DeltaProgress));

        // The seat then takes the second client of table 0, so the queue moves on.
        WaitUntil(() => seat.CurrentClient == next, 5f);
        WaitUntil(() => seat.isAppeared, 3f);
        AssertNoErrors();
    }

    [Fact]
    public void NoClientSitsWhileLevelOnesHintHoldsTheOrders()
    {
        // While level 1's hint is open, no client sits for 30 seconds and the clock is blank.
        // Closing the hint lets the first client appear.
        StartLevel(1);
        Wait(30f);
        Assert.Null(Seat("Client01").CurrentClient);
        Assert.Contains("Clocks \"\"", Look("Clocks"));

        Click("HintClose");
        WaitUntil(() => Seat("Client01").isAppeared, 5f);
        AssertNoErrors();
    }

    [Fact]
    public void PhotoZoneClientIsServedBySnapshot()
    {
        Recorder heard = Play(12);
        ClientController seat = Seat("PhotoClient");
        WaitUntil(() => seat.isAppeared, 12f);
        Client client = seat.CurrentClient;
        // The photo client is looked up by table Number 5, not by list index.
        Assert.Same(CurrentLevel.Tables.Single(table => table.Number == 5).Clients[0], client);
        Click("PhotoZone");
        WaitUntil(() => heard.Of("OnOrderAppear").Any(n => ReferenceEquals(n.sender, seat)), 5f);

        // The second tap starts the snapshot, which stops the queue. The duration is read from the
        // Photocamera config. 0.1 seconds before it ends, the effect has not played and the order
        // remains. 0.1 seconds after, the particles play, the queue resumes and the order is
        // complete.
        Click("PhotoZone");
        QueueManager queue = LocalSingletonBehaviour<QueueManager>.I;
        WaitUntil(() => queue.stopQueue, 3f);
        PhotocameraObject camera = Engine.Find("Photocamera").GetComponent<PhotocameraObject>();
        float duration = System.Convert.ToSingle(GlobalSingletonBehaviour<ConfigsData>.I.GetObjectPropertieValue("Photocamera", "SnapshotDuration"));
        Wait(duration - 0.1f);
        Assert.False(camera.ps.isPlaying);
        Assert.Single(client.Orders);
        Wait(0.2f);
        Assert.True(camera.ps.isPlaying);
        Assert.False(queue.stopQueue);
        Assert.Equal(1, Played("waiter_shoot"));
        Assert.Equal(1, (int)heard.Of("SnapshotTask").Single().data);
        Assert.Contains(heard.Of("AchievmentHandler"), n => ((AchievmentInfo)n.data).ShortName == "makesnapshot");
        Assert.Empty(client.Orders);
        Assert.Single(heard.Of("OnOrderCompleted"));

        WaitUntil(() => seat.CurrentState == ClientController.State.WaitForCheck, 3f);
        // A tap at WaitForCheck collects the bill, which must include a 10 coin.
        Click("PhotoZone");
        WaitUntil(() => seat.CurrentClient == null, 5f);
        Assert.Contains(10, Coins().Select(coin => coin.Value));
        AssertNoErrors();
    }

    [Fact]
    public void WaiterSpriteFollowsFacesRunsAndSortsOncePerJuicerCrossing()
    {
        Play(14);
        Transform waiter = Engine.Find("Waiter").transform;
        GameObject sprite = Engine.Find("WaiterSprite");
        SpriteRenderer renderer = sprite.GetComponent<SpriteRenderer>();
        Animator animator = sprite.GetComponent<Animator>();
        float juicer = Engine.Find("Juicer1").transform.position.z;
        Wait(1f);
        Assert.False(animator.GetBool("Run"));
        int before = renderer.sortingOrder;
        int changes = 0;

        // Per destination, the loop steps one frame at a time until the waiter is within 1 unit.
        // Each frame it checks the sprite's x, its z offset of 90, its facing from the sign of the
        // x offset, and Run.
        foreach (string target in new[] { "Freezer1", "Table01" })
        {
            Vector3 destination = Engine.Find(target).transform.position;
            float side = Mathf.Sign(destination.x - waiter.position.x);
            Click(target);
            Engine.Frame();
            while (Vector3.Distance(waiter.position, destination) > 1f)
            {
                int order = renderer.sortingOrder;
                Vector3 position = waiter.position;
                Engine.Frame();
                changes += order != renderer.sortingOrder ? 1 : 0;
                // The sprite takes the waiter's place in its update, before the agent moves on.
                Assert.Equal(position.x, sprite.transform.position.x);
                Assert.Equal(position.z + 90f, sprite.transform.position.z);
                Assert.Equal(side, sprite.transform.localScale.x);
                Assert.True(animator.GetBool("Run"));
            }
            // The sorting order is one below the start only past the juicer's z. changes counts
            // frames where it moved, so 2 over both trips means one change per crossing.
            Assert.Equal(waiter.position.z > juicer ? before - 1 : before, renderer.sortingOrder);
            Wait(0.5f);
            Assert.False(animator.GetBool("Run"));
            Assert.Equal(side, sprite.transform.localScale.x);
        }
        Assert.Equal(2, changes);
        AssertNoErrors();
    }

    [Fact]
    public void MoodFallsEachIntervalHoldsWhileClientsCannotLeaveAndAtZeroTheClientLeavesAngry()
    {
        Play(2);
        Client first = CurrentLevel.Tables[0].Clients[0];
        ClientController seat = Seat("Client01");
        WaitUntil(() => seat.isAppeared, 3f);
        // With TimeDropMood at 2 seconds, the steps can be measured: after a drop the mood holds
        // at 1.9 seconds and falls again by 2.1.
        first.TimeDropMood = 2f;
        Click("Table01");
        WaitUntil(() => seat.CurrentState == ClientController.State.WaitForOrder, 5f);

        int mood = first.Mood;
        WaitUntil(() => first.Mood != mood, 3f);
        Assert.Equal(mood - 1, first.Mood);
        Wait(1.9f);
        Assert.Equal(mood - 1, first.Mood);
        Wait(0.2f);
        Assert.Equal(mood - 2, first.Mood);
        Assert.Contains("MoodMeter \"" + (mood - 2) + "\"", Look("Client01"));

        // With CanClientLeave false, the mood does not fall over 6 seconds, three full intervals.
        LocalSingletonBehaviour<LevelLoopManager>.I.CanClientLeave = false;
        Wait(6f);
        Assert.Equal(mood - 2, first.Mood);
        LocalSingletonBehaviour<LevelLoopManager>.I.CanClientLeave = true;

        // Mood 3 shows neutral with no sound. Mood 2 turns angry and plays customer_to_angry once.
        // Mood 1 does not replay it.
        WaitUntil(() => first.Mood == 3, 10f);
        Assert.Contains("BubbleSprite sprite neutral", Look("Client01"));
        Assert.Equal(0, Played("customer_to_angry"));
        WaitUntil(() => first.Mood == 2, 3f);
        Assert.Contains("BubbleSprite sprite angry", Look("Client01"));
        Assert.Equal(1, Played("customer_to_angry"));
        WaitUntil(() => first.Mood == 1, 3f);
        Assert.Equal(1, Played("customer_to_angry"));

        // At 0 the seat stays reserved while the client leaves. It then frees with the angry exit
        // sound, and the table's next client sits.
        WaitUntil(() => first.Mood == 0, 3f);
        Assert.True(seat.IsReserved);
        WaitUntil(() => !seat.IsReserved, 5f);
        Assert.Equal(1, Played("customer_exit_angry"));
        Assert.DoesNotContain("BubbleSprite", Look("Client01"));
        WaitUntil(() => seat.CurrentClient == CurrentLevel.Tables[0].Clients[1], 5f);
        AssertNoErrors();
    }

    [Fact]
    public void FireworkCheersEverySeatedClientAndSkipsEmptySeats()
    {
        Play(2);
        ClientController seat = Seat("Client01");
        WaitUntil(() => seat.isAppeared, 3f);
        Assert.Null(Seat("Client02").CurrentClient);

        // With payload 7, the seated client ends at mood 9 and exactly one 7 coin drops, so the
        // empty Client02 seat gives nothing.
        NotificationCenter.DefaultCenter().PostNotification(this, "OnFireworkBlownUp", 7);
        Engine.Frame();
        Assert.Equal(9, seat.CurrentClient.Mood);
        Assert.Contains("MoodMeter \"9\"", Look("Client01"));
        Assert.Equal(new[] { 7 }, Coins().Select(coin => coin.Value));
        AssertNoErrors();
    }

    [Fact]
    public void SeveralOrdersAreHandedOverAtOnceNoTipBelowMoodFiveAndTheHappyBonusSkipsItsSender()
    {
        Recorder heard = Play(2);
        Client first = CurrentLevel.Tables[0].Clients[0];
        Client other = CurrentLevel.Tables[1].Clients[0];
        // A second order, steak 31, is added. The table highlights only once both are cooked, and
        // one handover completes both with a single OnOrderCompleted.
        first.Orders.Add(new ClientOrder { ingredient = GameConst.GetIngredientWithValue(31) });
        first.MoodExitHappy = 2;
        // A very long TimeDropMood keeps both moods steady, so later changes come only from
        // events.
        first.TimeDropMood = other.TimeDropMood = 1000f;
        ClientController seat = Seat("Client01");
        WaitUntil(() => seat.isAppeared && Seat("Client02").isAppeared, 6f);
        Click("Table01");
        WaitUntil(() => seat.CurrentState == ClientController.State.WaitForOrder, 5f);
        Assert.Contains("Order2 sprite 031_Steak01", Look("Table01"));

        Cook(2);
        Assert.DoesNotContain("Highlight", Look("Table01"));
        Cook(1);
        Assert.Contains("Highlight", Look("Table01"));
        int mood = first.Mood;
        Click("Table01");
        WaitUntil(() => first.Orders.Count == 0, 3f);
        Assert.Equal(mood + 2, first.Mood);
        Assert.Single(heard.Of("OnOrderCompleted"));
        Assert.False(LocalSingletonBehaviour<InventoryManager>.I.Contains(new[] { 31, 32 }));

        WaitUntil(() => seat.CurrentState == ClientController.State.WaitForCheck, 3f);
        // Mood is forced to 4 before paying. The payer then gains 1 and the other client gains 2,
        // so the bonus skips its sender.
        first.Mood = mood = 4;
        int otherMood = other.Mood;
        Click("Table01");
        WaitUntil(() => seat.CurrentClient == null, 5f);
        Assert.Equal(mood + 1, first.Mood);
        Assert.Equal(otherMood + 2, other.Mood);
        // Below mood 5 the client leaves no tip: only the bill of both orders.
        Assert.Equal(new[] { 18 }, Coins().Select(coin => coin.Value));
        AssertNoErrors();
    }

    [Fact]
    public void LevelPlayedToItsLastCoinSavesItsMoneyAndTheMapOpensTheNextLevel()
    {
        Recorder heard = Play(1);
        Wait(7.5f);
        Click("HintClose");
        WaitUntil(() => Seat("Client01").isAppeared && Seat("Client02").isAppeared, 10f);
        foreach (string table in new[] { "01", "02" })
        {
            ClientController seat = Seat("Client" + table);
            Click("Table" + table);
            WaitUntil(() => seat.CurrentState == ClientController.State.WaitForOrder, 5f);
            Cook(1);
            Click("Table" + table);
            WaitUntil(() => seat.CurrentState == ClientController.State.WaitForCheck, 5f);
            Click("Table" + table);
            WaitUntil(() => seat.CurrentClient == null, 5f);
        }
        // Leaving one coin shows the level does not end while money is still on the floor. The
        // last tap moves to metaMap.
        while (Coins().Count > 1)
        {
            Click("Coin(Clone)");
        }
        Wait(1f);
        Assert.Equal("GameWorld01", SceneManager.GetActiveScene().name);

        Click("Coin(Clone)");
        WaitUntil(() => SceneManager.GetActiveScene().name == "metaMap", 3f);
        Wait(1f);
        int money = heard.Of("TakeMoneyTask").Sum(n => (int)n.data);
        Assert.True(money >= GlobalSingletonBehaviour<LevelsData>.I.GetLevel(1).Goal);
        // The save holds level 1 with the money collected and level 2 opened at 0. Each pass
        // achievement fires once.
        Assert.Equal(new[] { (1, money), (2, 0) }, GlobalSingletonBehaviour<UserData>.I.LoadedDumps.Select(dump => (dump.Number, dump.Scores)));
        Assert.Equal(new[] { "passlevels 1", "passworld1 1" }, heard.Of("AchievmentHandler").Select(n => (AchievmentInfo)n.data)
            .Where(info => info.ShortName.StartsWith("pass")).Select(info => info.ShortName + " " + info.DeltaProgress));
        Assert.Contains("Level02 [button]\n    Number \"2\"\n    LevelFlag", Look("World01"));
        Assert.Contains("Level03 [button, disabled]", Look("World01"));
        AssertNoErrors();
    }

    [Fact]
    public void LevelWithNoClientLeftWaitsForTheHintToCloseAndAWorseRunKeepsTheSavedLevel()
    {
        // The saved run has 5 scores and an upgrade. With the tables emptied, the scene still
        // waits for the hint to close. The weaker run keeps the saved record and leaves level 2
        // locked.
        Save("{ \"Levels\": [ { \"Number\": 1, \"Scores\": 5, \"Upgrades\": { \"Bar1PlatesNum\": 2 } } ] }");
        StartLevel(1);
        CurrentLevel.Tables.ForEach(table => table.Clients.Clear());
        Wait(7.5f);
        Assert.Equal("GameWorld01", SceneManager.GetActiveScene().name);

        Click("HintClose");
        WaitUntil(() => SceneManager.GetActiveScene().name == "metaMap", 3f);
        Wait(1f);
        DumpLevel saved = GlobalSingletonBehaviour<UserData>.I.LoadedDumps.Single();
        Assert.Equal((1, 5, 2), (saved.Number, saved.Scores, saved.Upgrades["Bar1PlatesNum"]));
        Assert.Contains("Level02 [button, disabled]", Look("World01"));
        AssertNoErrors();
    }
}
