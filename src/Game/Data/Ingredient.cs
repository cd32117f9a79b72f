using System;

/// <summary>
/// An item of the kitchen, named by its value (see GameConst). Its cost comes from the
/// ingredient configs; AddedCost is what the fruit bin it came from adds.
/// </summary>
public class Ingredient
{
    public Ingredient(int value, string name)
    {
        Value = value;
        Name = name;
        SpriteId = name;
    }

    public int Value { get; private set; }
    public string Name { get; private set; }
    public string SpriteId { get; private set; }
    public int AddedCost { get; private set; }

    public int Cost
    {
        get { return Convert.ToInt32(GlobalSingletonBehaviour<ConfigsData>.I.GetIngredientPropertieValue(SpriteId.ToLower(), "Cost")); }
    }

    public int Price
    {
        get { return Cost + AddedCost; }
    }

    public void SetAddedCost(int addedCost)
    {
        AddedCost = addedCost;
    }

    /// <summary>
    /// Cooking adds values: fruit 1 and blend 10 give juice 11, juice 11 and ice 100 give 111.
    /// The product keeps the added costs of what went in.
    /// </summary>
    public static Ingredient operator +(Ingredient a, Ingredient b)
    {
        Ingredient product = GameConst.GetIngredientWithValue(a.Value + b.Value);
        product.SetAddedCost(a.AddedCost + b.AddedCost);
        return product;
    }
}
