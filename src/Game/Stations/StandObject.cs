using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stand model with one pipe per upgrade level.
/// </summary>
public class StandObject : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> pipes;

    /// <summary>
    /// The pipe of upgrade level n (1 is the first).
    /// </summary>
    public GameObject GetPipe(int n)
    {
        return pipes[Mathf.Clamp(n - 1, 0, pipes.Count - 1)];
    }
}
