using System.Collections;
using UnityEngine;

/// <summary>
/// A tray that holds one finished item until the waiter takes it into the inventory (or the
/// helper takes a juice). Juicer trays carry the pick-up notification that releases a waiting
/// blender.
/// </summary>
public class TrayObject : InteractiveObject, INotificationCallback
{
    [SerializeField]
    private SpriteRenderer ingredientSprite;

    private Ingredient currentIngredient;

    private string pickUpNotification;

    public Ingredient CurrentIngredient
    {
        get { return currentIngredient; }
    }

    public bool IsFree()
    {
        return currentIngredient == null;
    }

    public void Init(Ingredient ingredient)
    {
        Init(ingredient, null);
    }

    public void Init(Ingredient ingredient, string pickUpNotification)
    {
        currentIngredient = ingredient;
        this.pickUpNotification = pickUpNotification;
        ingredientSprite.sprite = LocalSingletonBehaviour<ResourcesManager>.I.GetIngridientSprite(ingredient);
        TrayIngridientType trayType = pickUpNotification == null ? TrayIngridientType.BarTray : TrayIngridientType.JuicerTray;
        NotificationCenter.DefaultCenter().PostNotification(this, "OnTrayIngredient", new TrayIngridient(ingredient, this, trayType));
    }

    protected override IEnumerator Processing()
    {
        if (!CanClick)
        {
            CleanAllPointers();
            yield break;
        }
        if (currentIngredient != null)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "AddToInventory", currentIngredient);
        }
        CleanPointer();
    }

    /// <summary>
    /// The inventory took the item.
    /// </summary>
    public void SuccessfulCallback()
    {
        Clear();
    }

    /// <summary>
    /// The inventory was full: the item stays.
    /// </summary>
    public void FailedCallback()
    {
    }

    public void RobotTakeJuice()
    {
        Clear();
    }

    private void Clear()
    {
        currentIngredient = null;
        ingredientSprite.sprite = null;
        NotificationCenter.DefaultCenter().PostNotification(this, "OnTrayClear", this);
        if (pickUpNotification != null)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, pickUpNotification);
        }
    }
}

/// <summary>
/// Posted with "OnTrayIngredient": what lies on which tray.
/// </summary>
public class TrayIngridient
{
    public Ingredient Ingredient;

    public TrayObject Tray;

    public TrayIngridientType TrayType;

    public TrayIngridient(Ingredient ingredient, TrayObject tray, TrayIngridientType trayType)
    {
        Ingredient = ingredient;
        Tray = tray;
        TrayType = trayType;
    }
}

public enum TrayIngridientType
{
    BarTray,
    JuicerTray
}
