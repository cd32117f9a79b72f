using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Seats the current level's clients once the level starts: each table's clients in order, one at
/// a time, on that table's seat when it is free and orders are open.
/// </summary>
public class CustomerManager : LocalSingletonBehaviour<CustomerManager>
{
    [SerializeField]
    private float seatInterval = 2f;

    // Clients already seated, per table of the level.
    private readonly Dictionary<Table, int> seated = new Dictionary<Table, int>();

    public override void DoAwake()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "OnLevelStart");
    }

    private void OnLevelStart(Notification notification)
    {
        StartCoroutine(Seating());
    }

    public int RemainedClients()
    {
        int remained = 0;
        foreach (KeyValuePair<Table, int> table in seated)
        {
            remained += table.Key.Clients.Count - table.Value;
        }
        return remained;
    }

    private IEnumerator Seating()
    {
        List<Table> tables = LocalSingletonBehaviour<LevelInitManager>.I.CurrentLevel.Tables;
        foreach (Table table in tables)
        {
            seated[table] = 0;
        }
        // A frame later, once every handler of "OnLevelStart" has run: a tutorial may close orders.
        yield return null;
        while (RemainedClients() > 0)
        {
            while (!LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen || LocalSingletonBehaviour<LevelLoopManager>.I.IsPause)
            {
                yield return null;
            }
            Table free = tables.Find(table => seated[table] < table.Clients.Count && IsFree(LocalSingletonBehaviour<TablesManager>.I.FindCurrentClient(table.Number)));
            if (free == null)
            {
                yield return null;
                continue;
            }
            Client client = free.Clients[seated[free]];
            seated[free]++;
            LocalSingletonBehaviour<TablesManager>.I.FindCurrentClient(free.Number).Init(client);
            yield return new WaitForSeconds(seatInterval);
        }
    }

    private static bool IsFree(ClientController seat)
    {
        return seat != null && !seat.IsReserved;
    }
}
