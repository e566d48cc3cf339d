/*
 * Builds both scenes in code and registers their builders with Engine. Build creates the UI,
 * managers, the player with its abilities, a cub prefab, cameras, the game manager's panels, the
 * shop, a debug object and a wall. Only with bots does it go on to add enemies, allies and food.
 * Small helpers create named objects, attach components and hang each ability on its own child of
 * an animal. Fields are wired right after creation, and some UI objects are shared between
 * abilities.
 */
using System;
using System.IO;
using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes of the game, built in code with the fields set as the scene files would set them:
/// "Menu" (index 0) and "Game" (index 1, the same with bots and food).
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // The balance sheets are the CSV files copied beside the program.
        if (Environment.GetEnvironmentVariable("LANRIDOR_CLOUD_DIR") == null)
            Environment.SetEnvironmentVariable("LANRIDOR_CLOUD_DIR", Path.Combine(AppContext.BaseDirectory, "cloud"));
        // One builder serves both scenes; Game differs only by what Build adds after its early
        // return.
        Engine.AddScene("Menu", () => Build(false));
        Engine.AddScene("Game", () => Build(true));
    }

    /// <summary>
    /// Parenting keeps local values, so a localPosition set afterward is relative to the parent; a
    /// null parent leaves the object at the root.
    /// </summary>
    static GameObject Obj(string name, Component parent, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (parent != null)
            g.transform.SetParent(parent.transform, false);
        return g;
    }

    /// <summary>
    /// Each call makes a fresh object holding a single T, e.g. Add&lt;Text&gt;("Money", ui) gives a
    /// "Money" child of the UI object.
    /// </summary>
    static T Add<T>(string name, Component parent = null) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>
    /// Every animal gets a gravity-free Rigidbody, a box collider, an audio source and a "Model"
    /// child carrying the Animator that Animal looks up among its children.
    /// </summary>
    static T Animal<T>(string name, Vector3 position, int side, int size, Component parent = null) where T : Animal
    {
        T animal = Add<T>(name, parent);
        animal.gameObject.AddComponent<Rigidbody>().useGravity = false;
        animal.gameObject.AddComponent<BoxCollider>();
        animal.gameObject.AddComponent<AudioSource>();
        Obj("Model", animal, typeof(Animator));
        animal.transform.position = position;
        animal.side = side;
        animal.size = size;
        return animal;
    }

    // Each ability stands on a child object of its own: an ability may switch its object off.
    static T Ability<T>(Animal animal) where T : Ability => Add<T>(typeof(T).Name, animal);

    static void Health(Animal animal, float max)
    {
        // Clip names stand as given; the clips carry no audio data of their own here.
        Health health = Ability<Health>(animal);
        health.maxValue = max;
        health.attackedSound = new AudioClip { name = "attacked" };
        health.deathSound = new AudioClip { name = "death" };
    }

    /// <summary>
    /// Bots move with MoveAbility in FixedUpdate and steer with PathFindAbility each Update; a null
    /// target leaves PathFindAbility's direction at zero, so such a bot stands still.
    /// </summary>
    static void Walker(Animal animal, Transform target, float health)
    {
        Health(animal, health);
        MoveAbility move = Ability<MoveAbility>(animal);
        move.type = PassiveAbility.RefreshType.FixedUpdate;
        move.moveSpeed = 2;
        move.rotateSpeed = 90;
        PathFindAbility path = Ability<PathFindAbility>(animal);
        path.type = PassiveAbility.RefreshType.Update;
        path.target = target;
    }

    /// <summary>
    /// Makes that many empty children named after the type plus an index: 5 for AgeAbility gives
    /// AgeAbility0 to AgeAbility4, of which SetCustom shows one.
    /// </summary>
    static CustomizeAbillity Customize<T>(Animal animal, int variants) where T : CustomizeAbillity
    {
        T customize = Ability<T>(animal);
        customize.variants = Enumerable.Range(0, variants).Select(i => Obj(typeof(T).Name + i, customize)).ToArray();
        return customize;
    }

    static WallMoveAbility WallMove(Animal animal)
    {
        WallMoveAbility wallMove = Ability<WallMoveAbility>(animal);
        wallMove.type = PassiveAbility.RefreshType.FixedUpdate;
        wallMove.moveSpeed = 3;
        wallMove.rotateSpeed = 90;
        // A mask of -1 has every bit set, so wall casts consider all layers.
        wallMove.raycastMask = -1;
        return wallMove;
    }

    static void Build(bool withBots)
    {
        // The UI root comes first because later buttons, texts and bars are parented to it.
        UIController ui = Add<UIController>("UI");
        ui.damageFader = Add<Image>("DamageFader", ui);
        ui.damageFader.color = new Color(1, 1, 1, 0);
        ui.moneyText = Add<Text>("Money", ui);
        Add<GBNHZinit>("Ads").cloudAdsId = "balance";
        Add<AdsControl>("AdsControl");
        // One mission per TaskType in enum order, each needing 3; these list positions are the
        // indices in the "mission<i>progress" keys.
        Add<MissionManager>("Missions").missions = Enum.GetValues(typeof(TaskType)).Cast<TaskType>()
            .Select(t => new Mission { type = t, count = 3 }).ToList();
        Add<BotManager>("BotManager");

        // Prefabs are assets, not scene objects: they wait under an inactive holder.
        GameObject prefabs = Obj("Prefabs", null);
        prefabs.SetActive(false);
        // The map mark template, with a Renderer child, stays inactive under the holder.
        GameObject mark = Obj("MapMark", prefabs.transform);
        Obj("Icon", mark.transform, typeof(Renderer));
        Add<GamePrefabs>("GamePrefabs").mapMark = mark;

        // The player starts at the origin on side 0 with size 2.
        Player player = Animal<Player>("Player", Vector3.zero, 0, 2);
        Transform mouth = Obj("Mouth", player).transform;
        // The mouth sits 0.5 up and 0.8 forward in the player's local space.
        mouth.localPosition = new Vector3(0, 0.5f, 0.8f);
        var trigger = Add<PlayerTriggerCollider>("Trigger", player);
        // This trigger collider is what raises PlayerTriggerCollider's enter and exit events.
        trigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        // The player's MoveAbility gets RefreshType.None, unlike the bots' FixedUpdate.
        Ability<MoveAbility>(player).type = PassiveAbility.RefreshType.None;
        WallMoveAbility wallMove = WallMove(player);
        wallMove.buttonFall = Add<Button>("FallButton", ui).gameObject;

        JumpAbility jump = Ability<JumpAbility>(player);
        jump.type = PassiveAbility.RefreshType.FixedUpdate;
        jump.perLevelMultiplier = new[] { 0.02f, 0.04f, 0.08f };
        jump.jumpButton = Add<Button>("JumpButton", ui);
        // This bar needs an Image because StatBar reads and writes its fill through one.
        jump.enemyHealthBar = Add<StatBar>("EnemyHealth", ui);
        jump.enemyHealthBar.gameObject.AddComponent<Image>();
        jump.trigger = trigger;

        GrabAbility grab = Ability<GrabAbility>(player);
        grab.triggerCollider = trigger;
        grab.mouth = mouth;
        grab.buttonCoolDown = Add<ButtonCoolDown>("GrabButton", ui);
        grab.buttonCoolDown.gameObject.AddComponent<Button>();
        grab.buttonImage = grab.buttonCoolDown.gameObject.AddComponent<Image>();
        grab.grabSprite = new Sprite { name = "grab" };
        grab.releaseSprite = new Sprite { name = "release" };
        grab.feedSprite = new Sprite { name = "feed" };

        // Attack reuses the jump's enemy bar, so both fill and show one StatBar.
        Ability<AttackAbility>(player).enemyHealthBar = jump.enemyHealthBar;
        SuperAttackAbility superAttack = Ability<SuperAttackAbility>(player);
        superAttack.triggerCollider = trigger;
        superAttack.buttonCoolDown = Add<ButtonCoolDown>("SuperAttackButton", ui);
        superAttack.buttonCoolDown.gameObject.AddComponent<Button>();

        Health(player, 100);
        Ability<Endurance>(player).maxValue = 100;
        Ability<FlightSpeedAbility>(player).currentSpeed = 8;
        Ability<FatigueAbility>(player).currentFatigue = 10;
        Ability<FlightVectorAbility>(player).currentVector = 30;
        Ability<FlightDistanceAbility>(player);
        Ability<EatAbility>(player);
        Ability<GetAllysAbility>(player);
        // Three skin variants, one per shop skin priced further down.
        CustomizeAbillity skin = Customize<CustomizeAbillity>(player, 3);
        // Customize returns the base type; the component is an AgeAbility, so the cast holds, and
        // its five variants go to Health.age.
        player.GetComponentInChildren<Health>(true).age = (AgeAbility)Customize<AgeAbility>(player, 5);

        // The cub is MakeChildAbility's prefab, kept under the inactive holder; it needs
        // ChildAbility and AllyAbility because MakeChild reads both without null checks.
        Bot cub = Animal<Bot>("Cub", Vector3.zero, 2, 1, prefabs.transform);
        cub.tag = "ally";
        Walker(cub, null, 30);
        Ability<ChildAbility>(cub);
        Ability<AllyAbility>(cub);
        MakeChildAbility makeChild = Ability<MakeChildAbility>(player);
        makeChild.childPrefab = cub;

        Camera mainCamera = Add<Camera>("Main Camera");
        mainCamera.transform.position = new Vector3(0, 20, 0);
        // An orthographic size of 10 is half the view height, so the camera sees 20 units top to
        // bottom from 20 units up.
        mainCamera.orthographicSize = 10;
        mainCamera.gameObject.AddComponent<AudioListener>();
        var limit = mainCamera.gameObject.AddComponent<CameraPositionLimit>();
        limit.limitA = Obj("LimitA", null).transform;
        // The limits span corners (-50, -50) to (50, 50), a 100 by 100 area.
        limit.limitA.position = new Vector3(-50, 0, -50);
        limit.limitB = Obj("LimitB", null).transform;
        limit.limitB.position = new Vector3(50, 0, 50);
        limit.player = player.transform;

        GameManager manager = Add<GameManager>("GameManager");
        manager.cameraMain = mainCamera;
        manager.otherCamera = Add<Camera>("Shop Camera");
        manager.otherCamera.gameObject.SetActive(false);
        manager.backgroundCamImage = Add<RawImage>("Background", ui);
        // One panel per GameState in enum order, each with a single object named state plus
        // "Panel"; Shop and Map are the two with useMainCam false.
        manager.panels = Enum.GetValues(typeof(GameManager.GameState)).Cast<GameManager.GameState>().Select(state => new GameManager.Panel
        {
            name = state.ToString(),
            state = state,
            gameObjects = new[] { Obj(state + "Panel", manager) },
            useMainCam = state != GameManager.GameState.Shop && state != GameManager.GameState.Map
        }).ToArray();
        // Indexing by (int)state relies on the states' values running 0, 1, 2 in declaration
        // order, since the array follows GetValues.
        Transform winPanel = manager.panels[(int)GameManager.GameState.Win].gameObjects[0].transform;
        // Three shown and three empty stars sit side by side under the win panel.
        manager.starsEnabled = Enumerable.Range(1, 3).Select(i => Obj("Star" + i, winPanel)).ToArray();
        manager.starsDisabled = Enumerable.Range(1, 3).Select(i => Obj("NoStar" + i, winPanel)).ToArray();
        manager.noMoneyPanel = Obj("NoMoney", manager);
        manager.noMoneyPanel.SetActive(false);
        manager.loadingPanel = Obj("Loading", manager);
        manager.infoText = Add<Text>("Info", ui);
        // Score and money share one label.
        manager.textScores = ui.moneyText;
        manager.mapMarksContainer = Obj("MapMarks", manager).transform;

        Transform shopPanel = manager.panels[(int)GameManager.GameState.Shop].gameObjects[0].transform;
        var shop = Add<ShopController>("Shop", shopPanel);
        SkinsShop skins = Add<SkinsShop>("Skins", shop);
        skins.mainShop = true;
        skins.useCloudData = true;
        skins.customize = skin;
        skins.customizeName = skin.GetType().FullName;
        // Prices 0, 100 and 300 become Skin0, Skin1 and Skin2, matching the three skin variants.
        skins.skins = new[] { 0, 100, 300 }.Select((price, i) => new SkinsShop.Skin { name = "Skin" + i, price = price }).ToArray();
        skins.templateSkin = Add<SkinShopItem>("SkinItem", Obj("Items", skins).transform);
        skins.templateSkin.priceText = Add<Text>("Price", skins.templateSkin);
        skins.templateSkin.stateText = Add<Text>("State", skins.templateSkin);
        Add<ShopItem>("AgeItem", shop).price = 50;
        // Only the Game panel starts visible; the Shop panel, with the shop inside, starts off.
        foreach (var panel in manager.panels)
            panel.gameObjects[0].SetActive(panel.state == GameManager.GameState.Game);

        var debug = Add<NotFinalVersionAddMoney>("Debug");
        debug.debugText = Add<Text>("DebugText", debug);
        debug.wallmove = wallMove;

        var wall = Add<BoxCollider>("Wall");
        // From center (0, 2, 10) and size 20x4x1 the wall spans x -10 to 10, y 0 to 4 and z 9.5 to
        // 10.5.
        wall.transform.position = new Vector3(0, 2, 10);
        wall.size = new Vector3(20, 4, 1);
        // The menu scene ends here.
        if (!withBots)
            return;

        // The deer, on side 2 with no target, stands still.
        Walker(Animal<Bot>("Deer", new Vector3(5, 0, 5), 2, 1), null, 50);
        // Side 1 hunters: the wolf follows the player, and below, the larger bear does too, with a
        // boss ability and 300 health.
        Bot wolf = Animal<Bot>("Wolf", new Vector3(-8, 0, 6), 1, 2);
        Walker(wolf, player.transform, 100);
        wolf.mustLookOnTarget = true;
        Ability<AgressiveAbility>(wolf);
        Bot bear = Animal<Bot>("Bear", new Vector3(10, 0, -10), 1, 3);
        Walker(bear, player.transform, 300);
        Ability<AgressiveAbility>(bear);
        Ability<BossAbility>(bear);
        // The kid starts on the player's side as an ally tied to the player's MakeChildAbility,
        // with the fields set directly rather than through SetAlly.
        Bot kid = Animal<Bot>("Kid", new Vector3(-2, 0, -2), 0, 1);
        kid.tag = "ally";
        Walker(kid, player.transform, 30);
        Ability<ChildAbility>(kid).parent = makeChild;
        Ability<AllyAbility>(kid).isAlly = true;
        GhostAlly ghost = Animal<GhostAlly>("Ghost", new Vector3(3, 0, -3), 0, 1);
        ghost.tag = "ally";
        // Kostil is an empty child object.
        ghost.kostil = Obj("Kostil", ghost);
        Health(ghost, 50);
        WallMove(ghost);
        Ability<PathFindAbility>(ghost);
        Ability<AllyAbility>(ghost);

        // The berry lies 1.5 ahead of the player's start, and the melon 2 further to the side.
        Food("Berry", 1, new Vector3(0, 0, 1.5f));
        Food("Melon", 3, new Vector3(2, 0, 1.5f));
    }

    /// <summary>
    /// Food gets its size, the "food" tag and a solid box collider, which Food.SetTrigger switches
    /// while carried.
    /// </summary>
    static void Food(string name, int size, Vector3 position)
    {
        Food food = Add<Food>(name);
        food.size = size;
        food.tag = "food";
        food.transform.position = position;
        food.gameObject.AddComponent<BoxCollider>();
    }
}
