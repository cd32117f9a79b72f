using UnityEngine;

/// <summary>
/// Shows a dessert waiting in the bar's queue; taken from and given back to the ObjectPool.
/// </summary>
public class DessertIndicator : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer ingredientSprite;

    public Ingredient Ingridient { get; private set; }

    public void ShowIndicator(Ingredient ingredient)
    {
        Ingridient = ingredient;
        ingredientSprite.sprite = LocalSingletonBehaviour<ResourcesManager>.I.GetIngridientSprite(ingredient);
    }

    public void HideIndicator()
    {
        Ingridient = null;
        ingredientSprite.sprite = null;
        LocalSingletonBehaviour<ObjectPool>.I.FreeItem(gameObject);
    }
}
