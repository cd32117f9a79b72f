/*
 * Registers every scene with the Engine under its build index and name, each with a builder that
 * creates its objects when the scene starts. Every builder calls Globals first, so the global
 * managers exist whichever scene is started on its own. Screens with UI then create a canvas and
 * call Managers, and the map also adds Achievements. Map, Loader and Guides are built here and
 * Game and Shop in GameScenes.cs; GuideData reads the guide pages from a JSON text asset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using RENDATIA;
using static SceneKit;

/// <summary>
/// The scenes of the build settings, made in code as the scene files hold them. Each scene holds
/// the global objects too, as a scene played directly would.
/// </summary>
public static partial class SceneCatalog
{
    public static void RegisterAll()
    {
        // Scenes registered through Empty get only the global objects.
        Empty(TransitionManager.idSceneSplash, "Splash");
        Empty(TransitionManager.idSceneMainMenu, "MainMenu");
        // The standard and collector maps share one builder and differ only by the collector flag.
        Engine.RegisterScene(TransitionManager.idSceneMetaMap, "metaMap", () => Map(false));
        Engine.RegisterScene(TransitionManager.idSceneMetaMapCollector, "metaMap_Collector", () => Map(true));
        Engine.RegisterScene(TransitionManager.idSceneShopWorld01, "ShopWorld01", () => Shop(1));
        Engine.RegisterScene(TransitionManager.idSceneShopWorld02, "ShopWorld02", () => Shop(2));
        Engine.RegisterScene(TransitionManager.idSceneShopWorld03, "ShopWorld03", () => Shop(3));
        Engine.RegisterScene(TransitionManager.idSceneGameWorld01, "GameWorld01", () => Game(1));
        Engine.RegisterScene(TransitionManager.idSceneGameWorld02, "GameWorld02", () => Game(2));
        Engine.RegisterScene(TransitionManager.idSceneGameWorld03, "GameWorld03", () => Game(3));
        // Game 4 to 6 are the collector worlds, which load World01's models plus those of
        // CollectorWorld01 to 03.
        Engine.RegisterScene(25, TransitionManager.idSceneGameCollectorWorld01, () => Game(4));
        Engine.RegisterScene(26, TransitionManager.idSceneGameCollectorWorld02, () => Game(5));
        Engine.RegisterScene(27, TransitionManager.idSceneGameCollectorWorld03, () => Game(6));
        Empty(TransitionManager.idSceneBasketball, "Basketball");
        Empty(TransitionManager.idSceneTrophyScreen, "TrophyScreen");
        Engine.RegisterScene(TransitionManager.idSceneLoader, "Loader", Loader);
        Empty(TransitionManager.idSceneComics1, "Comics1");
        Empty(TransitionManager.idSceneComics2, "Comics2");
        Empty(TransitionManager.idSceneComics3, "Comics3");
        Empty(TransitionManager.idSceneComics4, "Comics4");
        Empty(TransitionManager.idSceneComics5, "Comics5");
        Empty(TransitionManager.idSceneComics6, "Comics6");
        Empty(TransitionManager.idSceneComics7, "Comics7");
        Empty(TransitionManager.idSceneComics8, "Comics8");
        Empty(TransitionManager.idSceneComics10, "Comics10");
        Empty(TransitionManager.idSceneComics11, "Comics11");
        Empty(TransitionManager.idSceneConcepts, "Concepts");
        Empty(TransitionManager.idSceneSoundtrack, "Soundtrack");
        Engine.RegisterScene(TransitionManager.idSceneGuides, "Guides", Guides);
    }

    /// <summary>
    /// A scene whose scripts are not part of this project: only the global objects.
    /// </summary>
    private static void Empty(int index, string name)
    {
        Engine.RegisterScene(index, name, Globals);
    }

    /// <summary>
    /// Puts all the global managers on one Globals object, which every scene's builder creates.
    /// </summary>
    private static void Globals()
    {
        GameObject globals = Obj("Globals");
        globals.AddComponent<TransitionManager>();
        globals.AddComponent<ProjectSettings>();
        globals.AddComponent<ConfigsData>();
        globals.AddComponent<LevelsData>();
        globals.AddComponent<UserData>();
        globals.AddComponent<LocalizationManager>();
        globals.AddComponent<GamePlatformManager>();
    }

    /// <summary>
    /// The loader scene is the globals plus a LoaderManager on its own object.
    /// </summary>
    private static void Loader()
    {
        Globals();
        Obj("Loader").AddComponent<LoaderManager>();
    }

    /// <summary>
    /// The scene-lifetime managers every screen with UI holds: resources, pool, effects, windows.
    /// </summary>
    private static GameObject Managers(GameObject canvas)
    {
        // Every screen's managers share one object. The fader is a black image that starts fully
        // transparent and hidden, and EffectsManager gets both it and the canvas.
        GameObject managers = Obj("Managers");
        managers.AddComponent<ResourcesManager>();
        managers.AddComponent<ObjectPool>();
        managers.AddComponent<RENDATIA_WindowManager>();
        EffectsManager effects = managers.AddComponent<EffectsManager>();
        effects.CanvasUI = canvas;
        Image fader = Picture("Fader", canvas.transform);
        fader.color = new Color(0f, 0f, 0f, 0f);
        fader.gameObject.SetActive(false);
        Set(effects, "fader", fader);
        return managers;
    }

    /// <summary>
    /// The achievements' pop-up parent, its two points and the pop-up prefab of the pool.
    /// </summary>
    private static AchievementManager Achievements(GameObject managers, GameObject canvas)
    {
        // The start point sits at y 300 and the end point at y 200 inside the Achievements parent.
        AchievementManager achievements = managers.AddComponent<AchievementManager>();
        GameObject parent = UI("Achievements", canvas.transform);
        RectTransform start = (RectTransform)UI("AchievementStart", parent.transform).transform;
        start.localPosition = new Vector3(0f, 300f, 0f);
        RectTransform end = (RectTransform)UI("AchievementEnd", parent.transform).transform;
        end.localPosition = new Vector3(0f, 200f, 0f);
        Set(achievements, "parent", parent);
        Set(achievements, "pointStart", start);
        Set(achievements, "pointEnd", end);
        GameObject popup = UI("AchievementPopup");
        Set(popup.AddComponent<UIAchievment>(), "label", Label("AchievementText", popup.transform));
        // The pop-up prefab is keyed as Pool/N, with N the numeric value of
        // GamePrefabs.Achievment; callers ignore the returned manager.
        Engine.RegisterPrefab("Pool/" + (int)GamePrefabs.Achievment, popup);
        return achievements;
    }

    private static void Map(bool collector)
    {
        Globals();
        GameObject canvas = UI("Canvas");
        GameObject managers = Managers(canvas);
        Achievements(managers, canvas);
        // MetaMapManager shares the managers object.
        MetaMapManager map = managers.AddComponent<MetaMapManager>();

        GameObject flag = UI("LevelFlag", canvas.transform);
        map.UILevelFlag = flag.AddComponent<UILevelSelection>();
        // The collector map has rows of 3, 3 and 4 levels starting at 61, 64 and 67, covering 61
        // to 70, plus a button back to the standard map. The standard map has three rows of 20
        // starting at 1, 21 and 41, covering 1 to 60.
        if (collector)
        {
            Set(map, "world01Collector_levels", LevelButtons(canvas, "CollectorWorld01", 61, 3));
            Set(map, "world02Collector_levels", LevelButtons(canvas, "CollectorWorld02", 64, 3));
            Set(map, "world03Collector_levels", LevelButtons(canvas, "CollectorWorld03", 67, 4));
            Button("ButtonStandardMap", canvas.transform, map.OpenStandartMap);
        }
        else
        {
            Set(map, "world01_levels", LevelButtons(canvas, "World01", 1, 20));
            Set(map, "world02_levels", LevelButtons(canvas, "World02", 21, 20));
            Set(map, "world03_levels", LevelButtons(canvas, "World03", 41, 20));
        }
        // Both maps get the collector-map, play and back buttons.
        Set(map, "_collectorMapButton", Button("ButtonCollectorMap", canvas.transform, map.OpenCollectorMap));
        Button("ButtonPlay", canvas.transform, map.Play);
        Button("ButtonBack", canvas.transform, map.BackToMainMenu);
        // Every map builds a hidden panel with a Demo label.
        GameObject demo = UI("PanelDemo", canvas.transform);
        Label("DemoText", demo.transform, "Demo");
        demo.SetActive(false);
    }

    /// <summary>
    /// One world's buttons, named LevelNN, placed in a row.
    /// </summary>
    private static UILevelButton[] LevelButtons(GameObject canvas, string world, int first, int count)
    {
        GameObject row = UI(world, canvas.transform);
        UILevelButton[] buttons = new UILevelButton[count];
        // Button i is named after its level number with at least two digits and sits at x i * 60
        // in the row. First 21 gives Level21 at x 0 and Level22 at x 60, while first 1 gives
        // Level01.
        for (int i = 0; i < count; i++)
        {
            Button button = Button(string.Format("Level{0:00}", first + i), row.transform, null);
            button.transform.localPosition = new Vector3(i * 60f, 0f, 0f);
            // The lock object and number label are children of the button, whose level number is
            // first + i.
            GameObject lockObject = UI("Lock", button.transform);
            buttons[i] = button.gameObject.AddComponent<UILevelButton>();
            Set(buttons[i], "numberLevel", first + i);
            Set(buttons[i], "button", button);
            Set(buttons[i], "label", Label("Number", button.transform));
            Set(buttons[i], "lockObject", lockObject);
        }
        return buttons;
    }

    /// <summary>
    /// Builds the guide screen: a levels list filled from a button prefab, a back button, and a
    /// hidden guide page with one label per field plus next and previous buttons.
    /// </summary>
    private static void Guides()
    {
        Globals();
        GameObject canvas = UI("Canvas");
        GameObject managers = Managers(canvas);
        GuideManager guides = managers.AddComponent<GuideManager>();

        GameObject buttonPrefab = UI("GuideButton");
        buttonPrefab.AddComponent<Image>();
        buttonPrefab.AddComponent<Button>();
        Label("Text", buttonPrefab.transform);
        buttonPrefab.AddComponent<GuideUIButton>();
        Engine.RegisterPrefab("UI/GuideButton", buttonPrefab);

        GameObject levelsWindow = UI("LevelsWindow", canvas.transform);
        GameObject content = UI("Content", levelsWindow.transform);
        GameObject back = Button("ButtonBack", canvas.transform, guides.ChangeScene).gameObject;

        GameObject page = UI("PanelGuide", canvas.transform);
        GuideWindow window = page.AddComponent<GuideWindow>();
        // Each page label is named after its field without the leading underscore, so _moneyGoal
        // gets a label named moneyGoal.
        foreach (string field in new[] { "_headereader", "_clientCount", "_moneyGoal", "_moneyExpert", "_bonusTasks", "_newObjects", "_hintUpgrade", "_tips" })
        {
            Set(window, field, Label(field.TrimStart('_'), page.transform));
        }
        Set(window, "_image", Picture("image", page.transform));
        Button close = Button("ButtonClose", page.transform, window.CloseGuide);
        // Closing the page shows the levels window and the back button again, besides calling
        // CloseGuide.
        close.onClick.AddListener(() => levelsWindow.SetActive(true));
        close.onClick.AddListener(() => back.SetActive(true));
        Set(guides, "_nextGuideButton", Button("ButtonNext", page.transform, guides.OpenNextGuide));
        Set(guides, "_prevGuideButton", Button("ButtonPrevious", page.transform, guides.OpenPreviousGuide));
        page.SetActive(false);

        Set(guides, "_buttonPrefab", buttonPrefab);
        Set(guides, "_content", content.transform);
        Set(guides, "_guideWindow", window);
        Set(guides, "_levelsWindow", levelsWindow);
        Set(guides, "_header", Label("Header", canvas.transform));
        Set(guides, "_backButton", back);
        // The guide data is read from the text asset while the scene is built.
        Set(guides, "_guideLevelsData", GuideData());
    }

    /// <summary>
    /// The guide pages' assets, one a level, read from the data file.
    /// </summary>
    private static System.Collections.Generic.List<GuideLevelData> GuideData()
    {
        var list = new System.Collections.Generic.List<GuideLevelData>();
        // Reads the GuideData text asset as a JSON array. Each element must be an object, since
        // the loop casts it to JObject.
        foreach (JObject entry in JArray.Parse(Resources.Load<TextAsset>("GuideData").text))
        {
            GuideLevelData data = ScriptableObject.CreateInstance<GuideLevelData>();
            // Each entry needs _newObjects, _upgradeObjects and _tips, since they are read
            // directly. Only sprite is checked for presence, and it names a Resources path.
            Set(data, "_newObjects", entry["_newObjects"].ToObject<System.Collections.Generic.List<GuideLevelData.NewObject>>());
            Set(data, "_upgradeObjects", entry["_upgradeObjects"].ToObject<System.Collections.Generic.List<GuideLevelData.UpgradeObject>>());
            Set(data, "_tips", entry["_tips"].ToObject<System.Collections.Generic.List<string>>());
            if (entry["sprite"] != null)
            {
                Set(data, "_sprite", Resources.Load<Sprite>((string)entry["sprite"]));
            }
            // One GuideLevelData per entry, in the file's order.
            list.Add(data);
        }
        return list;
    }
}
