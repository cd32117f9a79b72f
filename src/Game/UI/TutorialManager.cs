using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial arrow, the button that skips the upgrade hints, and the scene's tutorials by level.
/// </summary>
public class TutorialManager : LocalSingletonBehaviour<TutorialManager>
{
    [SerializeField]
    private GameObject arrow;
    [SerializeField]
    private GameObject tutorialButton;
    // Parallel lists: tutorials[i] plays on level tutorialLevels[i].
    [SerializeField]
    private List<TutorialImplementation> tutorials;
    [SerializeField]
    private List<int> tutorialLevels;

    public GameObject TutorialButton
    {
        get { return tutorialButton; }
    }

    /// <summary>
    /// In a game scene the upgrade hints launch the tutorial; the shop has none, so it launches here,
    /// unless the player turned the tutorials off.
    /// </summary>
    private void Start()
    {
        if (LocalSingletonBehaviour<LevelInitManager>.I == null && !GlobalSingletonBehaviour<UserData>.I.GetTutorialTurnState())
        {
            LaunchTutorialImplementation();
        }
    }

    public void SetArrow()
    {
        arrow.SetActive(false);
    }

    public void SetArrow(GameObject target, SidesTutorialArrow side, float offset)
    {
        if (target == null)
        {
            SetArrow();
            return;
        }
        SetArrow(target.transform.position, side, offset);
    }

    public void SetArrow(Vector3 point, SidesTutorialArrow side, float offset)
    {
        arrow.transform.position = point + Direction(side) * offset;
        arrow.SetActive(true);
    }

    /// <summary>
    /// The hint goes beyond the arrow on the same side: offset.z for Top and Bot, offset.x for Left
    /// and Right.
    /// </summary>
    public Vector3 GetPositionPanelHint(Vector3 offset, SidesTutorialArrow side)
    {
        Vector3 direction = Direction(side);
        return arrow.transform.position + new Vector3(direction.x * offset.x, 0f, direction.z * offset.z);
    }

    public void LaunchTutorialImplementation()
    {
        int level = LocalSingletonBehaviour<LevelInitManager>.I != null
            ? LocalSingletonBehaviour<LevelInitManager>.I.CurrentLevel.Number
            : GlobalSingletonBehaviour<TransitionManager>.I.TargetLevel;
        int index = tutorialLevels.IndexOf(level);
        if (index >= 0)
        {
            // Tutorials wait inactive in the scene until their level launches them.
            tutorials[index].gameObject.SetActive(true);
            tutorials[index].Launch();
        }
    }

    private static Vector3 Direction(SidesTutorialArrow side)
    {
        switch (side)
        {
            case SidesTutorialArrow.Top:
                return Vector3.forward;
            case SidesTutorialArrow.Bot:
                return Vector3.back;
            case SidesTutorialArrow.Left:
                return Vector3.left;
            case SidesTutorialArrow.Right:
                return Vector3.right;
            default:
                return Vector3.zero;
        }
    }
}
