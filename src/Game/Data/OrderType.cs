/// <summary>
/// What sent a bar order: a grill plate (BaseOrder) or the dessert station (Dessert).
/// </summary>
public enum OrderType
{
    BaseOrder,
    Dessert
}
