/*
 * Drives the guide screen. Start loads level definitions and saved dumps, works out the highest
 * level the player may view, and creates one button per level, enabled only up to that level.
 * OpenGuide hides the level list, fills GuideWindow from the Level and its GuideLevelData asset,
 * and remembers the open level. The next and previous buttons step from that level, and
 * CheckGuideButtons disables them at the ends.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GuideManager : LocalSingletonBehaviour<GuideManager>
{

    [SerializeField] private GameObject _buttonPrefab;
    [SerializeField] private Transform _content;
    [SerializeField] private GuideWindow _guideWindow;
    [SerializeField] private GameObject _levelsWindow;

    [SerializeField] private List<GuideLevelData> _guideLevelsData;

    [SerializeField] private Text _header;
    [SerializeField] private Button _nextGuideButton;
    [SerializeField] private Button _prevGuideButton;
    [SerializeField] private GameObject _backButton;

    int _openedLevel;
    private int _lastLevel;
    
    private Dictionary<int, Level> _levelsData;

    private void Start()
    {
        if (!GlobalSingletonBehaviour<LevelsData>.I.IsLoaded)
            GlobalSingletonBehaviour<LevelsData>.I.LoadLevels();
        GlobalSingletonBehaviour<UserData>.I.LoadDumps();

        _levelsData = GlobalSingletonBehaviour<LevelsData>.I.GetLevels();

        // GetLastLevel returns the index of the first unpassed dump. With dumps [passed, passed,
        // not passed] it returns 2, so levels up to 3 open; with no dumps only level 1 opens.
        _lastLevel = GetLastLevel() + 1;

        bool isOpen = false;

        foreach (var level in _levelsData.Keys)
        {
            if (level <= _lastLevel)
                isOpen = true;
            else
                isOpen = false;

            var button = Instantiate(_buttonPrefab, _content);
            button.GetComponent<GuideUIButton>().Init(level, isOpen);
        }

        _header.text = LocalizationManager.Instance.GetText("guide_txt_header");
    }

    public void ChangeScene()
    {
        GlobalSingletonBehaviour<TransitionManager>.I.LoadMainMenu(true);
    }


    public void OpenNextGuide()
    {
        OpenGuide(_openedLevel + 1);
    }

    public void OpenPreviousGuide()
    {
        OpenGuide(_openedLevel - 1);
    }

    public void OpenGuide(int level)
    {
        _levelsWindow.SetActive(false);
        _guideWindow.gameObject.SetActive(true);
        // Guide assets start with level 1 at position 0, so their order must follow level numbers;
        // a level missing from either source throws.
        _guideWindow.OpenGuideWindow(_levelsData[level], _guideLevelsData[level - 1]);

        _openedLevel = level;
        CheckGuideButtons();


        _backButton.SetActive(false);
    }



    /// <summary>
    /// With only level 1 open, both arrows are disabled. Otherwise both are enabled, then previous
    /// is disabled on level 1 and next on the last open level.
    /// </summary>
    void CheckGuideButtons()
    {
        if (_lastLevel == 1)
        {
            _prevGuideButton.interactable = false;
            _nextGuideButton.interactable = false;
        }
        else
        {
            _nextGuideButton.interactable = true;
            _prevGuideButton.interactable = true;

            if (_openedLevel == 1)
            {
                _prevGuideButton.interactable = false;
                return;
            }

            if (_openedLevel == _guideLevelsData.Count + 1 || _openedLevel == _lastLevel)
            {
                _nextGuideButton.interactable = false;
                return;
            }
        }

    }

    /// <summary>
    /// Walks dumps in order and stops at the first one not passed; if all pass, the last index is
    /// returned.
    /// </summary>
    private int GetLastLevel()
    {
        var dumps = GlobalSingletonBehaviour<UserData>.I.LoadedDumps;

        int i = 0;

        for (int index = 0; index < dumps.Length; index++)
        {
            i = index;

            if (!CheckLevelPassed(dumps[index]))
                break;
        }

        return i;
    }

    /// <summary>
    /// A level counts as passed when its saved score reaches the level's Goal; a null dump does
    /// not.
    /// </summary>
    private bool CheckLevelPassed(DumpLevel dump)
    {
        if (dump == null)
            return false;

        if (dump != null && dump.Scores >= GlobalSingletonBehaviour<LevelsData>.I.GetLevel(dump.Number).Goal)
            return true;

        return false;
    }
}
