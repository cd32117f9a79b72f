/*
 * Level button in the guide list: Init stores the level, shows it through a localized format and
 * sets whether it is clickable, and a click opens that level's guide.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideUIButton : MonoBehaviour
{

    int _level;

    public void Init(int level, bool opened)
    {
        _level = level;
        GetComponentInChildren<Text>().text = string.Format(LocalizationManager.Instance.GetText("gui_txt7"), _level);
        GetComponent<Button>().interactable = opened;
    }

    void Awake()
    {
        // Added here and removed in OnDestroy.
        GetComponent<Button>().onClick.AddListener(OpenGuideWindow);
    }

    private void OnDestroy()
    {
        GetComponent<Button>().onClick.RemoveListener(OpenGuideWindow);
    }

    void OpenGuideWindow()
    {
        GuideManager.Instance.OpenGuide(_level);
    }
}
