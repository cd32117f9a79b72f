using UnityEngine;

/// <summary>
/// One order for the grill bar: what to cook, its base cooking time and who asked for it.
/// </summary>
public class BarOrder
{
    public BarOrder(Ingredient ingredient, float time, MonoBehaviour sender, OrderType orderType)
    {
        Ingredient = ingredient;
        Time = time;
        Sender = sender;
        OrderType = orderType;
    }

    public Ingredient Ingredient { get; private set; }
    public float Time { get; private set; }
    public MonoBehaviour Sender { get; private set; }
    public OrderType OrderType { get; private set; }
}
