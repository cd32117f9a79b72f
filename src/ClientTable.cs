/*
 * Table that, when processed, tells its assigned client that the waiter has arrived, then removes
 * its pointer after one frame.
 */
using RENDATIA;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClientTable : InteractiveObject
{
	private bool					isReserved;
	[SerializeField]
	private ClientController		clientController;
    public ClientController ClientController
    {
        get { return clientController; }
        set { clientController = value; }
    }

    protected override void Awake()
	{
		pointerVericalOffset = new Vector3(80, 0, 50);
        base.Awake();
	}

    protected override IEnumerator Processing()
	{
		// A table without a client only loses its pointer.
		if (ClientController != null)
		{
			ClientController.WaiterArrived();
		}
		yield return null;
		CleanPointer();
	}
}
