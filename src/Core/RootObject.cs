using UnityEngine;

/// <summary>
/// Base of the scene's sprites: Sort sets the sprite's height from its depth, so nearer sprites
/// draw in front.
/// </summary>
public class RootObject : MonoBehaviour
{
    public float zOffset;

    protected virtual void Start()
    {
        Sort();
    }

    public virtual void Sort()
    {
        Vector3 position = transform.position;
        transform.position = new Vector3(position.x, Utils.SortSprite(position.z) + zOffset, position.z);
    }
}

public static class Utils
{
    /// <summary>
    /// Sprite height for a depth: the further back, the higher.
    /// </summary>
    public static float SortSprite(float z)
    {
        return z * 0.1f;
    }
}
