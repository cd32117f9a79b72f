using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level's button on the map: locked or open, and a click puts the map's flag on it.
/// </summary>
public class UILevelButton : MonoBehaviour
{
    [SerializeField]
    private int numberLevel;
    [SerializeField]
    private Button button;
    [SerializeField]
    private Text label;
    [SerializeField]
    private GameObject lockObject;

    public int NumberLevel
    {
        get { return numberLevel; }
    }

    /// <summary>
    /// Null when the level has never been played.
    /// </summary>
    public LevelInfo LevelInfo { get; private set; }

    private void Awake()
    {
        button.onClick.AddListener(SendSetSelection);
    }

    public bool LevelExist()
    {
        return GlobalSingletonBehaviour<LevelsData>.I.GetLevel(numberLevel) != null;
    }

    public void Init(int index, bool unlocked, DumpLevel dump, Worlds world)
    {
        label.text = numberLevel.ToString();
        button.interactable = unlocked;
        lockObject.SetActive(!unlocked);
        LevelInfo = dump == null ? null : new LevelInfo(dump, GlobalSingletonBehaviour<LevelsData>.I.GetLevel(numberLevel));
    }

    public void SendSetSelection()
    {
        LocalSingletonBehaviour<MetaMapManager>.I.UILevelFlag.SetSelection(this);
    }
}

/// <summary>
/// A played level's saved result against its goal.
/// </summary>
public class LevelInfo
{
    private readonly DumpLevel dump;
    private readonly Level level;

    public LevelInfo(DumpLevel dump, Level level)
    {
        this.dump = dump;
        this.level = level;
    }

    public bool IsPassed()
    {
        return dump.Scores >= level.Goal;
    }
}
