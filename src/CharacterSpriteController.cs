/*
 * Keeps a character sprite attached to a moving agent and drives its Animator from that movement.
 * Each frame Update takes x from the agent, z from the agent plus 90, and y from the pivot's
 * sorted depth. It also shifts the sorting order by one as the agent crosses the juicer's z, then
 * passes the normalized step to Animate. The snapshot calls suspend Animate until
 * ExitSnapshotAnimate.
 */
using System.Collections;
using UnityEngine;

public class CharacterSpriteController : MonoBehaviour
{
    [SerializeField] private Transform agent;
    [SerializeField] private Animator anim;
    private Vector3 lastPos;
    [SerializeField] private float zOffset;
    [SerializeField] private GameObject pivotSort;

    /// <summary>
    /// While true, Animate does nothing, so movement neither flips the sprite nor sets Run.
    /// </summary>
    private bool snapshotPosePlaying;

    public GameObject PivotSort
    {
        get
        {
            return pivotSort;
        }
    }

    /// <summary>
    /// Start keeps the last JuicerController found among the upgrade objects as the reference point
    /// for the sorting switch in Update.
    /// </summary>
    private void Start()
    {
        if(pivotSort == null)
        {
            pivotSort = gameObject;
        }
        StartCoroutine(ChangeIdleAnim());
        lastPos = transform.position;
        _sprite = GetComponent<SpriteRenderer>();
        _tempSortingLayer = _sprite.sortingLayerID;

        var upgrades = LocalSingletonBehaviour<UpgradesManager>.I.UpgradeObjects;
        foreach (var upgrade in upgrades)
        {
            if (upgrade is JuicerController)
            {
                _juicerTransform = (upgrade as JuicerController).transform;
            }
        }
    }

    private readonly Vector3 leftScale = new Vector3(-1f, 1f, 1f);
    private readonly Vector3 rightScale = new Vector3(1f,1f,1f);
    private Vector3 tempDeltaPos = new Vector3();

    private Transform _juicerTransform;

    private int _tempSortingLayer;

    /// <summary>
    /// These flags record which side of the juicer the agent was last sorted for, so the order
    /// changes once per crossing rather than every frame. Both start false; at exactly equal z on
    /// the first frame both branches run, netting zero with _sortedDown set.
    /// </summary>
    private bool _sortedUP, _sortedDown;

    private SpriteRenderer _sprite;

    private void Update()
    {
        var newPos = new Vector3(agent.transform.position.x,
            Utils.SortSprite(pivotSort.transform.position.z) + zOffset,
            agent.transform.position.z + 90);

        transform.position = newPos;

        if (agent.position.z <= _juicerTransform.position.z && !_sortedUP)
        {
            ChangeSortingOrder(1);
            _sortedUP = true;
            _sortedDown = false;
        }
        if(agent.position.z >= _juicerTransform.position.z && !_sortedDown)
        {
            ChangeSortingOrder(-1);
            _sortedUP = false;
            _sortedDown = true;
        }

        // lastPos holds the previous frame's position, and the step is normalized, so its
        // magnitude is 1 after any move and 0 when standing still; Animate's Run test relies on
        // this.
        Vector3 deltaPos = (newPos - lastPos).normalized;

        Animate(deltaPos);

        lastPos = transform.position;
    }

    private void ChangeSortingOrder(int value)
    {
        _sprite.sortingOrder += value;
    }

    public void Animate(Vector3 dir)
    {
        if (!snapshotPosePlaying)
        {
            // When x is zero, such as moving straight along z or standing still, the sprite keeps
            // its facing.
            if (dir.x != 0)
            {
                transform.localScale = dir.x > 0 ? rightScale : leftScale;
            }

            if (dir.magnitude > 0)
            {
                anim.SetBool("Run", true);
            }
            else
            {
                anim.SetBool("Run", false);
            }

            // Nearly axis-aligned steps snap to a pure axis: a step of (0.95, 0, 0.31) becomes
            // SpeedX 1 and SpeedY 0. The z test then fails because z was already zeroed.
            if (dir.x > 0.9f || dir.x < -0.9f)
            {
                dir.z = 0;
                dir.x = dir.x > 0 ? 1 : -1;
            }

            if (dir.z > 0.9f || dir.z < -0.9f)
            {
                dir.x = 0;
                dir.z = dir.z > 0 ? 1 : -1;
            }
            anim.SetFloat("SpeedX", dir.x);
            anim.SetFloat("SpeedY", dir.z);
        }
    }

    public void PlayAnimateCut()
    {
        anim.SetTrigger("Cut");
    }

    public void PlayAnimateSnapshot()
    {
        anim.SetBool("Run", false);
        snapshotPosePlaying = true;
        transform.localScale = rightScale;
        anim.SetTrigger("Snapshot");
    }

    public void ExitSnapshotAnimate()
    {
        snapshotPosePlaying = false;
        anim.SetTrigger("ExitSnapshot");
    }

    IEnumerator ChangeIdleAnim()
    {
        while (true)
        {
            // Integer Random.Range excludes its upper bound, so RandomIdle is 0, 1 or 2, picked
            // again every two seconds for the object's lifetime.
            anim.SetInteger("RandomIdle", Random.Range(0, 3));
            yield return new WaitForSeconds(2f);
        }
    }
}
