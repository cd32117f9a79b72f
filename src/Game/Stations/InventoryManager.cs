using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The waiter's hands: one item per slot. Takes items on "AddToInventory" and tells the sender
/// whether it took them, gives them up on "RemoveFromInventory", and lights the clients that show
/// their orders when it holds all of them.
/// </summary>
public class InventoryManager : LocalSingletonBehaviour<InventoryManager>
{
    [SerializeField]
    private List<Image> slots;

    private readonly List<Ingredient> items = new List<Ingredient>();

    /// <summary>
    /// The item a station has taken and not yet removed; QueueManager holds the waiter until it goes.
    /// </summary>
    public Ingredient Taken { get; private set; }

    public bool InventoryIsFull
    {
        get { return items.Count >= slots.Count; }
    }

    public override void DoAwake()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "AddToInventory");
        NotificationCenter.DefaultCenter().AddObserver(this, "RemoveFromInventory");
        NotificationCenter.DefaultCenter().AddObserver(this, "UpdateInventory");
    }

    public bool Contains(int[] values)
    {
        return GetItem(values) != null;
    }

    public Ingredient GetItem(int[] values)
    {
        return items.Find(item => Array.IndexOf(values, item.Value) >= 0);
    }

    /// <summary>
    /// A station takes the first item of values whose product with addedValue stays below
    /// maxResult; a negative maxResult sets no bound.
    /// </summary>
    public Ingredient GetItem(int[] values, int addedValue, int maxResult)
    {
        return Taken = items.Find(item => Array.IndexOf(values, item.Value) >= 0 && (maxResult < 0 || item.Value + addedValue < maxResult));
    }

    private void AddToInventory(Notification notification)
    {
        INotificationCallback sender = notification.sender as INotificationCallback;
        if (InventoryIsFull)
        {
            if (sender != null)
            {
                sender.FailedCallback();
            }
            return;
        }
        items.Add((Ingredient)notification.data);
        UpdateSlots();
        if (sender != null)
        {
            sender.SuccessfulCallback();
        }
        OnChanged();
    }

    private void RemoveFromInventory(Notification notification)
    {
        items.Remove((Ingredient)notification.data);
        Taken = null;
        UpdateSlots();
        OnChanged();
    }

    /// <summary>
    /// Posted by a client that has just shown its order.
    /// </summary>
    private void UpdateInventory(Notification notification)
    {
        HighlightOrders();
    }

    private void UpdateSlots()
    {
        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].sprite = i < items.Count ? LocalSingletonBehaviour<ResourcesManager>.I.GetIngridientSprite(items[i]) : null;
        }
    }

    /// <summary>
    /// Clients switch their highlight off on "OnInventoryUpdate", so the lighting comes after it.
    /// </summary>
    private void OnChanged()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "OnInventoryUpdate");
        HighlightOrders();
    }

    /// <summary>
    /// Lights each seated client that shows its orders when they are all in the inventory.
    /// </summary>
    private void HighlightOrders()
    {
        foreach (InteractiveObject table in LocalSingletonBehaviour<TablesManager>.I.Tables)
        {
            ClientController client = table is ClientTable ? ((ClientTable)table).ClientController : table is PhotoZone ? ((PhotoZone)table).ClientController : null;
            if (client == null || client.CurrentClient == null)
            {
                continue;
            }
            List<ClientOrder> orders = client.CurrentClient.Orders;
            if (orders.Exists(order => order.Revealed) && orders.TrueForAll(order => items.Exists(item => item.Value == order.ingredient.Value)))
            {
                client.OnHighlightOnCurrentOrder();
            }
        }
    }
}
