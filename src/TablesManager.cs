/*
 * Holds the scene's interactive tables and finds the client controller with a given client index
 * among them.
 */
using System.Collections.Generic;
using UnityEngine;

public class TablesManager : LocalSingletonBehaviour<TablesManager>
{
    private ClientController currentClient;
    [SerializeField]
    private List<InteractiveObject> tables;

    public List<InteractiveObject> Tables
    {
        get { return tables; }
    }


    public override void DoAwake()
    {
        base.DoAwake();

    }

    /// <summary>
    /// Checks ClientTable and PhotoZone entries in list order and returns the first whose
    /// ClientController.Index equals index, or null if none does. Other object types are skipped,
    /// and currentClient keeps the last controller inspected.
    /// </summary>
    public ClientController FindCurrentClient(int index)
    {
        for (int i = 0, cnt = tables.Count; i < cnt; i++)
        {
            InteractiveObject table = tables[i];

            if (table is ClientTable)
            {
                currentClient = ((ClientTable)table).ClientController;

                if (currentClient.Index == index)
                {
                    return currentClient;
                }
            }
             
            if (table is PhotoZone)
            {
                currentClient = ((PhotoZone)table).ClientController;

                if (currentClient.Index == index)
                {
                    return currentClient;
                }
            }
        }

        return null;
    }
}
