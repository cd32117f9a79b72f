using System;
using Cyvatix.Core;
using Cyvatix.Audio;
using UnityEngine;
using UnityEngine.UI;
using RENDATIA;

public class GuideWindow : MonoBehaviour
{

    [SerializeField] private Text _headereader;
    [SerializeField] private Text _clientCount;
    [SerializeField] private Text _moneyGoal;
    [SerializeField] private Text _moneyExpert;
    [SerializeField] private Text _bonusTasks;
    [SerializeField] private Text _newObjects;
    [SerializeField] private Text _hintUpgrade;
    [SerializeField] private Image _image;
    [SerializeField] private Text _tips;

    /// <summary>
    /// Fills one guide page. Upgrades, bonus tasks, new items and the picture are hidden when
    /// empty, so no bare heading shows. Tips always show, and with no tips only their heading
    /// appears.
    /// </summary>
    public void OpenGuideWindow(Level currentlevel, GuideLevelData _guidelevelData)
    {
        _headereader.text = String.Format(LocalizationManager.Instance.GetText("gui_txt7"), currentlevel.Number);
        _clientCount.text = GetClientCount(currentlevel).ToString();
        _moneyGoal.text = currentlevel.Goal.ToString();
        _moneyExpert.text = currentlevel.Expert.ToString();
        _tips.text = GetTipsString(_guidelevelData);

        if (_guidelevelData.UpgradeObjects.Count.Equals(0))
            _hintUpgrade.gameObject.SetActive(false);
        else
        {
            _hintUpgrade.gameObject.SetActive(true);
            _hintUpgrade.text = GetHintString(_guidelevelData);
        }

        if (currentlevel.BonusTasks.Count.Equals(0))
            _bonusTasks.gameObject.SetActive(false);
        else
        {
            _bonusTasks.text = GetBonusTasksString(currentlevel);
            _bonusTasks.gameObject.SetActive(true);
        }

        if (_guidelevelData.NewObjects.Count.Equals(0))
            _newObjects.gameObject.SetActive(false);
        else
        {
            _newObjects.text = GetNewObjectsString(_guidelevelData);
            _newObjects.gameObject.SetActive(true);
        }

        if (_guidelevelData.Sprite == null)
            _image.gameObject.SetActive(false);
        else
        {
            _image.sprite = _guidelevelData.Sprite;
            _image.gameObject.SetActive(true);
        }
    }

    public void CloseGuide()
    {
        // The click sound plays before the window closes. The window is found by the name
        // "PanelGuide".
        SingletonGlobal<AudioManager>.Instance.PlaySound(ResourcesManager.I.GetSfx("buttonclick"), AudioManager.TypesAudioSource.Sfx, false);
        RENDATIA_WindowManager.I.CloseWindow(null, null, "PanelGuide", false, false);
    }


    /// <summary>
    /// Total customers across all tables: tables holding 3 and 2 clients give 5.
    /// </summary>
    private int GetClientCount(Level currentLevel)
    {
        int count = 0;
        foreach (var item in currentLevel.Tables)
        {
            count += item.Clients.Count;
        }

        return count;
    }

    /// <summary>
    /// The first name follows the heading directly, later ones after ", ". With [walls, floor] the
    /// result is heading + walls text + ", " + floor text.
    /// </summary>
    private string GetHintString(GuideLevelData guideLevelData)
    {
        string result = LocalizationManager.Instance.GetText("guide_txt_upgrade");
        int temp = 0;

        foreach (var item in guideLevelData.UpgradeObjects)
        {
            // temp only marks the first item, so no separator comes before it.
            result = temp == 0 ? result + LocalizationManager.Instance.GetText($"guide_txt_upgrade_{item}") : result + ", " + LocalizationManager.Instance.GetText($"guide_txt_upgrade_{item}");
            temp++;
        }

        return result;
    }

    /// <summary>
    /// Each task's title is a format string, and item.Value fills its {0}. Tasks are split by line
    /// breaks, with the first placed right after the heading.
    /// </summary>
    private string GetBonusTasksString(Level currentLevel)
    {
        string result = LocalizationManager.Instance.GetText("guide_txt_bonusTasks");
        int temp = 0;

        foreach (var item in currentLevel.BonusTasks)
        {
            result = temp == 0 ?
                result + String.Format(LocalizationManager.Instance.GetText(GetBonusTask(item.Key)), item.Value) :
                result + "\n" + String.Format(LocalizationManager.Instance.GetText(GetBonusTask(item.Key)), item.Value);

            temp++;
        }

        return result;
    }

    private string GetNewObjectsString(GuideLevelData guideLevelData)
    {
        string result = LocalizationManager.Instance.GetText("guide_txt_new");
        int temp = 0;

        foreach (var item in guideLevelData.NewObjects)
        {
            result = temp == 0 ? result + LocalizationManager.Instance.GetText($"guide_txt_{item}") : result + ", " + LocalizationManager.Instance.GetText($"guide_txt_{item}");
            temp++;
        }

        return result;
    }

    /// <summary>
    /// Unlike the other lists, every tip, including the first, starts on a new line below the
    /// heading.
    /// </summary>
    private string GetTipsString(GuideLevelData guideLevelData)
    {
        string result = LocalizationManager.Instance.GetText("guide_txt_tips");

        foreach (var item in guideLevelData.Tips)
        {
            result += "\n" + LocalizationManager.Instance.GetText(item.ToString());
        }

        return result;
    }

    /// <summary>
    /// Maps a bonus task's name to its title key. An unrecognised name gives null.
    /// </summary>
    string GetBonusTask(string task)
    {
        var result = string.Empty;

        switch (task)
        {
            case "FireworkTask":
                result = "game_txt_task01_title";
                break;
            case "SnapshotTask":
                result = "game_txt_task02_title";
                break;
            case "NotToMissTask":
                result = "game_txt_task03_title";
                break;
            case "TakeMoneyTask":
                result = "game_txt_task04_title";
                break;
            case "GiveOrderTask":
                result = "game_txt_task05_title";
                break;
            case "GiveMenuTask":
                result = "game_txt_task06_title";
                break;
            case "ServeCustomersTask":
                result = "game_txt_task07_title";
                break;
            case "EarnTask":
                result = "game_txt_task08_title";
                break;
            case "GiveMainMenuTask":
                result = "game_txt_task09_title";
                break;
            case "GiveAdditionalMenuTask":
                result = "game_txt_task10_title";
                break;
            default:
                result = null;
                break;
        }

        return result;
    }
}
