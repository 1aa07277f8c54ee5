/*
 * Each builder below creates one part from the helpers in Scene.cs, fills that part's public
 * fields with the children it makes, and returns the component so that Build or another builder
 * can store it in further fields. Prefab parts go under the prefabs transform that Build passes
 * in. Cities and the obstacle go under the map's story line at PoiPosition of their point index,
 * and battle and bar parts go under the UI root. Buttons reach their handlers by method name on
 * the target component, so a renamed handler must also be renamed in its string here. Object names
 * also matter to Device.Find, which matches path endings, and to Device.Show, which prints them.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's parts: the points of the map and the prefabs, each under an inactive root so that
/// only their clones wake and update.
/// </summary>
public static partial class Scene {
    /// <summary>
    /// This one window is handed to every builder that takes a window and to the camera controller,
    /// so its Title, Content and Close children form the layout that all those dialogs share.
    /// </summary>
    private static Window BuildWindow(Transform prefabs) {
        var window = Ui<Window>("Window", prefabs);
        window.lblTitle = Tmp(window.transform, "Title");
        window.content = Ui<RectTransform>("Content", window.transform);
        window.cmdClose = Button(window.transform, "Close", window, "Close");
        return window;
    }

    private static void BuildCity(string name, int poi, Transform storyLine, Window window, AttackContent attackContent,
            UpgradeContent upgradeContent, GovernorContent governorContent, FlyingObject flyingGold) {
        // PoiPosition places the view on the story line. For example, poi 2 puts the city at (-1,
        // 6, 0).
        var view = Go<CityView>(name, storyLine, PoiPosition(poi));
        view.castle = Go("Castle", view.transform);
        // The castle gets a single Conquer clip with the default half-second length and no event.
        Animator(view.castle, Animation("Conquer"));
        view.lblMoney = Tm(view.transform, "Money");
        view.lblIndex = Tm(view.transform, "Index");

        // The window and the three content prefabs are shared, not copied: every city canvas keeps
        // references to the same objects.
        var canvas = Ui<CityCanvas>("Canvas", view.transform);
        var t = canvas.transform;
        canvas.cityView = view;
        canvas.windowPrefab = window;
        canvas.attackContentPrefab = attackContent.GetComponent<RectTransform>();
        canvas.govenorContentPrefab = governorContent;

        var upgrade = Ui<CityUpgradeButton>("Upgrade", t);
        // The upgrade object is both the clickable button and the CityUpgradeButton that handles
        // it, so ShowUpgradeWindow is called on the upgrade component, while the canvas only
        // stores the Button in cmdUpgrade.
        canvas.cmdUpgrade = ButtonOn(upgrade.gameObject, upgrade, "ShowUpgradeWindow");
        upgrade.cityView = view;
        upgrade.windowPrefab = window;
        upgrade.upgradeContentPrefab = upgradeContent.GetComponent<RectTransform>();
        upgrade.moneyPanel = Ui<RectTransform>("MoneyPanel", upgrade.transform);
        upgrade.lblMoneyLevel = Tmp(upgrade.moneyPanel, "MoneyLevel");
        upgrade.arrowMoney = Ui<RectTransform>("MoneyArrow", upgrade.moneyPanel);
        upgrade.lblMilitaryLevel = Tmp(upgrade.transform, "MilitaryLevel");
        upgrade.arrowMilitary = Ui<RectTransform>("MilitaryArrow", upgrade.transform);
        canvas.upgradeMarker = Marker(upgrade.transform);

        canvas.cmdAttack = Button(t, "Attack", canvas, "ShowAttackWindow");
        Animator(canvas.cmdAttack.gameObject, Animation("Normal"), Animation("Pressed"));
        canvas.attackMarker = Marker(canvas.cmdAttack.transform);

        canvas.recruitingIndicator = Ui<Image>("Recruiting", t);
        canvas.recruitingIndicatorCircle = Ui<Image>("Circle", canvas.recruitingIndicator.transform);
        canvas.recruitingIndicatorCountLabel = Tmp(canvas.recruitingIndicator.transform, "Count");

        var governorButton = Ui<GovernorButton>("Governor", t);
        // The button sits on the GovernorButton object, but its click goes to the canvas's
        // ShowGovenorWindow. The GovernorButton component receives the city view, its two images
        // and its time text instead.
        canvas.governorButton = ButtonOn(governorButton.gameObject, canvas, "ShowGovenorWindow");
        governorButton.cityView = view;
        governorButton.notAssignedImage = Ui<Image>("NotAssigned", governorButton.transform);
        governorButton.assignedImage = Ui<Image>("Assigned", governorButton.transform);
        governorButton.timeText = Tmp(governorButton.transform, "Time");
        canvas.governorMarker = Marker(governorButton.transform);
        canvas.governorActionButton = Button(t, "GovernorAction", canvas, "ActivateGovernor");
        canvas.governorActionMarker = Marker(canvas.governorActionButton.transform);
        canvas.transporterTriggerButton = Button(t, "Transport", canvas, "TriggerTransporter");

        // Only City 0 gets a logger, because Build's name list calls BuildCity with poi 0 just
        // once, for its first entry.
        if (poi == 0) {
            var logger = Go<Logger>("Logger", view.transform);
            logger.cityView = view;
            logger.marker = Marker(logger.transform);
            ButtonOn(logger.gameObject, logger, "OnClick");
            // Chop is half a second long and fires OnIncome a quarter second in, on the logger's
            // own object. The axe is given this same animator rather than one of its own.
            Animator(logger.gameObject, Animation("Normal"), Animation("Chop", .5f, "OnIncome", .25f));
            logger.axe = Go<Axe>("Axe", logger.transform);
            logger.axe.animator = logger.GetComponent<Animator>();
            logger.moneySource = logger.transform;
            // The sink is a child of the city view placed one unit up. For City 0 at (-1, 0, 0),
            // it lies at (-1, 1, 0) in world space.
            logger.moneySink = Go("MoneySink", view.transform).transform;
            logger.moneySink.localPosition = new Vector3(0, 1, 0);
            logger.flyingGold = flyingGold;
        }
    }

    /// <summary>
    /// The obstacle takes a point index just as a city does, so the ways on either side of it end
    /// and start at its position.
    /// </summary>
    private static void BuildObstacle(string name, int poi, Transform storyLine) {
        var view = Go<ObstacleView>(name, storyLine, PoiPosition(poi));
        view.sprite = Go<SpriteRenderer>("Intact", view.transform);
        view.spriteRemoved = Go<SpriteRenderer>("Removed", view.transform);
        var canvas = Ui<ObstacleCanvas>("Canvas", view.transform);
        canvas.obstacleView = view;
        canvas.cmdUnlock = Button(canvas.transform, "Unlock", canvas, "TryToUnlock");
        canvas.lblPrice = Tmp(canvas.transform, "Price");
        canvas.unlockingPanel = Ui<RectTransform>("Unlocking", canvas.transform);
        canvas.lblEfficiency = Tmp(canvas.unlockingPanel, "Efficiency");
        canvas.progEfficiency = ProgressBar(canvas.unlockingPanel, "EfficiencyBar");
        canvas.panelRemainingTime = Ui<RectTransform>("RemainingTime", canvas.unlockingPanel);
        canvas.lblRemainingTime = Tmp(canvas.panelRemainingTime, "Time");
        canvas.insufficientMilitaryPanel = Ui<RectTransform>("InsufficientMilitary", canvas.transform);
        // This panel's text is fixed here, and no field keeps the label.
        Label(canvas.insufficientMilitaryPanel, "Text").text = "Insufficient military";
    }

    /// <summary>
    /// It is built once and shared: each city canvas keeps its RectTransform, and the top bar keeps
    /// the component itself.
    /// </summary>
    private static AttackContent BuildAttackContent(Transform prefabs) {
        var content = Ui<AttackContent>("AttackContent", prefabs);
        var t = content.transform;
        content.lblMilitary = Label(t, "Military");
        content.lblMinMilitary = Label(t, "MinMilitary");
        content.lblMaxMilitary = Label(t, "MaxMilitary");
        content.lblProbability = Label(t, "Probability");
        content.lblCooldown = Label(t, "Cooldown");
        // TryToAttackClick goes on an EventTrigger, which Device.Click invokes on every tap.
        // TryToAttack is on onClick, which runs only while the button is interactable.
        content.cmdAttack = Button(t, "Attack", content, "TryToAttack", "TryToAttackClick");
        content.marker = Marker(content.cmdAttack.transform);
        return content;
    }

    /// <summary>
    /// Both the income panel and the military panel put their new level, price and marker under
    /// their button, so these sit inside the tappable object.
    /// </summary>
    private static UpgradeContent BuildUpgradeContent(Transform prefabs) {
        var content = Ui<UpgradeContent>("UpgradeContent", prefabs);
        content.homePanel = Ui<RectTransform>("Home", content.transform);
        Label(content.homePanel, "Text").text = "Your home city";
        var income = Ui<IncomeUpgradePanel>("Income", content.transform);
        income.lblInfo = Label(income.transform, "Info");
        income.lblIncome = Label(income.transform, "Income");
        // As with the attack button, UpgradeMoneyClick answers a tap even on a disabled button,
        // while UpgradeMoney needs it interactable.
        income.cmdUpgradeIncome = Button(income.transform, "Upgrade", income, "UpgradeMoney", "UpgradeMoneyClick");
        income.lblNewLevel = Tmp(income.cmdUpgradeIncome.transform, "NewLevel");
        income.lblPrice = Tmp(income.cmdUpgradeIncome.transform, "Price");
        income.marker = Marker(income.cmdUpgradeIncome.transform);
        var military = Ui<MilitaryUpgradePanel>("Military", content.transform);
        military.lblInfo = Label(military.transform, "Info");
        military.cmdRecruit = Button(military.transform, "Recruit", military, "BuyWarrior", "BuyWarriorClick");
        military.lblNewLevel = Tmp(military.cmdRecruit.transform, "NewLevel");
        military.lblPrice = Tmp(military.cmdRecruit.transform, "Price");
        military.marker = Marker(military.cmdRecruit.transform);
        return content;
    }

    /// <summary>
    /// The entry built under Entries becomes entryPrefab. Because it is a child of this content, it
    /// lies inside the content itself rather than directly under the prefab root.
    /// </summary>
    private static GovernorContent BuildGovernorContent(Transform prefabs, Window window) {
        var content = Ui<GovernorContent>("GovernorContent", prefabs);
        var t = content.transform;
        content.windowPrefab = window;
        content.hireButton = Button(t, "Hire", content, "Hire", "HireClick");
        content.hireText = Tmp(content.hireButton.transform, "Text");
        content.hirePriceText = Tmp(content.hireButton.transform, "Price");
        content.hireMarker = Marker(content.hireButton.transform);
        content.currentContent = Ui<RectTransform>("Current", t);
        content.noCurrentContent = Ui<RectTransform>("NoCurrent", t);
        Label(content.noCurrentContent, "Text").text = "No governor assigned";
        content.listParent = Ui<RectTransform>("List", t);
        content.listContent = Ui<RectTransform>("Entries", content.listParent);
        content.noGovernorsContent = Ui<RectTransform>("NoGovernors", t);
        Label(content.noGovernorsContent, "Text").text = "No unassigned governors";
        var entry = Ui<GovernorEntry>("Entry", content.listContent);
        entry.governorContent = content;
        entry.text = Tmp(entry.transform, "Text");
        // Assign and Unassign each also carry a click handler, so AssignClick or UnassignClick
        // receives a tap even when its button is disabled.
        entry.assignButton = Button(entry.transform, "Assign", entry, "Assign", "AssignClick");
        entry.unassignButton = Button(entry.transform, "Unassign", entry, "Unassign", "UnassignClick");
        // The Activate clip has no event. The entry keeps its animator in a field.
        entry.animator = Animator(entry.gameObject, Animation("Activate"));
        content.entryPrefab = entry;
        return content;
    }

    private static EarnItemContent BuildEarnItemContent(Transform prefabs, Window window) {
        var content = Ui<EarnItemContent>("EarnItemContent", prefabs);
        content.windowPrefab = window;
        content.text = Label(content.transform, "Text");
        content.text.text = "Watch an ad to earn";
        content.icon = Ui<Image>("Icon", content.transform);
        content.iconText = Label(content.icon.transform, "Text");
        // ShowAd is paired with ShowAdClick, so the click handler runs on every tap and ShowAd
        // runs only when the button is interactable.
        content.showAdButton = Button(content.transform, "ShowAd", content, "ShowAd", "ShowAdClick");
        return content;
    }

    private static WelcomeBackContent BuildWelcomeBackContent(Transform prefabs, Window window) {
        var content = Ui<WelcomeBackContent>("WelcomeBackContent", prefabs);
        content.windowPrefab = window;
        content.text = Label(content.transform, "Text");
        content.text.text = "While you were away your cities earned";
        content.lblAmount = Label(content.transform, "Amount");
        // DoubleIt uses the same ShowAd and ShowAdClick pair as the earn-item content.
        content.cmdDoubleIt = Button(content.transform, "DoubleIt", content, "ShowAd", "ShowAdClick");
        // No field keeps TakeIt, so it is found by its name, for example through Device.Find.
        Button(content.transform, "TakeIt", content, "TakeIt");
        return content;
    }

    /// <summary>
    /// The content receives the Game directly, along with the shared window.
    /// </summary>
    private static MoneyContent BuildMoneyContent(Transform prefabs, Window window, Game game) {
        var content = Ui<MoneyContent>("MoneyContent", prefabs);
        content.windowPrefab = window;
        content.game = game;
        content.label = Label(content.transform, "Text");
        return content;
    }

    private static SettingsContent BuildSettingsContent(Transform prefabs, Window window, Game game, GameLoader gameLoader) {
        var content = Ui<SettingsContent>("SettingsContent", prefabs);
        var t = content.transform;
        content.game = game;
        content.gameLoader = gameLoader;
        content.windowPrefab = window;
        content.textVersion = Label(t, "Version");
        content.textGUID = Label(t, "GUID");
        content.toggleFOW = Toggle(t, "FogOfWar");
        content.toggleMusic = Toggle(t, "Music");
        Button(t, "Feedback", content, "SendFeedback");
        // Two handlers sit on the same onClick, both on the game loader: Reset is registered first
        // and ReloadScene second.
        var reset = Button(t, "Reset", gameLoader, "Reset");
        reset.onClick.AddPersistentListener(gameLoader, "ReloadScene");

        // The debug panel is built under the settings content and stored twice: in
        // content.DebugPanel, and as a RectTransform in the enabler.
        var debug = content.DebugPanel = Ui<DebugPanel>("DebugPanel", t);
        debug.poiLevel = Tmp(debug.transform, "OwnedIndex");
        // Minus and Plus call the same ChangeMaxOwnedPOI and differ only in the integer argument
        // they pass, -1 or +1.
        Button(debug.transform, "Minus", debug, "ChangeMaxOwnedPOI", null, -1);
        Button(debug.transform, "Plus", debug, "ChangeMaxOwnedPOI", null, 1);
        Button(debug.transform, "UnlockTimers", debug, "UnlockTimers");
        debug.toggleAutoSave = Toggle(debug.transform, "AutoSave");
        debug.toggleMoreIncome = Toggle(debug.transform, "MoreIncome");
        debug.closeButton = Button(debug.transform, "Close", debug, "Close");

        // Three unmarked buttons: the presses 0,2,0,2,0,2 show the debug panel.
        var enabler = Ui<DebugPanelEnabler>("DebugEnabler", t);
        enabler.debugPanel = debug.GetComponent<RectTransform>();
        // Button i passes the integer i to ButtonPressed. For example, Button2 sends 2.
        for (int i = 0; i < 3; i++) Button(enabler.transform, "Button" + i, enabler, "ButtonPressed", null, i);
        return content;
    }

    /// <summary>
    /// The bird object itself is the tap target (OnTap) and holds the marker. The animator sits on
    /// the Body child with a two-second Click clip that has no event.
    /// </summary>
    private static Bird BuildBird(Transform prefabs) {
        var bird = Go<Bird>("Bird", prefabs);
        ButtonOn(bird.gameObject, bird, "OnTap");
        bird.bird = Go("Body", bird.transform).transform;
        bird.animator = Animator(bird.bird.gameObject, Animation("Click", 2));
        bird.holder = Go("Holder", bird.bird).transform;
        // The item sprite hangs under Holder inside Body, so it moves with the body.
        bird.spriteRenderer = Go<SpriteRenderer>("Item", bird.holder);
        bird.marker = Marker(bird.transform);
        return bird;
    }

    private static Transporter BuildTransporter(Transform prefabs) {
        // Build gives this one prefab both to the transporter controller and to Game.
        var transporter = Go<Transporter>("Transporter", prefabs);
        transporter.lblMoney = Tm(transporter.transform, "Money");
        transporter.character = Go("Character", transporter.transform);
        transporter.bag = Go("Bag", transporter.character.transform);
        transporter.animator = Animator(transporter.character, Animation("Walk"));
        return transporter;
    }

    private static Warrior BuildWarrior(Transform prefabs) {
        var warrior = Go<Warrior>("Warrior", prefabs);
        warrior.lblMilitry = Tm(warrior.transform, "Military");
        warrior.character = Go("Character", warrior.transform);
        warrior.animator = Animator(warrior.character, Animation("Walk"));
        return warrior;
    }

    /// <summary>
    /// The unit carries two rigs, Rig and EnemyRig, both made by Rig below with the same clips. Its
    /// damage text and health bar both point back at the unit.
    /// </summary>
    private static WarriorUnit BuildWarriorUnit(Transform prefabs) {
        var unit = Go<WarriorUnit>("WarriorUnit", prefabs);
        unit.gameObject.AddComponent<RectTransform>();
        unit.character = Rig(unit.transform, "Rig");
        unit.enemyCharacter = Rig(unit.transform, "EnemyRig");
        unit.text = Tm(unit.transform, "Military");
        var damage = Ui<WarriorDamageText>("DamageText", unit.transform);
        damage.warrior = unit;
        // speed points straight up the y axis and has length 1.
        damage.speed = new Vector3(0, 1, 0);
        damage.prefabDamage = Tmp(damage.transform, "Damage");
        damage.prefabHeal = Tmp(damage.transform, "Heal");
        var healthBar = Ui<WarriorUnitHealthBar>("HealthBar", unit.transform);
        healthBar.warrior = unit;
        healthBar.healthBar = Ui<HealthBar>("Bar", healthBar.transform);
        healthBar.healthBar.progressBar = ProgressBar(healthBar.healthBar.transform, "Progress");
        return unit;
    }

    /// <summary>A warrior rig: its "Attack" animation lands the hit through the OnHit event.</summary>
    private static Transform Rig(Transform parent, string name) {
        // Both rigs are BlueWarrior objects. Attack is 0.4 s long and fires OnHit at 0.2 s,
        // halfway through. Dead has the default half second and no event.
        var rig = Go<BlueWarrior>(name, parent);
        Animator(rig.gameObject, Animation("Attack", .4f, "OnHit", .2f), Animation("Dead"));
        return rig.transform;
    }

    private static Battlefield BuildBattlefield(Transform prefabs, Transform ui, CameraController cameraController) {
        // The battlefield stands at x = 20, away from the map, whose bounds span x from -3 to 3.
        // Its own ViewSpot uses the 8 by 10 collider as its bounds.
        var battlefield = Go<Battlefield>("Battlefield", null, new Vector3(20, 0, 0));
        var bounds = battlefield.gameObject.AddComponent<BoxCollider2D>();
        bounds.size = new Vector2(8, 10);
        battlefield.view = new ViewSpot { bounds = bounds };
        battlefield.warriorPrefab = BuildWarriorUnit(prefabs);
        battlefield.spawnPoint = Go("SpawnPoint", battlefield.transform).transform;
        // With the battlefield at x = 20, spawnPoint lies at world x = 18 and enemySpawnPoint at x
        // = 22.
        battlefield.spawnPoint.localPosition = new Vector3(-2, 0, 0);
        battlefield.enemySpawnPoint = Go("EnemySpawnPoint", battlefield.transform).transform;
        battlefield.enemySpawnPoint.localPosition = new Vector3(2, 0, 0);
        battlefield.castle = Go("CastleHolder", battlefield.transform).transform;
        battlefield.cam = cameraController;

        // The battle canvas goes under the UI root, not under the battlefield, and is kept in
        // battlefield.canvas.
        var canvas = battlefield.canvas = Ui<RectTransform>("BattleCanvas", ui);
        var hpBar = Ui<HPBar>("HPBar", canvas);
        hpBar.battlefield = battlefield;
        hpBar.ownHealth = HealthPanel(hpBar.transform, "Own");
        hpBar.enemyHealth = HealthPanel(hpBar.transform, "Enemy");
        var bar = Ui<BattleBar>("BattleBar", canvas);
        bar.battlefield = battlefield;
        // Heal and Flee call the battlefield directly, not the bar.
        bar.buttonHealPotions = Button(bar.transform, "Heal", battlefield, "HealAll");
        bar.textHealPostions = Tmp(bar.buttonHealPotions.transform, "Text");
        Button(bar.transform, "Flee", battlefield, "Flee");
        var banner = Ui<BattleWaitingBanner>("Banner", canvas);
        banner.battlefield = battlefield;
        banner.bg = Ui<Image>("Background", banner.transform);
        banner.banner = Ui<Image>("Banner", banner.transform);
        banner.text = Tmp(banner.transform, "Count");
        return battlefield;
    }

    private static void BuildTopBar(Transform ui, Game game, Window window, AttackContent attackContent, MoneyContent moneyContent, SettingsContent settingsContent) {
        var topBar = Ui<TopBar>("TopBar", ui);
        var t = topBar.transform;
        topBar.game = game;
        topBar.windowPrefab = window;
        topBar.attackContentPrefab = attackContent;
        topBar.moneyContentPrefab = moneyContent;
        // The Money and Military labels are Text children of their buttons. The top bar keeps the
        // labels, while the buttons route taps to ShowMoneyWindow and ShowAttackWindow.
        topBar.lblMoney = Tmp(Button(t, "Money", topBar, "ShowMoneyWindow").transform, "Text");
        topBar.lblMilitary = Tmp(Button(t, "Military", topBar, "ShowAttackWindow").transform, "Text");
        topBar.lblDiamonds = Tmp(t, "Diamonds");
        topBar.militaryProgressBar = ProgressBar(t, "MilitaryProgress");
        // Menu calls Show on the settings content held under the inactive prefab root, the same
        // instance that Build passed in.
        Button(t, "Menu", settingsContent, "Show");
    }

    private static void BuildToast(Transform ui) {
        var toast = Ui<Toast>("Toast", ui);
        var t = toast.transform;
        toast.toastText = Tmp(t, "Text");
        // The text and the icon each get an animator with a two-second Show clip that has no
        // event.
        toast.toastAnimator = Animator(toast.toastText.gameObject, Animation("Show", 2));
        toast.iconImage = Ui<Image>("Icon", t);
        toast.iconTitle = Tmp(toast.iconImage.transform, "Title");
        toast.iconText = Tmp(toast.iconImage.transform, "Text");
        toast.iconAnimator = Animator(toast.iconImage.gameObject, Animation("Show", 2));
        // Victory and defeat use the shared blank sprite, and each sound below is a new clip with
        // its own name.
        toast.victoryIcon = blank;
        toast.defeatIcon = blank;
        toast.errorSound = Clip("error");
        toast.infoSound = Clip("info");
        toast.itemSound = Clip("item");
    }
}
