using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A client's mood, 0 to 9, shown above the seat.
/// </summary>
public class MoodMeter : MonoBehaviour
{
    [SerializeField]
    private Text moodText;

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    public void UpdateVisuals(int mood)
    {
        moodText.text = mood.ToString();
    }
}
