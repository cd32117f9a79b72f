using System.Collections.Generic;

public static class GameConst
{
    // Fruits 1-3, blender 10, juices 11-13, grill dishes 31-34, cream 74, desserts 75-77,
    // ice 100, iced juices 111-113: a product's value is the sum of what it is made of.
    private static readonly Dictionary<int, string> ingredientNames = new Dictionary<int, string>
    {
        { 1, "001_Fruit01" },
        { 2, "002_Fruit02" },
        { 3, "003_Fruit03" },
        { 10, "010_Blend" },
        { 11, "004_Juice01" },
        { 12, "005_Juice02" },
        { 13, "006_Juice03" },
        { 31, "031_Steak01" },
        { 32, "032_Steak02" },
        { 33, "033_Steak03" },
        { 34, "034_Steak04" },
        { 74, "074_Cream" },
        { 75, "075_dessert01" },
        { 76, "076_dessert02" },
        { 77, "077_dessert03" },
        { 100, "100_Ice" },
        { 111, "007_juice01_ice" },
        { 112, "008_juice02_ice" },
        { 113, "009_juice03_ice" }
    };

    /// <summary>
    /// A new instance on each call, so an added cost stays with its own item; null for a value
    /// that names no ingredient.
    /// </summary>
    public static Ingredient GetIngredientWithValue(int value)
    {
        string name;
        if (ingredientNames.TryGetValue(value, out name))
        {
            return new Ingredient(value, name);
        }
        return null;
    }
}
