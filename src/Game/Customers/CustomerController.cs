using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The client at a table or at the photo zone: each arrival of the waiter moves it on by its
/// state, giving the menu, handing over the orders, or taking the payment.
/// </summary>
public class CustomerController : ClientController
{
    // Set only on the photo zone's client, whose order is a snapshot instead of an item.
    [SerializeField]
    private PhotocameraObject photocamera;

    public override void Init(Client client)
    {
        base.Init(client);
        CurrentState = State.WaitForMenu;
        if (photocamera != null)
        {
            NotificationCenter.DefaultCenter().AddObserver(this, "SnapshotCamera");
        }
    }

    public override void OnAppear()
    {
        base.OnAppear();
        ShowMoodMeter(true);
    }

    public override void WaiterArrived()
    {
        if (CurrentClient == null || !isAppeared || IsLeaving)
        {
            return;
        }
        if (!IsOrdering && (CurrentState == State.None || CurrentState == State.WaitForMenu))
        {
            b_GiveMenu();
            PlayRandomSfxMenuGived();
        }
        else if (CurrentState == State.WaitForOrder && CurrentClient.Orders.Count > 0)
        {
            if (photocamera != null)
            {
                photocamera.ExecuteSnapshoot();
                return;
            }
            foreach (ClientOrder order in CurrentClient.Orders)
            {
                if (!LocalSingletonBehaviour<InventoryManager>.I.Contains(new[] { order.ingredient.Value }))
                {
                    return;
                }
            }
            foreach (ClientOrder order in CurrentClient.Orders)
            {
                order.ingredient = LocalSingletonBehaviour<InventoryManager>.I.GetItem(new[] { order.ingredient.Value });
                NotificationCenter.DefaultCenter().PostNotification(this, "RemoveFromInventory", order.ingredient);
            }
            CompleteOrders();
        }
        else if (CurrentState == State.WaitForCheck)
        {
            b_TakePayment();
            PlayRandomSfxMoneyTaked();
        }
    }

    /// <summary>
    /// The bill is the sum of the prices of the items served, which the hand-over put in the orders.
    /// </summary>
    public override void TakePayment()
    {
        int bill = 0;
        foreach (ClientOrder order in completeOrders)
        {
            bill += order.ingredient.Price;
        }
        TryDropTips(bill);
    }

    private void CompleteOrders()
    {
        b_CompleteOrders();
        PlayRandomSfxOrderComplete();
        NotificationCenter.DefaultCenter().PostNotification(this, "OnOrderCompleted", clientTable);
        NotificationCenter.DefaultCenter().PostNotification(this, "OnOrderCompletedClientReturn");
    }

    private void SnapshotCamera(Notification notification)
    {
        if (CurrentClient == null || CurrentState != State.WaitForOrder || CurrentClient.Orders.Count == 0)
        {
            return;
        }
        CompleteOrders();
    }
}
