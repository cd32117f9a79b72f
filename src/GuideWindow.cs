/*
 * Fills the guide page for one level from its Level definition and GuideLevelData asset.
 * OpenGuideWindow writes the header, client count, money goal, expert target and tips. The
 * upgrades, bonus tasks, new objects and image are each either filled and shown or hidden when
 * their source is empty. Each helper builds its text by appending localized strings to a localized
 * heading. CloseGuide plays a click sound and closes the panel through the window manager.
 */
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

    public void OpenGuideWindow(Level currentLevel, GuideLevelData guideLevelData)
    {
        _headereader.text = String.Format(LocalizationManager.Instance.GetText("gui_txt7"), currentLevel.Number);
        _clientCount.text = GetClientCount(currentLevel).ToString();
        _moneyGoal.text = currentLevel.Goal.ToString();
        _moneyExpert.text = currentLevel.Expert.ToString();
        _tips.text = GetTipsString(guideLevelData);

        // Upgrade, bonus-task and new-object texts are rebuilt only when their list is non-empty;
        // otherwise the element is hidden.
        if (guideLevelData.UpgradeObjects.Count.Equals(0))
            _hintUpgrade.gameObject.SetActive(false);
        else
        {
            _hintUpgrade.gameObject.SetActive(true);
            _hintUpgrade.text = GetHintString(guideLevelData);
        }

        if (currentLevel.BonusTasks.Count.Equals(0))
            _bonusTasks.gameObject.SetActive(false);
        else
        {
            _bonusTasks.text = GetBonusTasksString(currentLevel);
            _bonusTasks.gameObject.SetActive(true);
        }

        if (guideLevelData.NewObjects.Count.Equals(0))
            _newObjects.gameObject.SetActive(false);
        else
        {
            _newObjects.text = GetNewObjectsString(guideLevelData);
            _newObjects.gameObject.SetActive(true);
        }

        if (guideLevelData.Sprite == null)
            _image.gameObject.SetActive(false);
        else
        {
            _image.sprite = guideLevelData.Sprite;
            _image.gameObject.SetActive(true);
        }
    }

    public void CloseGuide()
    {
        // Plays the button click sound before closing the PanelGuide window.
        SingletonGlobal<AudioManager>.Instance.PlaySound(ResourcesManager.I.GetSfx("buttonclick"), AudioManager.TypesAudioSource.Sfx, false);
        RENDATIA_WindowManager.I.CloseWindow(null, null, "PanelGuide", false, false);
    }


    private int GetClientCount(Level currentLevel)
    {
        int count = 0;
        // Sums clients over all tables, e.g. tables with 3 and 2 clients give 5.
        foreach (var item in currentLevel.Tables)
        {
            count += item.Clients.Count;
        }

        return count;
    }

    private string GetHintString(GuideLevelData guideLevelData)
    {
        // Appends each item's guide_txt_upgrade_{name} text to the heading, with a comma and space
        // between items; for walls and floor that is heading, walls text, comma, floor text.
        string result = LocalizationManager.Instance.GetText("guide_txt_upgrade");
        int index = 0;

        foreach (var item in guideLevelData.UpgradeObjects)
        {
            // index only marks the first item, so no separator comes before it.
            result = index == 0 ? result + LocalizationManager.Instance.GetText($"guide_txt_upgrade_{item}") : result + ", " + LocalizationManager.Instance.GetText($"guide_txt_upgrade_{item}");
            index++;
        }

        return result;
    }

    private string GetBonusTasksString(Level currentLevel)
    {
        // Each bonus task gets its own line after the heading. Its localized title is a format
        // string with the task's value as {0}.
        string result = LocalizationManager.Instance.GetText("guide_txt_bonusTasks");
        int index = 0;

        foreach (var item in currentLevel.BonusTasks)
        {
            result = index == 0 ?
                result + String.Format(LocalizationManager.Instance.GetText(GetBonusTask(item.Key)), item.Value) :
                result + "\n" + String.Format(LocalizationManager.Instance.GetText(GetBonusTask(item.Key)), item.Value);

            index++;
        }

        return result;
    }

    private string GetNewObjectsString(GuideLevelData guideLevelData)
    {
        // Same joining as GetHintString, but with guide_txt_{name} keys for new objects.
        string result = LocalizationManager.Instance.GetText("guide_txt_new");
        int index = 0;

        foreach (var item in guideLevelData.NewObjects)
        {
            result = index == 0 ? result + LocalizationManager.Instance.GetText($"guide_txt_{item}") : result + ", " + LocalizationManager.Instance.GetText($"guide_txt_{item}");
            index++;
        }

        return result;
    }

    private string GetTipsString(GuideLevelData guideLevelData)
    {
        // Unlike the other lists, every tip, the first included, starts on a new line after the
        // heading.
        string result = LocalizationManager.Instance.GetText("guide_txt_tips");

        foreach (var item in guideLevelData.Tips)
        {
            result += "\n" + LocalizationManager.Instance.GetText(item.ToString());
        }

        return result;
    }

    string GetBonusTask(string task)
    {
        // Maps a bonus task's type name to its title localization key; an unrecognized name gives
        // null.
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
