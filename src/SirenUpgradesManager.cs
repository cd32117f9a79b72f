/*
 * Walks the player through upgrades that are new in the current level, one hint at a time, before
 * play starts. DoInit is a coroutine that skips this when the tutorial-turn flag is set or the
 * level is 1, 21 or 41. Otherwise it locks the level loop timer and orders and hides objects
 * through the SetActiveAllObjects notification. For each upgrade key that rose since the previous
 * level it runs HandlerUpgrade, which points the tutorial arrow at the object and waits for the
 * hint panel to close. Afterwards, or when StopSiren cuts it short, everything is unlocked, the
 * tutorial implementation is launched and SirenEnd becomes true.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using RENDATIA.Fns;

public class SirenUpgradesManager : LocalSingletonBehaviour<SirenUpgradesManager>
{
    [SerializeField]
    private StandController breadStand;
    [SerializeField]
    private BarController bar;
    [SerializeField]
    private ClientTable table01;
    [SerializeField]
    private ClientTable table02;
    [SerializeField]
    private ClientTable table03;
    [SerializeField]
    private ClientTable table04;
    [SerializeField]
    private ClientTable table05;
    [SerializeField]
    private FruitbinController fruitbin1;
    [SerializeField]
    private FruitbinController fruitbin2;
    [SerializeField]
    private FruitbinController fruitbin3;
    [SerializeField]
    private StandController saucesStand;
    private List<string> objectsNoSkip = new List<string>() { "Fruitbin1", "Fruitbin2", "Fruitbin3" };

    /// <summary>
    /// DoInit sets this false when it starts, and sets it true on each of its own exit paths;
    /// StopSiren also sets it true. StopSiren reads it, so a second call does nothing.
    /// </summary>
    public bool SirenEnd;

    public IEnumerator DoInit()
    {
        SirenEnd = false;
      
        // With the tutorial-turn state set, the walkthrough is skipped entirely and the tutorial
        // implementation is not launched.
        if (GlobalSingletonBehaviour<UserData>.I.GetTutorialTurnState())
        {
            SirenEnd = true;
            yield break;
        }

        // Levels 1, 21 and 41 skip the upgrade hints and go straight to the tutorial
        // implementation, leaving timer and orders untouched.
        if (LocalSingletonBehaviour<LevelInitManager>.I.CurrentLevel.Number.Equals(1) ||
            LocalSingletonBehaviour<LevelInitManager>.I.CurrentLevel.Number.Equals(21) ||
            LocalSingletonBehaviour<LevelInitManager>.I.CurrentLevel.Number.Equals(41))
        {
            LocalSingletonBehaviour<TutorialManager>.I.LaunchTutorialImplementation();
            SirenEnd = true;
            yield break;
        }

        LocalSingletonBehaviour<TutorialManager>.I.TutorialButton.SetActive(true);

        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", false);

        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = false;
        LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = false;

        Level currentLevel = LocalSingletonBehaviour<LevelInitManager>.I.CurrentLevel;

        Dictionary<string, int> previousUpgrades = new Dictionary<string, int>();

        // Level 1 has no previous level, so its baseline stays empty; level 5, for example,
        // compares against level 4's ObjectsUpgrades.
        if (currentLevel.Number - 1 > 0)
        {
            previousUpgrades = GlobalSingletonBehaviour<LevelsData>.I.GetLevel(currentLevel.Number - 1).ObjectsUpgrades;
        }

        // Levels 21 and 41 get an empty baseline, so every key counts as new; with the early
        // return above, DoInit never reaches this point for those levels.
        switch (currentLevel.Number)
        {
            case 21:
                previousUpgrades = new Dictionary<string, int>();
                break;
            case 41:
                previousUpgrades = new Dictionary<string, int>();
                break;
        }

        foreach (string keyUpgrade in currentLevel.ObjectsUpgrades.Keys)
        {
            // Before each upgrade, waits frame by frame while the level loop is paused, so no hint
            // opens during a pause.
            while (LocalSingletonBehaviour<LevelLoopManager>.I.IsPause)
            {
                yield return null;
            }


            // Levels above 60 show no upgrade hints but still go through the unlock steps below.
            if (currentLevel.Number <= 60)
            {
                // A key in the baseline shows a hint only if its value rose: 2 then 3 passes value
                // 3, while 3 then 3 shows nothing. A key missing from the baseline is always
                // passed to HandlerUpgrade.
                if (previousUpgrades.ContainsKey(keyUpgrade))
                {
                    if (currentLevel.ObjectsUpgrades[keyUpgrade] - previousUpgrades[keyUpgrade] > 0)
                    {
                        // Yielding the nested enumerator makes Unity run HandlerUpgrade to its end
                        // before the loop continues, so hints appear strictly one after another.
                        yield return HandlerUpgrade(keyUpgrade, currentLevel.ObjectsUpgrades[keyUpgrade]);
                    }
                }
                else
                {
                    yield return HandlerUpgrade(keyUpgrade, currentLevel.ObjectsUpgrades[keyUpgrade]);
                }
            }

        }

        // Restores the state locked at the start.
        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = true;
        LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = true;

        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", true);

        LocalSingletonBehaviour<TutorialManager>.I.TutorialButton.SetActive(false);

        LocalSingletonBehaviour<TutorialManager>.I.LaunchTutorialImplementation();

        SirenEnd = true;
    }

    /// <summary>
    /// Linear search returning the first table whose Number equals index, or null when none matches
    /// or the list is empty.
    /// </summary>
    private Table GetTable(int index, List<Table> tables)
    {
        for (int i = 0, cnt = tables.Count; i < cnt; i++)
        {
            if (tables[i].Number.Equals(index))
            {
                return tables[i];
            }
        }

        return null;
    }
    /// <summary>
    /// Shows the hint for one upgraded object. It sets the arrow at the object, opens the hint
    /// panel with localized text placed by the arrow side, waits until the panel closes and clears
    /// the arrow with the parameterless SetArrow. Keys without a case show nothing.
    /// </summary>
    private IEnumerator HandlerUpgrade(string nameObject, int value)
    {
        Debug.Log("new dish");
        switch (nameObject)
        {
            case "Bread1Ingredients":
                // The upgrade value picks which pipe of the bread stand the arrow targets.
                LocalSingletonBehaviour<TutorialManager>.I.SetArrow(breadStand.GetInstance().GetComponent<StandObject>().GetPipe(value).transform.position, SidesTutorialArrow.Bot, 150f);
                LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("game_txt_upgrade_update02"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z + 100f), SidesTutorialArrow.Bot), true, true, 5f);
                yield return  LocalSingletonBehaviour<UIManagerGame>.I.WaitForClosePanelHint();
                LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
                break;

            case "Bar1PlatesNum":
                // BarPlates is indexed from zero while the upgrade value counts from one, so value
                // 3 points at BarPlates[2].
                LocalSingletonBehaviour<TutorialManager>.I.SetArrow(bar.BarPlates[value - 1].gameObject.transform.position, SidesTutorialArrow.Bot, 200f);
                LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("game_txt_upgrade_update01"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z + 100f), SidesTutorialArrow.Bot), true, true, 5f);
                yield return LocalSingletonBehaviour<UIManagerGame>.I.WaitForClosePanelHint();
                LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
                break;

            // The three fruitbin cases share one text, chosen per world by GetFruitbinKey, and
            // place arrow and panel on the top side instead of the bottom.
            case "Fruitbin1":
                LocalSingletonBehaviour<TutorialManager>.I.SetArrow(fruitbin1.gameObject.transform.position, SidesTutorialArrow.Top, 200f);
                LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText(GetFruitbinKey()), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z + 100f), SidesTutorialArrow.Top), true, true, 5f);
                yield return LocalSingletonBehaviour<UIManagerGame>.I.WaitForClosePanelHint();
                LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
                break;

            case "Fruitbin2":
                LocalSingletonBehaviour<TutorialManager>.I.SetArrow(fruitbin2.gameObject.transform.position, SidesTutorialArrow.Top, 200f);
                LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText(GetFruitbinKey()), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z + 100f), SidesTutorialArrow.Top), true, true, 5f);
                yield return LocalSingletonBehaviour<UIManagerGame>.I.WaitForClosePanelHint();
                LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
                break;

            case "Fruitbin3":
                LocalSingletonBehaviour<TutorialManager>.I.SetArrow(fruitbin3.gameObject.transform.position, SidesTutorialArrow.Top, 200f);
                LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText(GetFruitbinKey()), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z + 100f), SidesTutorialArrow.Top), true, true, 5f);
                yield return LocalSingletonBehaviour<UIManagerGame>.I.WaitForClosePanelHint();
                LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
                break;

            case "Sauces1Ingredients":
                // The sauce stand shows a hint only from value 2 upward; value 1 passes with no
                // hint.
                if (value > 1)
                {
                    LocalSingletonBehaviour<TutorialManager>.I.SetArrow(saucesStand.GetInstance().GetComponent<StandObject>().GetPipe(value).transform.position, SidesTutorialArrow.Bot, 200f);
                    LocalSingletonBehaviour<UIManagerGame>.I.ShowPanelHint(LocalizationManager.Instance.GetText("game_txt_upgrade_update04"), true, null, null, null, LocalSingletonBehaviour<TutorialManager>.I.GetPositionPanelHint(new Vector3(0, 0, LocalSingletonBehaviour<UIManagerGame>.I.GetSizePanelHint().z + 100f), SidesTutorialArrow.Bot), true, true, 5f);
                    yield return LocalSingletonBehaviour<UIManagerGame>.I.WaitForClosePanelHint();
                    LocalSingletonBehaviour<TutorialManager>.I.SetArrow();
                }
                break;
        }

        // Adds one more frame of waiting after any case, including keys with no hint.
        yield return null;
    }

    /// <summary>
    /// World numbers 1 to 3 choose the world's own text; any other value falls back to the
    /// world-one key.
    /// </summary>
    private string GetFruitbinKey()
    {
        switch (GlobalSingletonBehaviour<TransitionManager>.I.GetCurrentSceneWorld())
        {
            case 1:
                return "game_txt_upgrade_update05_w01";
            case 2:
                return "game_txt_upgrade_update05_w02";
            case 3:
                return "game_txt_upgrade_update05_w03";
            default:
                return "game_txt_upgrade_update05_w01";
        }
    }


    private void Update()
    {
        // GetKeyDown is true only in the frame the key goes down, so one press of Z calls
        // StopSiren once.
        if (Input.GetKeyDown(KeyCode.Z))
        {
            StopSiren();
        }
    }

    /// <summary>
    /// Ends the walkthrough early. It returns at once if it already finished; otherwise it stops
    /// every coroutine started on this behaviour, then closes the hint panel and clears the arrow.
    /// </summary>
    public void StopSiren()
    {
        if (SirenEnd)
        {
            return;
        }

        StopAllCoroutines();

        // The close call and arrow reset run only when the panel is not already closing.
        if (!LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.IsClosing("PanelHint"))
        {
            LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(null, null, "PanelHint", false, true );
            LocalSingletonBehaviour<TutorialManager>.I.SetArrow();

        }

        // Ends as the normal end of DoInit does: unlocks, launches the tutorial and sets SirenEnd.
        LocalSingletonBehaviour<LevelLoopManager>.I.TimerIsUnlock = true;
        LocalSingletonBehaviour<LevelLoopManager>.I.OrderIsOpen = true;

        NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveAllObjects", true);

        LocalSingletonBehaviour<TutorialManager>.I.TutorialButton.SetActive(false);
        LocalSingletonBehaviour<TutorialManager>.I.LaunchTutorialImplementation();
        SirenEnd = true;
    }
}
