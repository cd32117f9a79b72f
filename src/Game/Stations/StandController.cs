using UnityEngine;

/// <summary>
/// A stand (bread, sauces) of the scene; GetInstance gives its model with the StandObject.
/// </summary>
public class StandController : MonoBehaviour
{
    [SerializeField]
    private GameObject stand;

    public GameObject GetInstance()
    {
        return stand;
    }
}
