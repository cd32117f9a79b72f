using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Helpers of the customer and helper-dog tests: the notifications heard, the seats, trays and
/// coins of the game scene, and the sounds played.
/// </summary>
public abstract class ServiceTest : SceneTest, IDisposable
{
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected ServiceTest()
    {
        Console.SetOut(output);
    }

    void IDisposable.Dispose()
    {
        Console.SetOut(console);
        Dispose();
    }

    /// <summary>
    /// Starts the level and skips the siren with its key, as a player may.
    /// </summary>
    protected Recorder Play(int level)
    {
        StartLevel(level);
        Engine.PressKey(KeyCode.Z);
        Engine.Frame();
        return Recorder.Listen("OnOrderAppear", "OnOrderCompleted", "OnOrderCompletedClientReturn", "TakeMoneyTask", "SnapshotTask", "AchievmentHandler");
    }

    protected static Level CurrentLevel
    {
        get { return LocalSingletonBehaviour<LevelInitManager>.I.CurrentLevel; }
    }

    protected static ClientController Seat(string name)
    {
        return Engine.Find(name).GetComponent<ClientController>();
    }

    protected static List<DropObject> Coins()
    {
        return UnityEngine.Object.FindObjectsOfType<DropObject>().ToList();
    }

    protected static TrayObject TrayWith(int value)
    {
        return UnityEngine.Object.FindObjectsOfType<TrayObject>().FirstOrDefault(tray => tray.CurrentIngredient != null && tray.CurrentIngredient.Value == value);
    }

    /// <summary>
    /// Cooks a grill dish on its plate and takes it into the inventory.
    /// </summary>
    protected static void Cook(int plate)
    {
        Click(string.Format("Plate{0:00}", plate));
        WaitUntil(() => TrayWith(30 + plate) != null, 15f);
        Click(TrayWith(30 + plate).name);
        WaitUntil(() => LocalSingletonBehaviour<InventoryManager>.I.Contains(new[] { 30 + plate }), 5f);
    }

    protected int Played(string sound)
    {
        return output.ToString().Split('\n').Count(line => line.Trim() == "[audio] play " + sound);
    }
}
