using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The waiter's queue of clicked objects: the waiter walks to each one in turn and runs its order
/// there. The object's ProcessOrder calls NextOrder when the order is done.
/// </summary>
public class QueueManager : LocalSingletonBehaviour<QueueManager>
{
    [SerializeField]
    private NavMeshAgent waiter;

    /// <summary>
    /// While set, no further queued order starts.
    /// </summary>
    public bool stopQueue;

    private readonly List<InteractiveObject> queue = new List<InteractiveObject>();

    private InteractiveObject current;

    private Vector3 destination;

    private bool walking;

    public void AddTargetToQueue(InteractiveObject target)
    {
        queue.Add(target);
    }

    public void RemoveTargetsFromQueue(InteractiveObject target)
    {
        queue.RemoveAll(item => item == target);
    }

    public void NextOrder()
    {
        current = null;
    }

    private void Update()
    {
        if (current == null)
        {
            if (stopQueue || queue.Count == 0 || LocalSingletonBehaviour<InventoryManager>.I.Taken != null)
            {
                return;
            }
            current = queue[0];
            queue.RemoveAt(0);
            destination = (current.Target != null ? current.Target : current.transform).position;
            waiter.SetDestination(destination);
            waiter.Resume();
            walking = true;
        }
        if (walking && Vector3.Distance(waiter.transform.position, destination) <= 5f)
        {
            walking = false;
            StartCoroutine(current.ProcessOrder());
        }
    }
}
