using UnityEngine;

/// <summary>
/// The map's flag on the selected level; Play starts TargetLevel.
/// </summary>
public class UILevelSelection : MonoBehaviour
{
    public int TargetLevel { get; private set; }

    public void SetSelection(UILevelButton button)
    {
        transform.SetParent(button.transform, false);
        TargetLevel = button.NumberLevel;
    }
}
