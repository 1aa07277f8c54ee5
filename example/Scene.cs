/*
 * Helpers here create and wire objects, and Build assembles the whole scene in one pass once scene
 * 0 starts. Each helper makes a GameObject through Go (plus a RectTransform through Ui for
 * interface objects), adds the wanted component and returns it, so callers can fill its fields.
 * Build creates the persistent set, camera and event system, then the inactive prefab root and the
 * map, then the game, siege, fog, battlefield and bars. Along the way it hands earlier results to
 * later builders as field values.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects that the game's scene file would hold, joined through their public
/// fields as the scripts read them. Art and sounds are blank placeholders.
/// </summary>
public static partial class Scene {
    /// <summary>
    /// One sprite object serves all art: items, toast icons and icon previews share it.
    /// </summary>
    private static readonly Sprite blank = new Sprite { name = "blank" };

    public static void Register() {
        // Build is registered under scene index 0, the index Device.Start passes to Engine.Start.
        Engine.RegisterScene(0, Build);
    }

    private static GameObject Go(string name, Transform parent, bool active = true) {
        var go = new GameObject(name);
        // Passing false to SetParent keeps the local position, rotation and scale as set, instead
        // of adjusting them to keep a world pose. A null parent leaves the object at the root.
        if (parent != null) go.transform.SetParent(parent, false);
        // The active flag is applied before any component is added. With false, this object and
        // anything later put under it are inactive in the hierarchy, which Device.Find and
        // Device.Show skip.
        go.SetActive(active);
        return go;
    }

    private static GameObject Ui(string name, Transform parent) {
        var go = Go(name, parent);
        // The RectTransform is added before any other component.
        go.AddComponent<RectTransform>();
        return go;
    }

    private static T Ui<T>(string name, Transform parent) where T : Component => Ui(name, parent).AddComponent<T>();
    private static T Go<T>(string name, Transform parent, Vector3 position = default) where T : Component {
        var go = Go(name, parent);
        // Unlike Ui<T>, this sets localPosition. Its default is the zero vector, so without a
        // position the object sits at its parent's origin.
        go.transform.localPosition = position;
        return go.AddComponent<T>();
    }

    private static Text Label(Transform parent, string name) => Ui<Text>(name, parent);
    private static TextMeshProUGUI Tmp(Transform parent, string name) => Ui<TextMeshProUGUI>(name, parent);
    private static TextMeshPro Tm(Transform parent, string name) => Go<TextMeshPro>(name, parent);
    private static AudioClip Clip(string name) => new AudioClip { name = name };

    private static Button Button(Transform parent, string name, UnityEngine.Object target, string method, string clickMethod = null, int? argument = null) {
        var button = ButtonOn(Ui(name, parent), target, method, argument);
        // With clickMethod set, an EventTrigger calls that method on pointer click. Device.Click
        // invokes it before, and regardless of, the interactable check that guards onClick.
        if (clickMethod != null) button.gameObject.AddComponent<EventTrigger>().onPointerClick.AddPersistentListener(target, clickMethod);
        return button;
    }

    /// <summary>A button on an existing object, with its click sound.</summary>
    private static Button ButtonOn(GameObject go, UnityEngine.Object target, string method, int? argument = null) {
        // The argument chooses the listener form. With a value, the handler gets that integer on
        // each click, as with the debug Minus, Plus and enabler buttons; without one, it is called
        // with no argument.
        var button = go.AddComponent<Button>();
        if (argument.HasValue) button.onClick.AddPersistentListener(target, method, argument.Value);
        else button.onClick.AddPersistentListener(target, method);
        // Every button gets its own UIAudio with a new clip named button click.
        go.AddComponent<UIAudio>().clip = Clip("button click");
        return button;
    }

    private static Toggle Toggle(Transform parent, string name) {
        // No listener is wired; only a click sound is added. Device.Click flips isOn directly when
        // the toggle is interactable.
        var toggle = Ui<Toggle>(name, parent);
        toggle.gameObject.AddComponent<UIAudio>().clip = Clip("toggle click");
        return toggle;
    }

    private static Marker Marker(Transform parent) {
        var marker = Ui<Marker>("Marker", parent);
        // This Animator gets no controller, unlike those made by Animator below.
        marker.animator = marker.gameObject.AddComponent<Animator>();
        return marker;
    }

    private static Animator Animator(GameObject go, params AnimationClip[] clips) {
        var animator = go.AddComponent<Animator>();
        // Each call builds a new controller listing exactly the given clips. With no clips, the
        // list is an empty array.
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clips };
        return animator;
    }

    /// <summary>
    /// An event is added only when eventFunction is given; otherwise events is an empty array, not
    /// null. For example, Animation("Chop", .5f, "OnIncome", .25f) makes a 0.5 s clip that calls
    /// OnIncome at 0.25 s.
    /// </summary>
    private static AnimationClip Animation(string name, float length = .5f, string eventFunction = null, float eventTime = 0) =>
        new AnimationClip {
            name = name, length = length,
            events = eventFunction == null ? new AnimationEvent[0] : new[] { new AnimationEvent { time = eventTime, functionName = eventFunction } }
        };

    private static ProgressBar ProgressBar(Transform parent, string name) {
        var bar = Ui<ProgressBar>(name, parent);
        // The frame Image sits on the bar's own object, while Primary and Secondary are child
        // Images.
        bar.frame = bar.gameObject.AddComponent<Image>();
        bar.primaryBar = Ui<Image>("Primary", bar.transform);
        bar.secondaryBar = Ui<Image>("Secondary", bar.transform);
        return bar;
    }

    private static HealthPanel HealthPanel(Transform parent, string name) {
        var panel = Ui<HealthPanel>(name, parent);
        panel.textHP = Tmp(panel.transform, "HP");
        panel.healthBar = Ui<HealthBar>("Bar", panel.transform);
        panel.healthBar.progressBar = ProgressBar(panel.healthBar.transform, "Progress");
        // The health bar's progressImage is the same Image as its progress bar's primaryBar.
        panel.healthBar.progressImage = panel.healthBar.progressBar.primaryBar;
        return panel;
    }

    private static Item Item(string id, string name, string desc) => new Item { id = id, name = name, desc = desc, sprite = blank };

    /// <summary>
    /// Even indexes go left to x = -1 and odd ones right to x = 1, and each index rises 3 units.
    /// Index 0 is (-1, 0, 0), 3 is (1, 9, 0) and 6 is (-1, 18, 0).
    /// </summary>
    private static Vector3 PoiPosition(int index) => new Vector3(index % 2 == 0 ? -1 : 1, 3 * index, 0);

    public static void Build() {
        // Persistent set: its children wake only when Static keeps the set.
        var persistent = Go<Static>("Persistent", null).transform;
        var app = Go<App>("App", persistent);
        // App is created active through Go<T> and then deactivated, like its siblings below, which
        // are created inactive.
        app.gameObject.SetActive(false);
        app.itemDrawer = app.gameObject.AddComponent<ItemDrawer>();
        app.itemDrawer.diamond = Item("diamond", "Diamond", "A shiny diamond");
        app.itemDrawer.healPotion = Item("healPotion", "Heal Potion", "Heals your army by 20% in battle");
        app.itemDrawer.dragonFruit = Item("dragonFruit", "Dragon Fruit", "A rare fruit");
        Go("Settings", persistent, false).AddComponent<Settings>();
        var audio = Go("AudioController", persistent, false).AddComponent<AudioController>();
        audio.source = audio.gameObject.AddComponent<AudioSource>();
        Go("Analytics", persistent, false).AddComponent<Analytics>();
        var music = Go("MusicBox", persistent, false).AddComponent<MusicBox>();
        music.source = music.gameObject.AddComponent<AudioSource>();
        music.clip = Clip("music");

        // The camera sits at z = -10, in front of the map at z = 0. The camera controller receives
        // it further down.
        var camera = Go<Camera>("Main Camera", null, new Vector3(0, 0, -10));
        // Device.Click selects tapped objects through EventSystem.current, and this is the scene's
        // only EventSystem.
        Go<EventSystem>("EventSystem", null);

        // Every prefab built under this inactive root is inactive in the hierarchy, so Device.Find
        // and Device.Show skip the originals.
        var prefabs = Go("Prefabs", null, false).transform;
        var window = BuildWindow(prefabs);
        var flyingGold = Go<FlyingObject>("FlyingGold", prefabs);

        // The map: its story line holds the points and the ways between them, in path order.
        var mapView = Go<MapView>("Map", null);
        // The bounds are centred at (0, 9, 0) with size 6 by 26, so they span x from -3 to 3 and y
        // from -4 to 22. That covers all seven points, which run from y 0 to 18.
        var mapBounds = Go<BoxCollider2D>("Bounds", mapView.transform, new Vector3(0, 9, 0));
        mapBounds.size = new Vector2(6, 26);
        mapView.storyLine = Go("StoryLine", mapView.transform).transform;
        var attackContent = BuildAttackContent(prefabs);
        var upgradeContent = BuildUpgradeContent(prefabs);
        var governorContent = BuildGovernorContent(prefabs, window);
        // poi counts points only. A Way reads the current value without advancing it, so Way 1
        // joins point 0 to point 1, the point about to be built next.
        int poi = 0;
        foreach (var name in new[] { "City 0", "Way", "City 1", "Way", "City 2", "Way", "Obstacle 0", "Way", "City 3", "Way", "City 4", "Way", "City 5" }) {
            if (name == "Way") {
                var way = Go<Way>("Way " + poi, mapView.storyLine);
                var spline = way.gameObject.AddComponent<Spline>();
                Vector3 from = PoiPosition(poi - 1), to = PoiPosition(poi);
                // Each node pairs a point with the position one unit above it.
                spline.nodes.Add(new SplineNode(from, from + new Vector3(0, 1, 0)));
                spline.nodes.Add(new SplineNode(to, to + new Vector3(0, 1, 0)));
                way.gameObject.AddComponent<MeshFilter>();
            } else if (name.StartsWith("City")) {
                BuildCity(name, poi++, mapView.storyLine, window, attackContent, upgradeContent, governorContent, flyingGold);
            } else {
                BuildObstacle(name, poi++, mapView.storyLine);
            }
        }
        // Assign runs once every point and way is under the story line. The ways are then read
        // from mapView.ways and meshed, each with the MeshFilter added when it was built.
        mapView.Assign();
        foreach (var way in mapView.ways) way.GenerateMesh();

        var ui = Ui("UI", null).transform;
        // The leave-game dialog is a prefab with Continue and Leave buttons, and the camera
        // controller holds it.
        var leaveContent = Ui<LeaveGameContent>("LeaveGameContent", prefabs);
        Button(leaveContent.transform, "Continue", leaveContent, "ContinueGame");
        Button(leaveContent.transform, "Leave", leaveContent, "LeaveGame");
        var cameraController = Ui<CameraController>("CameraController", ui);
        cameraController.cam = camera;
        cameraController.dialogWindowPrefab = window;
        cameraController.leaveAppContent = leaveContent.GetComponent<RectTransform>();
        // The camera controller's default view and the game's view are two separate ViewSpot
        // objects over the same map bounds.
        cameraController.defaultView = new ViewSpot { bounds = mapBounds };

        var game = Go<Game>("Game", null);
        var gameLoader = game.gameObject.AddComponent<GameLoader>();
        gameLoader.game = game;
        game.mapView = mapView;
        game.view = new ViewSpot { bounds = mapBounds };
        game.pricing = game.gameObject.AddComponent<Pricing>();
        // Money starts at 10 and military at 0. The two Exp curves differ only in multiplier, 10
        // against 30, with the same stageBase of 3, and each stage offset list holds a single 0.
        game.pricing.moneyAtStart = 10;
        game.pricing.militaryAtStart = 0;
        game.pricing.minMilitary = new Exp { multiplier = 10, stageBase = 3 };
        game.pricing.maxMilitary = new Exp { multiplier = 30, stageBase = 3 };
        game.pricing.moneyStageOffsets = new double[] { 0 };
        game.pricing.militaryStageOffsets = new double[] { 0 };
        game.transporterController = game.gameObject.AddComponent<TransporterController>();
        // The chained assignment gives the controller and the game the same transporter prefab.
        game.transporterController.transporterPrefab = game.transporterPrefab = BuildTransporter(prefabs);
        game.warriorController = game.gameObject.AddComponent<WarriorController>();
        game.warriorController.warriorPrefab = BuildWarrior(prefabs);
        game.birdController = game.gameObject.AddComponent<BirdController>();
        game.birdController.birdPrefab = BuildBird(prefabs);
        game.birdController.earnItemContentPrefab = BuildEarnItemContent(prefabs, window);
        game.welcomeBackPrefab = BuildWelcomeBackContent(prefabs, window);
        // This is set here rather than beside the other controller fields, because Game is created
        // after the camera controller.
        cameraController.game = game;

        var siegeView = Go<SiegeView>("Siege", null);
        game.siegeView = siegeView;
        siegeView.lblMilitary = Tm(siegeView.transform, "Military");
        siegeView.siege = Go("Army", siegeView.transform);
        siegeView.animator = Animator(siegeView.gameObject, Animation("Add"));
        var siegeCanvas = Ui<SiegeCanvas>("Canvas", siegeView.transform);
        siegeCanvas.siegeView = siegeView;
        siegeCanvas.cooldownPanel = Ui<RectTransform>("Cooldown", siegeCanvas.transform);
        siegeCanvas.lblTime = Tmp(siegeCanvas.cooldownPanel, "Time");

        var fog = Go<FogOfWar>("FogOfWar", null);
        fog.game = game;
        Go("Fog", fog.transform);

        game.battlefield = BuildBattlefield(prefabs, ui, cameraController);
        // The money and settings contents are built inline so they can receive the game and game
        // loader made above.
        BuildTopBar(ui, game, window, attackContent, BuildMoneyContent(prefabs, window, game), BuildSettingsContent(prefabs, window, game, gameLoader));
        BuildToast(ui);
        var debugBar = Ui<DebugBar>("DebugBar", ui);
        debugBar.cam = cameraController;
        debugBar.game = game;
        debugBar.content = Ui("Content", debugBar.transform);
        Button(debugBar.content.transform, "Battle", debugBar, "Battle");
        Button(debugBar.content.transform, "SwitchBack", debugBar, "SwitchBack");
        Button(debugBar.content.transform, "AddPotion", debugBar, "AddPotion");
        Ui<DummyPanel>("DummyPanel", ui);
        // The preview gets three copies of the shared blank sprite.
        Ui<IconPreview>("IconPreview", ui).icons = new[] { blank, blank, blank };
    }
}
