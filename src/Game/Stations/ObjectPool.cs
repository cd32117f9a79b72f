using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses scene items made from the prefabs "Pool/{id}": a freed item is handed out again for the
/// same id.
/// </summary>
public class ObjectPool : LocalSingletonBehaviour<ObjectPool>
{
    private readonly Dictionary<int, List<GameObject>> freeItems = new Dictionary<int, List<GameObject>>();

    private readonly Dictionary<GameObject, int> itemIds = new Dictionary<GameObject, int>();

    public GameObject GetItem(int id)
    {
        return GetItem(id, transform);
    }

    public GameObject GetItem(int id, Transform parent)
    {
        GameObject item;
        List<GameObject> free;
        if (freeItems.TryGetValue(id, out free) && free.Count > 0)
        {
            item = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
            item.transform.SetParent(parent, false);
        }
        else
        {
            item = Instantiate(Resources.Load<GameObject>("Pool/" + id), parent);
            itemIds[item] = id;
        }
        item.SetActive(true);
        return item;
    }

    public void FreeItem(GameObject item)
    {
        item.SetActive(false);
        int id = itemIds[item];
        if (!freeItems.ContainsKey(id))
        {
            freeItems[id] = new List<GameObject>();
        }
        freeItems[id].Add(item);
    }
}

public enum GamePrefabs
{
    Achievment = 20
}

/// <summary>
/// Pool ids of the game scene's items.
/// </summary>
public static class Pool
{
    public const int DessertIndicatorPart = 21;

    public const int GrillEffect = 22;

    public const int Coin = 23;
}
