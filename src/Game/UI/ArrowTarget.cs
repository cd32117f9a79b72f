using UnityEngine;

/// <summary>
/// An object that is not a station but that the tutorials' arrow points at by its name (the
/// helper, "Dog1"): the arrow is put beside it.
/// </summary>
public class ArrowTarget : MonoBehaviour
{
    private void Awake()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "OnRotateArrow");
    }

    private void OnRotateArrow(Notification notification)
    {
        DataTutorialArrow data = (DataTutorialArrow)notification.data;
        if (data.NameObject == name)
        {
            LocalSingletonBehaviour<TutorialManager>.I.SetArrow(gameObject, data.SideArrow, data.OffsetArrow);
        }
    }
}
