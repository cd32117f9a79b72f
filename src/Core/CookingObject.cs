using UnityEngine;

/// <summary>
/// A station that turns an inventory item of requiredValues into a product by adding addedValue.
/// </summary>
public abstract class CookingObject : InteractiveObject, INotificationCallback
{
    [SerializeField]
    protected int[] requiredValues;

    [SerializeField]
    protected int addedValue;

    protected Ingredient required;

    protected Ingredient added;

    protected override void Awake()
    {
        added = GameConst.GetIngredientWithValue(addedValue);
        base.Awake();
    }

    public virtual void SuccessfulCallback()
    {
    }

    public virtual void FailedCallback()
    {
    }
}
