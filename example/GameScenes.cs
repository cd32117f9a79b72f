/*
 * Builds the gameplay and shop scenes in code: each step adds components to newly made objects and
 * hands every component its collaborators through named Set calls. Game and Shop both start with
 * Globals, a canvas and the managers, then call BuildStations. BuildStations first registers the
 * pool prefabs and the world's station models, then lays out the bar, bins, juicer, freezer and
 * dessert station. Game keeps the Stations holder it returns and gives its bar and bins, the
 * client tables and two stands to the siren upgrades manager. Both scenes end with Tutorials,
 * which builds one hidden tutorial object per level in its map, plus the hint panel and the
 * progress-bar prefabs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The game scenes (worlds 1-3 and the collector worlds) and the shop scenes, with the stations'
/// models registered as the worlds' prefabs.
/// </summary>
public static partial class SceneCatalog
{
    /// <summary>
    /// Tag put on the juicer's four blender-bar points and on the freezer's point in BuildStations.
    /// </summary>
    private const string Keep = "ControllerUtil";

    /// <summary>
    /// A game scene: world is 1-3, or 4-6 for the collector worlds.
    /// </summary>
    private static void Game(int world)
    {
        // Order matters here. Globals comes first, then the canvas that Managers and Achievements
        // attach UI to. BuildStations must run before the siren wiring below, which reads the
        // Stations it returns.
        Globals();
        GameObject canvas = UI("Canvas");
        GameObject managers = Managers(canvas);
        Achievements(managers, canvas);
        Stations stations = BuildStations(world, managers, canvas);

        // Kept so the waiter's CharacterSpriteController can be handed to it further down.
        LevelInitManager init = managers.AddComponent<LevelInitManager>();
        managers.AddComponent<CustomerManager>();
        ClocksController clocks = managers.AddComponent<ClocksController>();
        Set(clocks, "clientsText", Label("Clocks", canvas.transform));

        QueueManager queue = managers.AddComponent<QueueManager>();
        // The waiter is a bare NavMeshAgent object given to the QueueManager. Its sprite sits on a
        // separate object whose CharacterSpriteController is given the agent's transform.
        NavMeshAgent waiter = Obj("Waiter").AddComponent<NavMeshAgent>();
        waiter.speed = 1000f;
        Set(queue, "waiter", waiter);
        GameObject waiterSprite = Obj("WaiterSprite");
        waiterSprite.AddComponent<SpriteRenderer>();
        CharacterSpriteController character = waiterSprite.AddComponent<CharacterSpriteController>();
        Set(character, "agent", waiter.transform);
        Set(character, "anim", waiterSprite.AddComponent<Animator>());
        Set(init, "characterSpriteController", character);

        InventoryManager inventory = managers.AddComponent<InventoryManager>();
        GameObject slots = UI("Inventory", canvas.transform);
        // Exactly three inventory slot images, Slot1 to Slot3, all under one Inventory object.
        Set(inventory, "slots", new List<Image> { Picture("Slot1", slots.transform), Picture("Slot2", slots.transform), Picture("Slot3", slots.transform) });

        TablesManager tables = managers.AddComponent<TablesManager>();
        List<InteractiveObject> tableList = new List<InteractiveObject>();
        List<ClientTable> clientTables = new List<ClientTable>();
        // Four client tables 200 apart on x at z -200: i = 1 gives x -300 and i = 4 gives x 300.
        // Each seat takes the table's number as its client index and no photocamera.
        for (int i = 1; i <= 4; i++)
        {
            GameObject tableObject = Obj(string.Format("Table{0:00}", i), null, -500f + 200f * i, 0f, -200f);
            ClientTable table = tableObject.AddComponent<ClientTable>();
            table.NameObject = tableObject.name;
            table.ClientController = Seat(string.Format("Client{0:00}", i), i, table, null);
            // Each table goes into both lists. tableList feeds TablesManager and later also takes
            // the photo zone, while clientTables holds only the four ClientTables for the siren
            // wiring.
            tableList.Add(table);
            clientTables.Add(table);
        }
        // The photo zone at x 500 acts as a fifth table: its seat gets index 5 and the photocamera
        // at x 600, the only seat built with one.
        GameObject zoneObject = Obj("PhotoZone", null, 500f, 0f, -100f);
        zoneObject.AddComponent<SpriteRenderer>();
        PhotoZone zone = zoneObject.AddComponent<PhotoZone>();
        zone.NameObject = "PhotoZone";
        Set(zone, "spriteRenderer", zoneObject.GetComponent<SpriteRenderer>());
        GameObject cameraObject = Obj("Photocamera", null, 600f, 0f, 0f);
        PhotocameraObject photocamera = cameraObject.AddComponent<PhotocameraObject>();
        photocamera.NameObject = "Photocamera";
        photocamera.ps = cameraObject.AddComponent<ParticleSystem>();
        zone.ClientController = Seat("PhotoClient", 5, zone, photocamera);
        tableList.Add(zone);
        // TablesManager's list ends up with five entries in this order: Table01 to Table04, then
        // PhotoZone.
        Set(tables, "tables", tableList);

        // The siren manager is wired to the bar and the three bins from BuildStations, to bread
        // and sauces stands made only here at x -700 and -800, and to each client table.
        SirenUpgradesManager siren = managers.AddComponent<SirenUpgradesManager>();
        Set(siren, "bar", stations.Bar);
        Set(siren, "fruitbin1", stations.Fruitbins[0]);
        Set(siren, "fruitbin2", stations.Fruitbins[1]);
        Set(siren, "fruitbin3", stations.Fruitbins[2]);
        Set(siren, "breadStand", Stand("BreadStand", -700f));
        Set(siren, "saucesStand", Stand("SaucesStand", -800f));
        for (int i = 0; i < clientTables.Count; i++)
        {
            // Field names come from i + 1, so clientTables[0] goes to table01 and clientTables[3]
            // to table04.
            Set(siren, string.Format("table{0:00}", i + 1), clientTables[i]);
        }
        // The keys are the level numbers each tutorial belongs to, and the skip button of every
        // game tutorial calls siren.StopSiren.
        Tutorials(managers, canvas, siren.StopSiren, new Dictionary<int, System.Type>
        {
            { 1, typeof(TutorialImplementationWindow) }, { 3, typeof(TutorialImplementation03) },
            { 4, typeof(TutorialImplementation04) }, { 6, typeof(TutorialImplementation06) },
            { 8, typeof(TutorialImplementationRobot) }, { 9, typeof(LittleTutorial) },
            { 10, typeof(TutorialImplementationWithArrow) }, { 11, typeof(TutorialImplementationBasketball) },
            { 21, typeof(TutorialImplementation21) }, { 41, typeof(TutorialImplementation41) },
            { 61, typeof(TutorialImplementation61) }, { 64, typeof(TutorialImplementation64) },
            { 67, typeof(TutorialImplementation67) }
        });
        // Made only by name and position; nothing here keeps a reference to it.
        Obj("TargetArrowPointFreezer", null, 200f, 0f, 400f);

        // The dog's home point sits exactly where the dog starts, at (-500, 0, -300). Its base
        // speed is 800, against the waiter's 1000.
        GameObject dogObject = Obj("Dog1", null, -500f, 0f, -300f);
        DogController dog = dogObject.AddComponent<DogController>();
        NavMeshAgent dogAgent = dogObject.AddComponent<NavMeshAgent>();
        // The sprite object is a child of the dog, so it moves with it, and its SpriteRenderer is
        // passed as the DogSpriteController's ingredientSprite.
        GameObject dogSprite = Obj("DogSprite", dogObject.transform);
        DogSpriteController dogSprites = dogSprite.AddComponent<DogSpriteController>();
        Set(dogSprites, "ingredientSprite", dogSprite.AddComponent<SpriteRenderer>());
        Set(dog, "dogSpriteController", dogSprites);
        Set(dog, "nameObject", "Dog1");
        Set(dog, "agent", dogAgent);
        Set(dog, "pointHome", Obj("DogHome", null, -500f, 0f, -300f).transform);
        Set(dog, "baseSpeed", 800f);
        dogObject.AddComponent<ArrowTarget>();
    }

    /// <summary>
    /// A client's seat at a table: shadow (child 0), mood meter, bubble and the point coins drop at.
    /// </summary>
    private static ClientController Seat(string name, int index, InteractiveObject table, PhotocameraObject photocamera)
    {
        // The seat is a child of its table at z 60, so it moves with the table. Shadow is created
        // before any other child, which keeps it at child index 0.
        GameObject seat = Obj(name, table.transform, 0f, 0f, 60f);
        Obj("Shadow", seat.transform);
        // The SpriteRenderer, ParticleSystem and Animator share the seat object with the
        // CustomerController, but only the Animator is wired to it by name.
        seat.AddComponent<SpriteRenderer>();
        seat.AddComponent<ParticleSystem>();
        CustomerController client = seat.AddComponent<CustomerController>();
        Set(client, "index", index);
        Set(client, "animator", seat.AddComponent<Animator>());
        Set(client, "clientTable", table);
        // photocamera is null for the four table seats and is set only for the photo zone's seat.
        Set(client, "photocamera", photocamera);
        // The mood meter sits at y 120 and the bubble at y 160 under the seat, both as children so
        // they follow it.
        GameObject meter = Obj("MoodMeter", seat.transform, 0f, 120f, 0f);
        Set(meter.AddComponent<MoodMeter>(), "moodText", meter.AddComponent<Text>());
        // GetComponent fetches the MoodMeter added on the line above, whose reference was not
        // kept.
        Set(client, "moodMeter", meter.GetComponent<MoodMeter>());
        GameObject bubbleObject = Obj("Bubble", seat.transform, 0f, 160f, 0f);
        BubbleController bubble = bubbleObject.AddComponent<BubbleController>();
        // The orders and the cash sign are drawn on the bubble, so hiding it hides them.
        SpriteRenderer bubbleSprite = Hidden<SpriteRenderer>("BubbleSprite", bubbleObject);
        Set(bubble, "bubble", bubbleSprite);
        List<SpriteRenderer> orders = new List<SpriteRenderer>();
        // Four order sprites, Order1 to Order4, each hidden on its own object under the bubble
        // sprite, so showing the bubble alone does not show them.
        for (int i = 1; i <= 4; i++)
        {
            orders.Add(Hidden<SpriteRenderer>("Order" + i, bubbleSprite.gameObject));
        }
        Set(bubble, "slots", orders);
        Set(bubble, "cash", Hidden<SpriteRenderer>("Cash", bubbleSprite.gameObject));
        // Hidden<Transform> yields a plain hidden object. Every GameObject already has a
        // Transform, so Hidden adds nothing, and the bubble receives that Transform's gameObject.
        Set(bubble, "highlight", Hidden<Transform>("Highlight", bubbleObject).gameObject);
        Set(client, "bubble", bubble);
        // The point coins drop at sits at z -40 under the seat.
        client.PointDrop = Obj("PointDrop", seat.transform, 0f, 0f, -40f);
        return client;
    }

    /// <summary>
    /// Creates a child of parent, reuses a T the new object already has or adds one, then
    /// deactivates the child. The returned component belongs to an inactive object, so whoever
    /// holds it must activate its gameObject to show it.
    /// </summary>
    private static T Hidden<T>(string name, GameObject parent) where T : Component
    {
        GameObject go = Obj(name, parent.transform);
        T component = go.GetComponent<T>() ?? go.AddComponent<T>();
        go.SetActive(false);
        return component;
    }

    /// <summary>
    /// Builds a stand at (x, 0, 300) with a model child that holds a StandObject and three pipes 40
    /// apart: Pipe1 at x 40, Pipe2 at 80, Pipe3 at 120.
    /// </summary>
    private static StandController Stand(string name, float x)
    {
        StandController stand = Obj(name, null, x, 0f, 300f).AddComponent<StandController>();
        GameObject model = Obj(name + "Model", stand.transform);
        List<GameObject> pipes = new List<GameObject>();
        for (int i = 1; i <= 3; i++)
        {
            pipes.Add(Obj("Pipe" + i, model.transform, 40f * i, 0f, 0f));
        }
        Set(model.AddComponent<StandObject>(), "pipes", pipes);
        Set(stand, "stand", model);
        return stand;
    }

    /// <summary>
    /// The tutorial manager with its arrow, skip button and hint panel, and one tutorial a level.
    /// </summary>
    private static void Tutorials(GameObject managers, GameObject canvas, UnityEngine.Events.UnityAction skip, Dictionary<int, System.Type> byLevel)
    {
        // The arrow and the skip button both start inactive. The button runs skip when pressed,
        // which is StopSiren in game scenes; Shop passes null.
        TutorialManager tutorialManager = managers.AddComponent<TutorialManager>();
        GameObject arrow = Obj("TutorialArrow");
        arrow.AddComponent<SpriteRenderer>();
        arrow.SetActive(false);
        Set(tutorialManager, "arrow", arrow);
        GameObject skipButton = Button("TutorialButton", canvas.transform, skip).gameObject;
        skipButton.SetActive(false);
        Set(tutorialManager, "tutorialButton", skipButton);
        GameObject tutorialsRoot = Obj("Tutorials");
        List<TutorialImplementation> tutorials = new List<TutorialImplementation>();
        foreach (KeyValuePair<int, System.Type> pair in byLevel)
        {
            // Each tutorial object is named after its type, gets its component by Type and starts
            // inactive. Every type in byLevel must derive from TutorialImplementation for the cast
            // to succeed.
            GameObject tutorialObject = Obj(pair.Value.Name, tutorialsRoot.transform);
            TutorialImplementation tutorial = (TutorialImplementation)tutorialObject.AddComponent(pair.Value);
            // Only the window tutorial gets a localization key here; the others keep their fields'
            // defaults.
            if (tutorial is TutorialImplementationWindow)
            {
                Set(tutorial, "_tutorialTextLocalizationKey", "tutorial_hnt_level1_hint1");
            }
            tutorialObject.SetActive(false);
            tutorials.Add(tutorial);
        }
        // tutorials and tutorialLevels are both filled from the same unmodified dictionary, so the
        // i-th tutorial lines up with the i-th level number.
        Set(tutorialManager, "tutorials", tutorials);
        Set(tutorialManager, "tutorialLevels", new List<int>(byLevel.Keys));

        // The UI manager, hint panel and progress-bar prefabs are built here, so Shop gets them as
        // well as Game.
        UIManagerGame ui = managers.AddComponent<UIManagerGame>();
        // The hint panel is 400 by 200 and starts hidden; its close button calls ClosePanelHint.
        GameObject panel = UI("PanelHint", canvas.transform);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(400f, 200f);
        Set(ui, "panelHint", panel);
        Set(ui, "hintText", Label("HintText", panel.transform));
        Set(ui, "hintCloseButton", Button("HintClose", panel.transform, ui.ClosePanelHint));
        panel.SetActive(false);
        // Both progress bars are registered as prefabs and also handed to the UI manager. The
        // blender bar is a Slider; the freezer bar is a SpriteProgressBarController with a Fill
        // image child.
        GameObject blenderBar = UI("BlenderProgressBar");
        blenderBar.AddComponent<Slider>();
        Engine.RegisterPrefab("UI/BlenderProgressBar", blenderBar);
        Set(ui, "blenderProgressBarPrefab", blenderBar);
        GameObject freezerBar = UI("FreezerProgressBar");
        freezerBar.AddComponent<SpriteProgressBarController>();
        Picture("Fill", freezerBar.transform);
        Engine.RegisterPrefab("UI/FreezerProgressBar", freezerBar);
        Set(ui, "freezerProgressBarPrefab", freezerBar);
    }

    /// <summary>
    /// Carries the stations BuildStations made back to the caller: Game uses it for the siren
    /// wiring, and Shop ignores it.
    /// </summary>
    private class Stations
    {
        public BarController Bar;
        /// <summary>
        /// Always three entries, filled by BuildStations at index i - 1 for Fruitbin1 to Fruitbin3.
        /// </summary>
        public FruitbinController[] Fruitbins = new FruitbinController[3];
    }

    /// <summary>
    /// The stations every game and shop scene holds, whatever their upgrade: the bar with its
    /// plates and trays, the bins, the juicer, the freezer and the dessert station. Also registers
    /// the pool's prefabs and the world's station models.
    /// </summary>
    private static Stations BuildStations(int world, GameObject managers, GameObject canvas)
    {
        // LevelLoopManager and UpgradesManager come with the stations, so game and shop scenes
        // both have them.
        managers.AddComponent<LevelLoopManager>();
        managers.AddComponent<UpgradesManager>();
        PoolPrefabs();
        // A collector world loads World01's models plus its own: world 5 gives World01 and
        // CollectorWorld02, while world 2 gives only World02. Each folder becomes a prefab prefix
        // such as Objects/World02/.
        string[] folders = world > 3
            ? new[] { "World01", "CollectorWorld0" + (world - 3) }
            : new[] { "World0" + world };
        foreach (string folder in folders)
        {
            Models("Objects/" + folder + "/");
        }

        Stations stations = new Stations();
        // The bar sits at (-400, 0, 300) with four plates and four trays paired by index. Plate
        // and tray i share x = -250 + 100i, so i = 1 gives -150 and i = 4 gives 150; the trays sit
        // at z -80.
        GameObject barObject = Obj("Bar1", null, -400f, 0f, 300f);
        BarController bar = barObject.AddComponent<BarController>();
        List<BarPlate> plates = new List<BarPlate>();
        List<TrayObject> trays = new List<TrayObject>();
        for (int i = 1; i <= 4; i++)
        {
            GameObject plateObject = Obj(string.Format("Plate{0:00}", i), barObject.transform, -250f + 100f * i, 0f, 0f);
            plateObject.AddComponent<SpriteRenderer>();
            BarPlate plate = plateObject.AddComponent<BarPlate>();
            plate.NameObject = plateObject.name;
            // Plates carry ingredient values 31 to 34, from Plate01 to Plate04.
            Set(plate, "ingredientValue", 30 + i);
            plates.Add(plate);
            trays.Add(Tray(string.Format("BarTray{0:00}", i), barObject.transform, -250f + 100f * i, -80f));
        }
        bar.BarPlates = plates;
        Set(bar, "barTraies", trays);
        // The bar's progress slider lives on the canvas and starts hidden.
        Slider progress = Bar("BarProgress", canvas.transform);
        progress.gameObject.SetActive(false);
        Set(bar, "progressBar", progress);
        Set(bar, "offsetProgressBar", 50f);
        Set(bar, "offsetDessertOrder", 50f);
        Set(bar, "pointArrow", Obj("BarArrowPoint", barObject.transform, 0f, 0f, 100f));
        Set(bar, "_dessertIndicatorParent", Obj("DessertIndicators", barObject.transform, 0f, 0f, 150f).transform);
        // The grill and dessert effects are hidden children of the bar, made through
        // Hidden<Transform> to get plain objects.
        Set(bar, "_grillEffect", Hidden<Transform>("GrillEffect", barObject).gameObject);
        Set(bar, "_dessertEffect", Hidden<Transform>("DessertEffect", barObject).gameObject);
        stations.Bar = bar;

        // Bins sit at x 300, 400 and 500. Each object is named FruitbinNStation, but its
        // nameObject is FruitbinN.
        for (int i = 1; i <= 3; i++)
        {
            FruitbinController bin = Obj("Fruitbin" + i + "Station", null, 200f + 100f * i, 0f, 300f).AddComponent<FruitbinController>();
            Set(bin, "nameObject", "Fruitbin" + i);
            stations.Fruitbins[i - 1] = bin;
        }

        GameObject juicerObject = Obj("Juicer1", null, 0f, 0f, 400f);
        JuicerController juicer = juicerObject.AddComponent<JuicerController>();
        // Four blender-bar points 60 apart on x, from 0 to 180, at z 80, each tagged with Keep.
        GameObject[] points = new GameObject[4];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = Obj("BlenderBarPoint" + (i + 1), juicerObject.transform, 60f * i, 0f, 80f);
            points[i].tag = Keep;
        }
        Set(juicer, "pointsProgressBar", points);
        Set(juicer, "nameObject", "Juicer1");

        // The freezer station's nameObject is Freezer, the same NameObject every FreezerUnit model
        // uses.
        GameObject freezerObject = Obj("FreezerStation", null, 250f, 0f, 450f);
        FreezerController freezer = freezerObject.AddComponent<FreezerController>();
        GameObject freezerPoint = Obj("FreezerPoint", freezerObject.transform, 0f, 0f, -60f);
        freezerPoint.tag = Keep;
        Set(freezer, "Target", freezerPoint.transform);
        Set(freezer, "nameObject", "Freezer");

        // The dessert station is a JohnController on a sprite object at (-650, 0, 100).
        GameObject dessertObject = Obj("Dessert", null, -650f, 0f, 100f);
        dessertObject.AddComponent<SpriteRenderer>();
        JohnController john = dessertObject.AddComponent<JohnController>();
        john.NameObject = "Dessert";
        Set(john, "requiredValues", new[] { 1, 2, 3 });
        Set(john, "addedValue", 74);
        return stations;
    }

    /// <summary>
    /// Makes a tray at (x, 0, z) under parent. Its NameObject matches its object name, and its own
    /// SpriteRenderer is its ingredientSprite.
    /// </summary>
    private static TrayObject Tray(string name, Transform parent, float x, float z)
    {
        GameObject trayObject = Obj(name, parent, x, 0f, z);
        TrayObject tray = trayObject.AddComponent<TrayObject>();
        tray.NameObject = name;
        Set(tray, "ingredientSprite", trayObject.AddComponent<SpriteRenderer>());
        return tray;
    }

    /// <summary>
    /// The pool's items: pointer (0), mood effect (11), dessert indicator, grill effect and coin.
    /// </summary>
    private static void PoolPrefabs()
    {
        // Each pool item is registered under Pool/ plus its key. The grill effect is an empty
        // object with no components added.
        GameObject pointer = Obj("Pointer");
        pointer.AddComponent<SpriteRenderer>();
        Engine.RegisterPrefab("Pool/0", pointer);
        GameObject moodEffect = Obj("MoodEffect");
        moodEffect.AddComponent<SpriteRenderer>();
        moodEffect.AddComponent<MoodEffect>();
        Engine.RegisterPrefab("Pool/11", moodEffect);
        GameObject indicator = Obj("DessertIndicator");
        Set(indicator.AddComponent<DessertIndicator>(), "ingredientSprite", indicator.AddComponent<SpriteRenderer>());
        Engine.RegisterPrefab("Pool/" + Pool.DessertIndicatorPart, indicator);
        Engine.RegisterPrefab("Pool/" + Pool.GrillEffect, Obj("GrillEffect"));
        GameObject coin = Obj("Coin");
        coin.AddComponent<SpriteRenderer>();
        coin.AddComponent<DropObject>();
        Engine.RegisterPrefab("Pool/" + Pool.Coin, coin);
    }

    /// <summary>
    /// The stations' models of a world, one a level: bins "FruitbinK_N", juicers
    /// "Juicer1_<blenders><trays>" and freezers "Freezer_<key>".
    /// </summary>
    private static void Models(string folder)
    {
        // Nine bin prefabs, three bins times three levels. For example, Fruitbin2_3 is a root
        // whose child Fruitbin2 has ingredientValue 2 and upgradeValue 3.
        for (int bin = 1; bin <= 3; bin++)
        {
            for (int level = 1; level <= 3; level++)
            {
                GameObject model = Obj(string.Format("Fruitbin{0}_{1}", bin, level));
                GameObject binObject = Obj("Fruitbin" + bin, model.transform);
                binObject.AddComponent<SpriteRenderer>();
                binObject.AddComponent<Animator>();
                FruitbinObject fruitbin = binObject.AddComponent<FruitbinObject>();
                fruitbin.NameObject = binObject.name;
                Set(fruitbin, "ingredientValue", bin);
                Set(fruitbin, "upgradeValue", level);
                // Prefabs are keyed by folder plus model name, such as
                // Objects/World01/Fruitbin1_1.
                Engine.RegisterPrefab(folder + model.name, model);
            }
        }
        // Twenty-five juicer prefabs, one for each blender count 0 to 4 and tray count 0 to 4.
        // Both digits go into the name, so Juicer1_23 has two blenders and three trays, and
        // Juicer1_00 holds only the empty Blenders and Trays rows.
        for (int blenders = 0; blenders <= 4; blenders++)
        {
            for (int traies = 0; traies <= 4; traies++)
            {
                GameObject model = Obj(string.Format("Juicer1_{0}{1}", blenders, traies));
                GameObject blenderRow = Obj("Blenders", model.transform);
                for (int i = 1; i <= blenders; i++)
                {
                    // Blenders sit 60 apart from x 0. Each takes the row's blender count as
                    // upgradeValue rather than its own index, so all three blenders in Juicer1_3N
                    // share 3.
                    GameObject blenderObject = Obj(string.Format("Blender{0:00}", i), blenderRow.transform, 60f * (i - 1), 0f, 0f);
                    blenderObject.AddComponent<SpriteRenderer>();
                    blenderObject.AddComponent<Animator>();
                    BlenderObject blender = blenderObject.AddComponent<BlenderObject>();
                    Set(blender, "requiredValues", new[] { 1, 2, 3 });
                    Set(blender, "addedValue", 10);
                    Set(blender, "upgradeValue", blenders);
                }
                // The tray row sits at z -60, with trays 60 apart from x 0.
                GameObject trayRow = Obj("Trays", model.transform, 0f, 0f, -60f);
                for (int i = 1; i <= traies; i++)
                {
                    TrayObject tray = Tray(string.Format("JuicerTray{0:00}", i), trayRow.transform, 60f * (i - 1), 0f);
                    // Each juicer tray has a JuiceHandle child, and clicking its Button calls that
                    // handle's HandlerJuice.Click.
                    GameObject handle = Obj(string.Format("JuiceHandle{0:00}", i), tray.transform);
                    HandlerJuice handler = handle.AddComponent<HandlerJuice>();
                    handle.AddComponent<Button>().onClick.AddListener(handler.Click);
                }
                Engine.RegisterPrefab(folder + model.name, model);
            }
        }
        // Freezer keys have two digits, and the first is the first unit's level. A second digit of
        // 0 means a single unit that is itself the model; any other second digit adds a Freezer2
        // unit of that level 80 to the right. Key 21 gives Freezer1 at level 2 and Freezer2 at
        // level 1.
        foreach (string key in new[] { "10", "20", "11", "12", "21", "22" })
        {
            // Subtracting '0' turns a digit character into its value, so '2' gives 2.
            int first = key[0] - '0';
            GameObject model;
            if (key[1] == '0')
            {
                model = FreezerUnit(string.Format("Freezer_{0}", key), null, first);
            }
            else
            {
                model = Obj(string.Format("Freezer_{0}", key));
                FreezerUnit("Freezer1", model.transform, first);
                FreezerUnit("Freezer2", model.transform, key[1] - '0').transform.localPosition = new Vector3(80f, 0f, 0f);
            }
            Engine.RegisterPrefab(folder + model.name, model);
        }
    }

    /// <summary>
    /// Builds one freezer unit with an Animator, an Item child whose SpriteRenderer is its
    /// ingredientSprite, and a BarPoint at z 80. Only upgradeValue differs between units.
    /// </summary>
    private static GameObject FreezerUnit(string name, Transform parent, int level)
    {
        GameObject unit = Obj(name, parent);
        unit.AddComponent<Animator>();
        FreezerObject freezer = unit.AddComponent<FreezerObject>();
        freezer.NameObject = "Freezer";
        Set(freezer, "ingredientSprite", Obj("Item", unit.transform).AddComponent<SpriteRenderer>());
        freezer.pointProgressBar = Obj("BarPoint", unit.transform, 0f, 0f, 80f);
        Set(freezer, "requiredValues", new[] { 11, 12, 13 });
        Set(freezer, "addedValue", 100);
        Set(freezer, "upgradeValue", level);
        return unit;
    }

    /// <summary>
    /// A shop scene: the stations show the previews of the target level's upgrades; the shop's
    /// own panels are not part of this project, only the buttons its tutorials find by name.
    /// </summary>
    private static void Shop(int world)
    {
        // Unlike Game, the shop has no achievements, tables or waiter, and the Stations result is
        // dropped.
        Globals();
        GameObject canvas = UI("Canvas");
        GameObject managers = Managers(canvas);
        BuildStations(world, managers, canvas);
        // The dog here gets only its agent and name, with no sprite, home point or speed.
        GameObject dogObject = Obj("Dog1", null, -500f, 0f, -300f);
        DogController dog = dogObject.AddComponent<DogController>();
        Set(dog, "agent", dogObject.AddComponent<NavMeshAgent>());
        Set(dog, "nameObject", "Dog1");
        // Shop tutorials belong to levels 2 and 5, and their skip button has no action.
        Tutorials(managers, canvas, null, new Dictionary<int, System.Type>
        {
            { 2, typeof(TutorialImplementationShop) }, { 5, typeof(TutorialImplementationCollection) }
        });
        // The lambda looks up TransitionManager's instance and TargetLevel when clicked, not when
        // the scene is built.
        Button("ButtonStart", canvas.transform, () => GlobalSingletonBehaviour<TransitionManager>.I.LoadLevel(GlobalSingletonBehaviour<TransitionManager>.I.TargetLevel));
        // These buttons carry no action; they exist so the shop tutorials can find them by name.
        Button("ButtonArtifact", canvas.transform, null);
        Button("TriggerButtonArtifact", canvas.transform, null);
        Button("SpeedWaiter", canvas.transform, null);
        Button("AcceptBuy", canvas.transform, null);
        Button("Refuse", canvas.transform, null);
        Button("ArtifactOk", canvas.transform, null);
    }
}
