using UnityEngine;

/// <summary>
/// Shows what the helper carries.
/// </summary>
public class DogSpriteController : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer ingredientSprite;

    /// <summary>
    /// null shows nothing.
    /// </summary>
    public void UpdateInventory(Ingredient ingredient)
    {
        ingredientSprite.sprite = ingredient == null ? null : LocalSingletonBehaviour<ResourcesManager>.I.GetIngridientSprite(ingredient);
    }
}
