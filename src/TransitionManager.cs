/*
 * Moves the game between scenes. Scene constants are build indices, except the collector worlds,
 * which are loaded by name. Level numbers map to worlds in fixed bands: 1–20, 21–40 and 41–60 are
 * worlds one to three, and 61–63, 64–66 and 67–70 are the three collector worlds. Starting a level
 * goes through LoadShop, which may show a comic first, then GoShop and LoadLevel. Each LoadScene
 * call goes through the loader scene by default, storing the target in TargetSceneId or
 * TargetSceneName.
 */
using RENDATIA.Fns;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class TransitionManager : GlobalSingletonBehaviour<TransitionManager>
{
    #region Const

    /// <summary>
    /// These are SceneManager build indices, so they must match the scene order in the build
    /// settings.
    /// </summary>
    public const int idSceneSplash = 0;
    public const int idSceneMainMenu = 1;
    public const int idSceneMetaMap = 2;
    public const int idSceneMetaMapCollector = 24;
    

    public const int idSceneShopWorld01 = 3;
    public const int idSceneGameWorld01 = 4;
    

    public const int idSceneShopWorld02 = 5;
    public const int idSceneGameWorld02 = 6;
    
    
    public const int idSceneShopWorld03 = 7;
    public const int idSceneGameWorld03 = 8;

    // For Collector Mode
    public const string idSceneGameCollectorWorld01 = "CollectorWorld01";
    public const string idSceneGameCollectorWorld02 = "CollectorWorld02";
    public const string idSceneGameCollectorWorld03 = "CollectorWorld03";

    public const int idSceneBasketball = 9;

    public const int idSceneTrophyScreen = 10;

    public const int idSceneLoader = 11;

    public const int idSceneComics1 = 12;
    public const int idSceneComics2 = 13;
    public const int idSceneComics3 = 14;
    public const int idSceneComics4 = 15;
    public const int idSceneComics5 = 16;
    public const int idSceneComics6 = 17;
    /// <summary>
    /// Comic constants are not in numeric order: idSceneComics7 is 22 while idSceneComics8 is 21.
    /// </summary>
    public const int idSceneComics7 = 22;
    public const int idSceneComics8 = 21;
    public const int idSceneComics10 = 28;
    public const int idSceneComics11 = 29;

    public const int idSceneConcepts = 18;

    public const int idSceneSoundtrack = 19;

    public const int idSceneGuides = 23;

    
    #endregion

    #region Fields

    private int _targetSceneID;


    #endregion

    #region Props

    public int TargetLevel
    {
        get;
        set;
    }

    public float TargetTimeMinigame
    {
        get;
        set;
    }

    public int TargetSceneId
    {
        get { return _targetSceneID; }
        // Every new target scene id is logged.
        set { Debug.Log(value); _targetSceneID = value; }
    }

    public string TargetSceneName
    {
        get;
        set;
    }

    public bool MustOpenDemoWindow
    {
        get;
        set;
    }

    #endregion


    #region Methods

    public int GetIDCurrentScene()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }

    public bool IsCollectorWorld()
    {
        switch (SceneManager.GetActiveScene().name)
        {
            case idSceneGameCollectorWorld01:
            case idSceneGameCollectorWorld02:
            case idSceneGameCollectorWorld03:
                return true;
        }
        return false;
    }

    public string GetCurrentSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// With showComics set, levels 1, 7, 9, 21, 41 and 61 store TargetLevel and play a comic
    /// instead of the shop; for example, level 61 asks for comic 9, which LoadComics maps to
    /// idSceneComics10. Other levels, or showComics false, go to GoShop.
    /// </summary>
    public void LoadShop(int numberLevel, bool showComics = true, int previously = 0)
    {
        if (showComics)
        {
            TargetLevel = numberLevel;

            switch (numberLevel)
            {
                case 1:
                    LoadComics(1);
                    return;
                case 7:
                    LoadComics(2);
                    return;
                case 9:
                    LoadComics(3);
                    return;
                case 21:
                    LoadComics(5);
                    return;
                case 41:
                    LoadComics(7);
                    return;
                case 61:
                    LoadComics(9);
                    return;
            }
        }
        GoShop(numberLevel);
    }

    private void GoMinigame()
    {
        LoadScene(idSceneBasketball);
    }

    /// <summary>
    /// Levels below 2, 21, 41 and above 60 skip the shop and load the game scene; other levels up
    /// to 60 open their world's shop. Example: level 25 opens idSceneShopWorld02, level 21 loads
    /// idSceneGameWorld02.
    /// </summary>
    public void GoShop(int numberLevel)
    {
        Level level = GlobalSingletonBehaviour<LevelsData>.I.GetLevel(numberLevel);

        TargetLevel = numberLevel;

        if (numberLevel < 2 || numberLevel.Equals(21) || numberLevel.Equals(41) || numberLevel > 60)
        {
            LoadLevel(numberLevel);
            return;
        }
        else if (numberLevel >= 1 && numberLevel <= 20)
        {
            LoadScene(idSceneShopWorld01);
        }
        else if (numberLevel >= 21 && numberLevel <= 40)
        {
            LoadScene(idSceneShopWorld02);
        }
        else if (numberLevel >= 41 && numberLevel <= 60)
        {
            LoadScene(idSceneShopWorld03);
        }
    }

    /// <summary>
    /// Picks the game scene by level band, with collector bands using the name-based LoadScene. A
    /// level outside 1–70 loads nothing, though TargetLevel is still set.
    /// </summary>
    public void LoadLevel(int numberLevel)
    {
        TargetLevel = numberLevel;

        if (numberLevel >= 1 && numberLevel <= 20)
        {
            LoadScene(idSceneGameWorld01);
        }
        else if (numberLevel >= 21 && numberLevel <= 40)
        {
            LoadScene(idSceneGameWorld02);
        }
        else if (numberLevel >= 41 && numberLevel <= 60)
        {
            LoadScene(idSceneGameWorld03);
        }
        else if (numberLevel >= 61 && numberLevel <= 63)
        {
            LoadScene(idSceneGameCollectorWorld01);
        }
        else if (numberLevel >= 64 && numberLevel <= 66)
        {
            LoadScene(idSceneGameCollectorWorld02);
        }
        else if (numberLevel >= 67 && numberLevel <= 70)
        {
            LoadScene(idSceneGameCollectorWorld03);
        }

    }

    public void LoadMetaMap(bool loaderEnabled = true)
    {
        // The active scene is read at call time, so a collector world leads to the collector map.
        if (IsCollectorWorld())
        {
            LoadScene(idSceneMetaMapCollector, loaderEnabled);
            Debug.Log("Load Collector Map");
        }
        else
        {
            LoadScene(idSceneMetaMap, loaderEnabled);
        }
        
    }

    public void LoadMainMenu(bool loaderEnabled = true)
    {
        LoadScene(idSceneMainMenu, loaderEnabled);
    }

    public void LoadTrophyScreen()
    {
        // Loads directly, without the loader scene.
        LoadScene(idSceneTrophyScreen, false);
    }

    public void LoadConceptsScreen(bool loaderEnabled = true)
    {
        LoadScene(idSceneConcepts, loaderEnabled);
    }

    public void LoadSoundtrackScreen(bool loaderEnabled = true)
    {
        LoadScene(idSceneSoundtrack, loaderEnabled);
    }
    public void LoadGuidesScreen(bool loaderEnabled = true)
    {
        LoadScene(idSceneGuides, loaderEnabled);
    }

    /// <summary>
    /// Clears TargetSceneName so only TargetSceneId describes the pending target. With the loader,
    /// the id is stored and the loader scene opens; without it the scene loads directly.
    /// </summary>
    public void LoadScene(int idScene, bool loaderEnabled = true)
    {
        TargetSceneName = string.Empty;

        if (loaderEnabled)
        {
            TargetSceneId = idScene;
            SceneManager.LoadScene(idSceneLoader);
        }
        else
        {
            SceneManager.LoadScene(idScene);
        }
    }

    /// <summary>
    /// Name-based form; it sets TargetSceneName but leaves TargetSceneId as it was.
    /// </summary>
    public void LoadScene(string sceneName, bool loaderEnabled = true)
    {
        if (loaderEnabled)
        {

            TargetSceneName = sceneName;
            SceneManager.LoadScene(idSceneLoader);
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    /// <summary>
    /// Numbers 1 to 8 load the comic constant of the same number, 9 and 10 load idSceneComics10 and
    /// idSceneComics11, and any other value, including the default -1, does nothing.
    /// </summary>
    public void LoadComics(int numberComics = -1)
    {
        switch (numberComics)
        {
            case 1:
                LoadScene(idSceneComics1);
                break;
            case 2:
                LoadScene(idSceneComics2);
                break;
            case 3:
                LoadScene(idSceneComics3);
                break;
            case 4:
                LoadScene(idSceneComics4);
                break;
            case 5:
                LoadScene(idSceneComics5);
                break;
            case 6:
                LoadScene(idSceneComics6);
                break;
            case 7:
                LoadScene(idSceneComics7);
                break;
            case 8:
                LoadScene(idSceneComics8);
                break;
            case 9:
                LoadScene(idSceneComics10);
                break;
            case 10:
                LoadScene(idSceneComics11);
                break;
        }
    }

    /// <summary>
    /// True in the three regular game worlds, matched by build index, and in the collector worlds,
    /// matched by name; shops and menus give false.
    /// </summary>
    public bool CurrentSceneIsGame()
    {
        if (GetIDCurrentScene().Equals(idSceneGameWorld01))
        {
            return true;
        }

        if (GetIDCurrentScene().Equals(idSceneGameWorld02))
        {
            return true;
        }

        if (GetIDCurrentScene().Equals(idSceneGameWorld03))
        {
            return true;
        }

        if (SceneManager.GetActiveScene().name == idSceneGameCollectorWorld01)
        {
            return true;
        }

        if (SceneManager.GetActiveScene().name == idSceneGameCollectorWorld02)
        {
            return true;
        }

        if (SceneManager.GetActiveScene().name == idSceneGameCollectorWorld03)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the same bands as LoadLevel and returns 1 to 6; levels outside 1–70 give 0.
    /// </summary>
    public int GetWorldNum(int numberLevel)
    {
        if (numberLevel >= 1 && numberLevel <= 20)
        {
            return 1;
        }
        else if (numberLevel >= 21 && numberLevel <= 40)
        {
            return 2;
        }
        else if (numberLevel >= 41 && numberLevel <= 60)
        {
            return 3;
        }
        else if (numberLevel >= 61 && numberLevel <= 63)
        {

            return 4;
        }
        else if (numberLevel >= 64 && numberLevel <= 66)
        {

            return 5;
        }
        else if (numberLevel >= 67 && numberLevel <= 70)
        {

            return 6;
        }
        return 0;
    }


    /// <summary>
    /// Returns true as soon as one non-zero upgrade has CanUpgradeNext set in ConfigsData, looked
    /// up as key and level joined by an underscore, e.g. Bar1PlatesNum at 2 gives Bar1PlatesNum_2.
    /// Zero entries are skipped, and an empty dictionary gives false.
    /// </summary>
    private bool CanUpgrade(Dictionary<string, int> dumpUpgrades)
    {
        bool result = false;

        foreach (string key in dumpUpgrades.Keys)
        {
            if (dumpUpgrades[key].Equals(0))
            {
                continue;
            }

            result = System.Convert.ToBoolean(GlobalSingletonBehaviour<ConfigsData>.I.GetObjectPropertieValue($"{key}_{dumpUpgrades[key]}", "CanUpgradeNext"));

            if (result)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Merges both maps, keeping the higher value per key and keys found in only one map as they
    /// are. Example: dump {A:2,B:1} with level {A:1,C:3} gives {A:2,C:3,B:1}. A null dump returns
    /// the levelUpgrades object itself.
    /// </summary>
    public Dictionary<string, int> GetFinalUpgrades(Dictionary<string, int> dumpUpgrades, Dictionary<string, int> levelUpgrades)
    {
        if (dumpUpgrades == null)
        {
            return levelUpgrades;
        }

        Dictionary<string, int> result = new Dictionary<string, int>();

        foreach (string key in levelUpgrades.Keys)
        {
            if (dumpUpgrades.ContainsKey(key))
            {
                if (levelUpgrades[key] > dumpUpgrades[key])
                {
                    result.Add(key, levelUpgrades[key]);
                }
                else
                {
                    result.Add(key, dumpUpgrades[key]);
                }
            }
            else
            {
                result.Add(key, levelUpgrades[key]);
            }
        }

        foreach (string key in dumpUpgrades.Keys)
        {

            // Keys already in result came from levelUpgrades, so levelUpgrades[key] exists here.
            if (result.ContainsKey(key))
            {
                if (dumpUpgrades[key] > levelUpgrades[key])
                {
                    result[key] = dumpUpgrades[key];
                }
            }
            else
            {
                result.Add(key, dumpUpgrades[key]);
            }
        }

        return result;
    }

    public string GetCurrentSceneWorldName()
    {
        return GetCurrentSceneName();
    }

    /// <summary>
    /// Maps both the game and shop scene of a world to its number; any other scene, collector
    /// worlds and menus included, gives 1.
    /// </summary>
    public int GetCurrentSceneWorld()
    {
        switch (GetIDCurrentScene())
        {
            case idSceneGameWorld01:
                return 1;
            case idSceneGameWorld02:
                return 2;
            case idSceneGameWorld03:
                return 3;
            case idSceneShopWorld01:
                return 1;
            case idSceneShopWorld02:
                return 2;
            case idSceneShopWorld03:
                return 3;
        }
        return 1;
    }

    #endregion

}
