// The example host's scene: creates the game's objects and components and wires them as the
// game's Unity scene would (fields set as the Inspector would, buttons pointed at their handlers).
// Prefabs are kept aside under an inactive holder; the placeholder art is blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds the components that Host and the wiring below need to reach. An instance is made only
/// through Build, which fills every public field.
/// </summary>
public class Scene
{
    /// <summary>
    /// Created inactive and activated only as the last step of BuildAll. Components added beneath
    /// it therefore do not wake until every field below has been assigned.
    /// </summary>
    public GameObject root;
    /// <summary>
    /// A separate inactive object at the top level, not under root. Activating root does not wake
    /// it, so the templates kept here stay dormant.
    /// </summary>
    public Transform prefabs;
    public GameController game;
    public SliderController slider;
    public CharacterPhysicsController gnome;
    public CoinsCounterController coinsCounter;
    public BoxCollectorController boxCollector;
    public PopupScreensController popups;
    public LanguageManager languageManager;
    public DailyTasksManager tasksManager;
    public SettingsController settings;
    public CaptionsScroller captions;
    public WelcomeScreenController welcome;
    public TutorialController tutorial;
    public IAPManager iapManager;
    public AudioMixer fxMixer;
    public AudioMixer musicMixer;

    /// <summary>
    /// Gathers every AutoLocalizable made by Label. It is copied into languageManager.autoLocalize
    /// at the end of BuildAll, so a keyed label must be created before that copy.
    /// </summary>
    readonly List<AutoLocalizable> localized = new List<AutoLocalizable>();
    /// <summary>
    /// A cache keyed by name: asking twice for "ground" returns the same Sprite object. Both the
    /// background renderer and normalBackground receive that one instance.
    /// </summary>
    readonly Dictionary<string, Sprite> art = new Dictionary<string, Sprite>();

    // Blank placeholder art, one sprite per name.
    Sprite Art(string name)
    {
        if (!art.ContainsKey(name))
        {
            // A 1x1 texture covering the whole rect, with its pivot at the centre.
            Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            s.name = name;
            art[name] = s;
        }
        return art[name];
    }

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false, x and y are local to the parent. A null parent puts the
        // object at the top level of the scene.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 40)
    {
        // Created with a RectTransform so that anchoredPosition and sizeDelta apply. Without
        // explicit sizes it is 100 by 40.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        RectTransform rt = (RectTransform)go.transform;
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return go;
    }

    static GameObject Off(GameObject go)
    {
        // Deactivates the object and returns the same object, so it can wrap a creating call.
        // Components added afterwards stay dormant until an ancestor path becomes active.
        go.SetActive(false);
        return go;
    }

    // A text; with a key, it is localized by the LanguageManager (scene texts only).
    Text Label(string name, Transform parent, string key = null, string text = "")
    {
        GameObject go = Ui(name, parent);
        Text t = go.AddComponent<Text>();
        t.text = text;
        if (key != null)
        {
            // Only keyed labels get an AutoLocalizable and join the localized list. Labels without
            // a key keep the text passed in, which is empty by default.
            AutoLocalizable loc = go.AddComponent<AutoLocalizable>();
            loc.localizationKey = key;
            localized.Add(loc);
        }
        return t;
    }

    Button Btn(string name, Transform parent, UnityAction action)
    {
        // Creates a default 100x40 UI object and makes it a button with Press.
        return Press(Ui(name, parent), action);
    }

    // Makes go a button with its image, pointed at its handler, that pulses when pressed.
    Button Press(GameObject go, UnityAction action)
    {
        // The action is bound as the button is built, so the component whose handler it is must
        // already exist. This is why each screen's component is added before its buttons.
        Image image = go.AddComponent<Image>();
        image.sprite = Art("button");
        Button b = go.AddComponent<Button>();
        // Assigning b.image makes the Button's colour transitions act on this Image. Every button
        // shares the single "button" placeholder sprite.
        b.image = image;
        b.onClick.AddListener(action);
        go.AddComponent<ButtonClickAnimation>();
        return b;
    }

    Image Img(string name, Transform parent, string sprite = null)
    {
        Image i = Ui(name, parent).AddComponent<Image>();
        // A null sprite name leaves the Image without a sprite instead of creating a placeholder.
        i.sprite = sprite == null ? null : Art(sprite);
        return i;
    }

    SpriteRenderer Sprite2D(GameObject go, string sprite)
    {
        SpriteRenderer r = go.AddComponent<SpriteRenderer>();
        r.sprite = Art(sprite);
        return r;
    }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger, float offsetY = 0)
    {
        BoxCollider2D c = go.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        // The offset moves the box only along y. A negative offsetY lowers it under the object's
        // pivot.
        c.offset = new Vector2(0, offsetY);
        c.isTrigger = trigger;
        return c;
    }

    static Rigidbody2D Body(GameObject go, bool kinematic, float gravityScale = 1)
    {
        Rigidbody2D b = go.AddComponent<Rigidbody2D>();
        b.isKinematic = kinematic;
        b.gravityScale = gravityScale;
        // Every body gets mass 1. Only the kinematic flag and gravity scale differ between
        // callers.
        b.mass = 1;
        return b;
    }

    static AudioSource Sound(GameObject go)
    {
        return go.AddComponent<AudioSource>();
    }

    static Animator Anim(GameObject go)
    {
        return go.AddComponent<Animator>();
    }

    public static Scene Build()
    {
        Scene s = new Scene();
        s.BuildAll();
        return s;
    }

    void BuildAll()
    {
        // Root and prefabs both start inactive. Only root is switched on at the end, so everything
        // under prefabs stays a template.
        root = Off(new GameObject("Scene"));
        prefabs = Off(Obj("Prefabs", null)).transform;
        Transform r = root.transform;

        GameObject cam = Obj("Main Camera", r);
        cam.tag = "MainCamera";
        Camera camera = cam.AddComponent<Camera>();
        // An orthographic size of 5 shows 10 world units of height. An aspect of 0.5625 (9/16)
        // makes the view 5.625 units wide, so the view spans y -5..5 around the camera at the
        // origin.
        camera.orthographicSize = 5;
        camera.aspect = 0.5625f;
        Obj("EventSystem", r).AddComponent<EventSystem>();

        // Managers
        // The language manager starts first, as the texts of the others' Start come from it.
        languageManager = Obj("LanguageManager", r).AddComponent<LanguageManager>();
        game = Obj("GameController", r).AddComponent<GameController>();
        tasksManager = Obj("DailyTasksManager", r).AddComponent<DailyTasksManager>();
        // The lifetime of daily tasks, in hours, as the Inspector would set it.
        tasksManager.taskLifeTimeHours = 24;
        AdsManager ads = Obj("AdsManager", r).AddComponent<AdsManager>();
        iapManager = Obj("IAPManager", r).AddComponent<IAPManager>();
        SocialManager social = Obj("SocialManager", r).AddComponent<SocialManager>();
        // Both platforms get the same GPGSIds leaderboard constant.
        social.androidLeaderboardId = GPGSIds.leaderboard_best_diggers;
        social.iOSLeaderboardId = GPGSIds.leaderboard_best_diggers;
        SharingManager sharing = Obj("SharingManager", r).AddComponent<SharingManager>();
        FBManager fb = Obj("FBManager", r).AddComponent<FBManager>();
        // The Facebook manager is linked to the sharing manager created just above, so the order
        // of these two lines matters.
        fb.sharingManager = sharing;
        RateApp rate = Obj("RateApp", r).AddComponent<RateApp>();
        rate.appId = "1000000000";

        // World: background container, character, triggers, coin counter, box collector, play button
        game.backgroundContainer = Obj("Backgrounds", r).transform;
        // The scope trigger starts inactive. It is handed to the game controller later, through
        // game.scopeTrigger.
        GameObject scope = Off(Obj("ScopeTrigger", r, 0, -1));
        Box(scope, 0.2f, 0.2f, true);
        GameObject next = Obj("NextBlockTrigger", r, 0, -3);
        // The tag is set before the controller is added. The object stays active, as a 0.2 by 0.2
        // trigger three units below the origin.
        next.tag = "NextBlockTrigger";
        Box(next, 0.2f, 0.2f, true);
        next.AddComponent<NextBlockTriggerController>();
        // A 10 by 1 trigger centred at y 9 spans y 8.5..9.5, which lies above the camera's view of
        // y -5..5.
        Box(Obj("BackgroundDestroyer", r, 0, 9), 10, 1, true);
        // Sits at the same x of 1.5 as the Play object but five units lower, at y -4.
        Box(Obj("PlayButtonStop", r, 1.5f, -4), 1, 0.5f, true);

        GameObject counterObj = Obj("CoinsCounter", r, -2, 4.5f);
        coinsCounter = counterObj.AddComponent<CoinsCounterController>();
        Anim(counterObj);
        // The counter's trigger box is 0.6 units square, like the box collector's.
        Box(counterObj, 0.6f, 0.6f, true);
        coinsCounter.coinsText = Label("Coins", counterObj.transform);
        coinsCounter.countInterval = 0.02f;
        coinsCounter.coinAudio = Sound(counterObj);

        GameObject collectorObj = Obj("BoxCollector", r, 2, 4.5f);
        boxCollector = collectorObj.AddComponent<BoxCollectorController>();
        Box(collectorObj, 0.6f, 0.6f, true);
        boxCollector.sprite = Sprite2D(collectorObj, "box");
        boxCollector.sprite.enabled = false;
        // Label builds the text, Off hides its object, and GetComponent returns the same Text. The
        // same pattern hands over other hidden texts and images below.
        boxCollector.text = Off(Label("BoxCollected", collectorObj.transform, "box.collected").gameObject).GetComponent<Text>();
        boxCollector.image = Off(Img("BoxIcon", collectorObj.transform, "box").gameObject).GetComponent<Image>();

        GameObject playObj = Obj("Play", r, 1.5f, 1);
        PlayButtonController play = playObj.AddComponent<PlayButtonController>();
        play.gameController = game;
        // The Play object is a kinematic physics body with a trigger box and also a pressable
        // button, through Press on the same object.
        Body(playObj, true);
        Box(playObj, 1, 0.5f, true);
        Press(playObj, play.onClick);
        game.playButton = playObj;
        // Runs after the play button is linked. It sets game.character and game.shovelController,
        // which BuildPopups later reads.
        BuildCharacter(r, scope);

        // UI
        GameObject canvasObj = Ui("MainCanvas", r, 0, 0, 1080, 1920);
        Canvas mainCanvas = canvasObj.AddComponent<Canvas>();
        GraphicRaycaster raycaster = canvasObj.AddComponent<GraphicRaycaster>();
        Transform ui = canvasObj.transform;
        // BuildUi also builds the popups, so it must run before the lines below that hand popups
        // to the ads manager, the IAP manager and the box collector. Before it runs, that field is
        // still null.
        BuildUi(ui, mainCanvas, raycaster, ads, social, fb, sharing, rate);

        // Prefabs and the game controller's links
        game.backgroundPrefab = BuildBackground();
        game.roomPrefab = BuildRoom();
        GameObject marker = Ui("BestScore", prefabs);
        marker.AddComponent<Text>().text = "best";
        game.bestScoreMarkerPrefab = marker;
        // Tuning values for the game controller, set as the Inspector would set them. Their
        // meaning lies in GameController.
        game.backgroundOffset = -10;
        game.stepCount = 5;
        game.stepTime = 0.3f;
        game.tagetWidthRelative = 1;
        game.sliderWidthRelative = 1;
        game.spawnZoneSizeRelative = 0.9f;
        game.speedRelative = 1;
        game.passesToFail = 4;
        game.startPosition = 1;
        game.counterValue = 5;
        game.scopeTrigger = scope;
        game.coinsIcon = counterObj.transform;
        game.coinsCounter = coinsCounter;
        game.coinIntervalFrom = 2;
        game.coinIntervalTo = 5;
        game.dailyTasksManager = tasksManager;
        game.logoDisplayTime = 1;
        game.boxRandomInterval = 2;
        game.boxBlockFrom = 2;
        game.boxBlockTo = 6;
        game.boxCollector = boxCollector;
        game.adsManager = ads;
        // An empty decal sprite list, so no extra decal sprites are offered.
        game.backgroundDecals = new List<Sprite>();
        game.lightMaskSprite = Art("light.mask");
        game.socialManager = social;
        ads.popupController = popups;
        iapManager.popupController = popups;
        iapManager.coins = coinsCounter;
        boxCollector.popupController = popups;

        // ToArray copies the list at this point. A keyed label created after this line would not
        // be localized by the manager.
        languageManager.autoLocalize = localized.ToArray();
        // The last step: activating root wakes every component built under it at once, now that
        // all links are in place.
        root.SetActive(true);
    }

    // The gnome: a physics object with a trigger and a solid box and a body, standing on the
    // CharacterBase; the static and main character, the animated shovel, the shovel with its
    // effects and the two emitters.
    void BuildCharacter(Transform r, GameObject scope)
    {
        GameObject charObj = Obj("Character", r);
        CharacterController character = charObj.AddComponent<CharacterController>();
        character.gameController = game;
        game.character = character;

        GameObject baseObj = Obj("CharacterBase", charObj.transform, 0, 0.2f);
        // A solid 2 by 0.4 box at y 0.2 spans y 0..0.4, so its top is at 0.4.
        Box(baseObj, 2, 0.4f, false);
        character.characterBase = baseObj;

        GameObject gnomeObj = Obj("Gnome", charObj.transform, 0, 0.9f);
        // The trigger box is centred 0.1 lower and spans y 0.2..1.4 in character space, reaching
        // 0.2 into the base. The solid 0.8 by 1 box spans 0.4..1.4, so the gnome rests exactly on
        // the base's top at 0.4.
        Box(gnomeObj, 0.8f, 1.2f, true, -0.1f);
        Box(gnomeObj, 0.8f, 1, false);
        // A dynamic body with gravity scale 3, so the gnome falls three times as fast as a body
        // with the default scale.
        Body(gnomeObj, false, 3);
        gnome = gnomeObj.AddComponent<CharacterPhysicsController>();
        // The base holds only the one BoxCollider2D added above, so GetComponent finds that box.
        gnome.characterBase = baseObj.GetComponent<BoxCollider2D>();
        gnome.jumpForce = 625;
        gnome.blowbackForce = 300;
        gnome.diggForce = -150;
        gnome.character = character;
        gnome.gameController = game;
        // One DestructionFX template is shared by the gnome, the shovel and both emitted objects.
        gnome.destructionFXPrefab = BuildDestructionFX();
        character.characterPhysics = gnome;

        // The main character starts hidden under the physics gnome. The static character stands
        // visible at the same height of 0.9, and both use the "gnome" sprite.
        character.mainCharacter = Off(Obj("MainCharacter", gnomeObj.transform));
        Sprite2D(character.mainCharacter, "gnome");
        character.staticCharacter = Obj("StaticCharacter", charObj.transform, 0, 0.9f);
        Sprite2D(character.staticCharacter, "gnome");

        GameObject animShovel = Obj("AnimatedShovel", charObj.transform, 0.5f, 0.6f);
        Sprite2D(animShovel, "shovel");
        Anim(animShovel);
        character.animatedShovel = animShovel.AddComponent<AnimatedShovelController>();
        character.animatedShovel.character = character;
        // The layer index given to the animated shovel, as the Inspector would set it.
        character.animatedShovel.targetLayer = 5;

        // The shovel starts inactive as a child of the gnome, so it moves with the physics body.
        // Everything under it, the emitters included, is dormant while it is off.
        GameObject shovelObj = Off(Obj("Shovel", gnomeObj.transform, 0.3f, 0));
        Sprite2D(shovelObj, "shovel");
        Sound(shovelObj);
        ShowelController shovel = shovelObj.AddComponent<ShowelController>();
        shovel.character = character;
        shovel.destructionFXPrefab = gnome.destructionFXPrefab;
        // A single blank clip, so the dig sound list is never empty.
        shovel.diggSounds = new AudioClip[] { new AudioClip() };
        character.shovel = shovel;
        game.shovelController = shovel;

        // Effects: the shovel's own effect that travels with the blocks, and the hit effect
        Transform effects = Obj("ShovelEffects", gnomeObj.transform).transform;
        shovel.effectsContainers = new Transform[] { effects };
        GameObject blockFx = Obj("BlockFX", effects, 0, -0.5f);
        // The block effect stays active and carries the tag "ShovelBlockFX". The hit effect beside
        // it, also 0.5 below, starts hidden and plays its animation at double speed.
        blockFx.tag = "ShovelBlockFX";
        Sprite2D(blockFx, "spark");
        GameObject hitFx = Off(Obj("HitFX", effects, 0, -0.5f));
        Sprite2D(hitFx, "hit");
        Anim(hitFx);
        hitFx.AddComponent<AnimatedEffectController>().animationSpeed = 2;

        // Emitters of the special shovels, aiming at a point below the block under the gnome
        Transform emitters = Obj("Emitters", shovelObj.transform).transform;
        shovel.emitters = emitters;
        Transform target = Obj("EmitterTarget", charObj.transform, 0, -2).transform;

        AbstractEmitter rocket = Obj("RocketEmitter", emitters).AddComponent<AbstractEmitter>();
        rocket.character = character;
        rocket.target = target;
        // Only the rocket emitter generates blowback, and it shows its flash for 0.3 seconds. The
        // laser emitter keeps both fields at their defaults.
        rocket.generateBlowback = true;
        rocket.effect = Off(Obj("RocketFlash", rocket.transform));
        rocket.effectTime = 0.3f;
        // Each emitter has one EmitterController, which holds the prefab it fires.
        EmitterController launcher = Obj("RocketLauncher", rocket.transform).AddComponent<EmitterController>();
        launcher.character = character;
        launcher.prefab = BuildEmitted("Rocket", true, gnome.destructionFXPrefab);
        rocket.emitters = new EmitterController[] { launcher };

        AbstractEmitter laser = Obj("LaserEmitter", emitters).AddComponent<AbstractEmitter>();
        laser.character = character;
        laser.target = target;
        EmitterController gun = Obj("LaserGun", laser.transform).AddComponent<EmitterController>();
        gun.character = character;
        gun.prefab = BuildEmitted("Laser", false, gnome.destructionFXPrefab);
        laser.emitters = new EmitterController[] { gun };
        // The beam stretches from the laser emitter's transform. Its target tag "Laser" matches
        // the tag BuildEmitted gives the laser prefab, and its sprite starts disabled.
        GameObject beam = Obj("LaserBeam", laser.transform);
        AutoStretch stretch = beam.AddComponent<AutoStretch>();
        stretch.start = laser.transform;
        stretch.sprite = Sprite2D(beam, "beam");
        stretch.sprite.enabled = false;
        stretch.targetTag = "Laser";
    }

    // A rocket (flies to the emitter's target) or a laser head (grows downwards), each with its
    // own kinematic body so that its contacts are its own.
    EmittedObjectController BuildEmitted(string name, bool rocket, GameObject fx)
    {
        GameObject go = Obj(name, prefabs);
        // The tag equals the name, so the prefabs are tagged "Rocket" and "Laser". The sprite name
        // is the lower-cased name, "rocket" or "laser".
        go.tag = name;
        // Kinematic with gravity 0, so the object moves only under its own controllers.
        Body(go, true, 0);
        EmittedObjectController e;
        if (rocket)
        {
            Box(go, 0.3f, 0.3f, true);
            go.AddComponent<TargetMotionController>().speed = 10;
            e = go.AddComponent<RocketController>();
        }
        else
        {
            // A 0.2 by 1 box offset by -0.5 spans local y -1..0, hanging down from the pivot. The
            // y scale of 0.1 starts the laser head at a tenth of that length.
            Box(go, 0.2f, 1, true, -0.5f);
            go.transform.localScale = new Vector3(1, 0.1f);
            go.AddComponent<LaserBeamController>().propagationSpeed = 8;
            e = go.AddComponent<EmittedObjectController>();
        }
        e.sprite = Sprite2D(go, name.ToLower());
        // An empty sprite array, a destruction effect and a 0.05 s timeout are set the same way
        // for both kinds.
        e.sprites = new Sprite[0];
        e.destructionFXPrefab = fx;
        e.timeout = 0.05f;
        return e;
    }

    GameObject BuildDestructionFX()
    {
        GameObject go = Obj("DestructionFX", prefabs);
        DestructionFX fx = go.AddComponent<DestructionFX>();
        // Three stones, each with a dynamic body and normal gravity, plus one explosion Animator
        // at speed 2.
        fx.stones = new Rigidbody2D[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject stone = Obj("Stone", go.transform);
            Sprite2D(stone, "stone");
            fx.stones[i] = Body(stone, false);
        }
        fx.explosion = Anim(Obj("Explosion", go.transform));
        fx.explosionSpeed = 2;
        return go;
    }

    // One screen height of ground: a column of five blocks, each with its scope, bottom trigger,
    // coin and box; the area where decals are dropped; the core transitions.
    BackgroundController BuildBackground()
    {
        GameObject go = Obj("Background", prefabs);
        // A kinematic body with no gravity on the background root, so the trigger and solid boxes
        // of its children belong to one body that does not fall.
        Body(go, true, 0);
        BackgroundController bg = go.AddComponent<BackgroundController>();
        bg.background = Sprite2D(Obj("Back", go.transform), "ground");
        bg.normalBackground = Art("ground");
        bg.coreBackground = Art("ground.core");
        bg.mixedBackground = Art("ground.mixed");
        bg.diggedBackgroundCore = Art("digged.core");
        // The core transitions start hidden at y 5, the top edge of a ten-unit column.
        bg.coreIn = Off(Obj("CoreIn", go.transform, 0, 5));
        bg.coreOut = Off(Obj("CoreOut", go.transform, 0, 5));
        bg.decalsCountFrom = 2;
        bg.decalsCountTo = 5;
        bg.noDecalsAreaWidth = 2;
        GameObject area = Obj("DecalArea", go.transform);
        area.tag = "BackgroundDecal";
        // A 1.6 by 10 trigger, as wide as a block and as tall as the column. It is tagged so decal
        // code can find the area.
        Box(area, 1.6f, 10, true);

        // The decal is its own template under the prefabs holder, not a child of the background.
        // bg.decalPrefab refers to its SpriteRenderer.
        GameObject decal = Obj("Decal", prefabs);
        SpriteRenderer decalSprite = Sprite2D(decal, "decal");
        Body(decal, true, 0);
        Box(decal, 0.5f, 0.5f, true);
        decal.AddComponent<DecalController>();
        decal.AddComponent<DestructionTriggerController>().background = bg;
        bg.decalPrefab = decalSprite;

        DiggedBlockController[] blocks = new DiggedBlockController[5];
        for (int k = 0; k < 5; k++)
        {
            // y = 4 - 2k places the five blocks at 4, 2, 0, -2 and -4. Each block is 1.6 tall, so
            // 0.4 of ground lies between neighbours.
            GameObject b = Obj("Block", go.transform, 0, 4 - 2 * k);
            b.tag = "Block";
            Sprite2D(b, "hole").enabled = false;
            Box(b, 1.6f, 1.6f, false);
            DiggedBlockController block = b.AddComponent<DiggedBlockController>();
            GameObject sign = Off(Obj("ScopeSign", b.transform));
            block.scope = Sprite2D(sign, "scope");
            block.scoreText = Label("Scope", sign.transform);
            // The bottom trigger at -0.6 with height 0.4 spans -0.8..-0.4, ending at the block's
            // bottom edge of -0.8. Despite its name, its box is solid.
            block.bottomTrigger = Obj("BottomTrigger", b.transform, 0, -0.6f);
            Box(block.bottomTrigger, 1.6f, 0.4f, false);
            // Coin to the right (+0.4) and box to the left (-0.4), both hidden, both with a
            // TargetMotionController at speed 15.
            GameObject coin = Off(Obj("Coin", b.transform, 0.4f, 0));
            coin.tag = "Coin";
            Sprite2D(coin, "coin");
            Box(coin, 0.4f, 0.4f, true);
            block.coin = coin.AddComponent<TargetMotionController>();
            block.coin.speed = 15;
            GameObject box = Off(Obj("Box", b.transform, -0.4f, 0));
            Sprite2D(box, "box");
            Box(box, 0.4f, 0.4f, true);
            block.box = box.AddComponent<TargetMotionController>();
            block.box.speed = 15;
            block.bestScoreMarkerContainer = Obj("BestScoreMarker", b.transform, 0, 0.8f).transform;
            block.shovelFXContainer = Obj("ShovelFX", b.transform).transform;
            block.diggedBackground = Sprite2D(Obj("Digged", b.transform), "digged");
            block.diggedNormal = Art("digged");
            block.diggedCore = Art("digged.core");
            block.scopeNormal = Art("scope");
            block.scopeCore = Art("scope.core");
            blocks[k] = block;
        }
        // The edge blocks are indices 0, 1, 3 and 4. The middle block at y 0 is left out.
        bg.edgeBlocks = new DiggedBlockController[] { blocks[0], blocks[1], blocks[3], blocks[4] };
        return bg;
    }

    // The room above ground: its buttons, the chest and ad-box timers, the new-task medal and
    // note, the game-end trigger and the winning gnome.
    RoomController BuildRoom()
    {
        GameObject go = Obj("Room", prefabs);
        RoomController room = go.AddComponent<RoomController>();
        room.floorHole = Obj("FloorHole", go.transform);
        room.tapAudio = Sound(go);
        // The room's buttons sit on their own Canvas seven units above the room's origin.
        GameObject buttons = Ui("RoomButtons", go.transform, 0, 7);
        room.buttonsContainer = buttons.AddComponent<Canvas>();
        Transform t = buttons.transform;
        Btn("Stove", t, room.onStoveClick);
        Btn("Shop", t, room.onShopClick);
        Btn("Tasks", t, room.onDailyTasksClick);
        Button chest = Btn("Chest", t, room.onDailyChestClick);
        // The chest timer runs 24 * 3600 = 86400 seconds and stores its time under
        // "daily.chest.open.time". The ad box timer below runs 3600 seconds under
        // "ad.box.open.time".
        room.chestTimer = Timer("ChestTimer", t, chest, "daily.chest.open.time", 24 * 3600);

        room.adsBoxController = Ui("AdBoxPanel", go.transform);
        Button adBox = Btn("AdBox", room.adsBoxController.transform, room.onAdBoxClick);
        room.adBoxTimer = Timer("AdBoxTimer", room.adsBoxController.transform, adBox, "ad.box.open.time", 3600);

        room.newTaskMedal = Anim(Off(Obj("NewTaskMedal", t)));
        room.newTaskNote = Off(Ui("NewTaskNote", t));
        room.newTaskNote.AddComponent<Text>().text = "New task!";
        // A hidden 4 by 0.5 trigger, three units below the room's origin.
        room.gameEndTrigger = Off(Obj("GameEndTrigger", go.transform, 0, -3));
        Box(room.gameEndTrigger, 4, 0.5f, true);
        room.winGnome = Off(Ui("WinGnome", go.transform));
        room.winGnome.AddComponent<Text>().text = "You reached the other side!";
        return room;
    }

    // The timer of a button that opens once it has run out; the button's glow replays its
    // animation every few seconds and shows while the button is open.
    DailyChestTimer Timer(string name, Transform parent, Button button, string key, int seconds)
    {
        // The glow is named after the button, e.g. "ChestGlow". It is a child of the button, not
        // of the timer object, and replays its animation every 3 seconds.
        GameObject glow = Obj(button.name + "Glow", button.transform);
        Anim(glow);
        glow.AddComponent<AnimationTimer>().animationInterval = 3;
        GameObject go = Ui(name, parent);
        DailyChestTimer timer = go.AddComponent<DailyChestTimer>();
        // The timer writes its time into a Text on its own object. Its activateObjects list holds
        // only the glow.
        timer.timeText = go.AddComponent<Text>();
        timer.chestButton = button;
        timer.timeParamKey = key;
        timer.timeoutSeconds = seconds;
        timer.activateObjects = new GameObject[] { glow };
        return timer;
    }

    void BuildUi(Transform ui, Canvas mainCanvas, GraphicRaycaster raycaster, AdsManager ads, SocialManager social, FBManager fb, SharingManager sharing, RateApp rate)
    {
        game.logoBackground = Off(Label("Logo", ui, "logo.text").gameObject);
        GameObject backstage = Off(Ui("Backstage", ui));
        Anim(backstage);
        // The backstage object is hidden and carries an Animator for its controller, played at
        // speed 1.
        game.backstage = backstage.AddComponent<CanvasBackstageController>();
        game.backstage.animationSpeed = 1;

        game.counterBackground = Off(Img("CounterBackground", ui).gameObject).GetComponent<Image>();
        game.counterText = Off(Label("Counter", ui).gameObject).GetComponent<Text>();
        Anim(game.counterText.gameObject);

        Transform sounds = Obj("Sounds", ui).transform;
        game.menuMusic = Sound(Obj("MenuMusic", sounds));
        game.gameMusic = Sound(Obj("GameMusic", sounds));
        game.missAudio = Sound(Obj("Miss", sounds));
        game.failAudio = Sound(Obj("Fail", sounds));

        // The slider: its bar, target, second zone and handle
        GameObject sliderObj = Off(Ui("SliderPanel", ui, 0, -700, 600, 60));
        slider = sliderObj.AddComponent<SliderController>();
        slider.gameController = game;
        slider.mainCanvas = mainCanvas;
        slider.background = (RectTransform)Ui("SliderBar", sliderObj.transform, 0, 0, 600, 60).transform;
        slider.targetArea = (RectTransform)Img("Target", sliderObj.transform, "target").transform;
        // Img makes 100 by 40 objects, so the target is resized to 80 by 60 and the handle below
        // to 40 by 60.
        slider.targetArea.sizeDelta = new Vector2(80, 60);
        // The second target zone starts hidden. Its four sprites hold light and temperature
        // variants of background and icon.
        GameObject target2 = Off(Ui("Target2", sliderObj.transform, 0, 0, 80, 60));
        slider.targetArea2 = (RectTransform)target2.transform;
        slider.secondZoneBackground = Img("ZoneBack", target2.transform);
        slider.secondZoneIcon = Img("ZoneIcon", target2.transform);
        slider.secondZoneLightBackground = Art("zone.light");
        slider.secondZoneLightIcon = Art("zone.light.icon");
        slider.secondZoneTempBackground = Art("zone.temp");
        slider.secondZoneTempIcon = Art("zone.temp.icon");
        slider.slider = (RectTransform)Img("Slider", sliderObj.transform, "slider").transform;
        slider.slider.sizeDelta = new Vector2(40, 60);
        // Three hit sprites in the order great, good, ok. The hit text template lives under the
        // prefabs holder.
        slider.hitTextImages = new Sprite[] { Art("hit.great"), Art("hit.good"), Art("hit.ok") };
        GameObject hitText = Ui("HitText", prefabs);
        Anim(hitText);
        Img("HitImage", hitText.transform);
        slider.hitTextPrefab = (RectTransform)hitText.transform;
        game.slider = slider;

        // Second zone indicator and the light
        GameObject indicatorObj = Off(Ui("Indicator", ui, 0, 800));
        IndicatorController indicator = indicatorObj.AddComponent<IndicatorController>();
        indicator.progresImage = Img("IndicatorFill", indicatorObj.transform, "indicator");
        indicator.lightIcon = new Image[] { Img("LightIcon", indicatorObj.transform, "zone.light.icon") };
        indicator.tempIcon = new Image[] { Img("TempIcon", indicatorObj.transform, "zone.temp.icon") };
        indicator.maxValue = 20;
        game.indicator = indicator;
        game.lightImage = Img("Darkness", ui);
        // The darkness image carries a Mask. The flashlight image starts hidden, and the Light
        // button calls game.toggleLight.
        game.lightMask = game.lightImage.gameObject.AddComponent<Mask>();
        game.flashlightImage = Off(Img("Flashlight", ui, "flashlight").gameObject).GetComponent<Image>();
        Btn("Light", ui, game.toggleLight);

        // The menu's options and the settings panel
        GameObject options = Ui("Options", ui);
        game.optionsMenu = options;
        Transform o = options.transform;
        Btn("Leaderboard", o, social.onLeaderboardButtonClick);
        Btn("Share", o, fb.shareResult);
        Btn("ShareBanner", o, fb.shareBanner);
        Btn("ShareNative", o, sharing.shareScreenshootNative);
        Btn("Rate", o, rate.onRateAppClick);
        // The settings panel and its component are created before the Settings button, because
        // that button's handler belongs to the component.
        GameObject panel = Ui("SettingsPanel", o);
        settings = panel.AddComponent<SettingsController>();
        Btn("Settings", o, settings.onSettingsButtonClick);
        settings.soundButton = Btn("Sound", panel.transform, settings.onSoundButtonClick);
        settings.musicButton = Btn("Music", panel.transform, settings.onMusicButtonClick);
        // Each sprite pair is ordered off, then on, so index 0 is the off state and index 1 the on
        // state.
        settings.soundSprites = new Sprite[] { Art("sound.off"), Art("sound.on") };
        settings.musicSprites = new Sprite[] { Art("music.off"), Art("music.on") };
        // Sound and music each get their own mixer, reached through the mixer group set on the
        // settings.
        fxMixer = new AudioMixer();
        musicMixer = new AudioMixer();
        settings.soundAMG = new AudioMixerGroup();
        settings.soundAMG.audioMixer = fxMixer;
        settings.musicAMG = new AudioMixerGroup();
        settings.musicAMG.audioMixer = musicMixer;
        // The off value is -80, as the Inspector would set it.
        settings.soundOffValue = -80;
        settings.foldingSpeed = 5;
        settings.clickAudio = Sound(panel);
        Btn("Language", panel.transform, settings.onLanguageButtonClick);
        Btn("Info", panel.transform, settings.onInfoButtonClick);
        // The restore button starts hidden. Its handler is the IAP manager, which BuildAll creates
        // before BuildUi.
        settings.restorePurchasesButton = Off(Btn("Restore", panel.transform, iapManager.onRestoreClick).gameObject);

        // Round results
        GameObject resultsPanel = Off(Ui("ResultsPanel", ui));
        GameObject resultsObj = Off(Ui("Results", resultsPanel.transform));
        RoundResultsController results = resultsObj.AddComponent<RoundResultsController>();
        results.gameController = game;
        Label("DepthCaption", resultsObj.transform, "results.depth");
        results.blocksCountText = Label("Depth", resultsObj.transform);
        Label("RoundCoinsCaption", resultsObj.transform, "results.coins");
        results.rewardAmountText = Label("RoundCoins", resultsObj.transform);
        results.newBestText = Off(Label("NewBest", resultsObj.transform, "results.new.best").gameObject);
        results.clickAudio = Sound(resultsObj);
        Btn("Home", resultsObj.transform, results.onHomeClick);
        Btn("Restart", resultsObj.transform, results.onRestartClick);
        game.roundResults = results;

        // Welcome screen and tutorial
        GameObject welcomeObj = Off(Ui("Welcome", ui));
        welcome = welcomeObj.AddComponent<WelcomeScreenController>();
        // The whole welcome screen is one button, made pressable by Press on its own object.
        Press(welcomeObj, welcome.onClick);
        welcome.popupText = Label("WelcomeText", welcomeObj.transform, "welcome.text");
        welcome.popup = Anim(Ui("WelcomePopup", welcomeObj.transform));
        welcome.gnome = Anim(Ui("WelcomeGnome", welcomeObj.transform));
        welcome.tapAudio = Sound(welcomeObj);
        game.welcomeScreen = welcome;

        GameObject tutorialObj = Off(Ui("Tutorial", ui));
        tutorial = tutorialObj.AddComponent<TutorialController>();
        tutorial.popup = Ui("TutorialPopup", tutorialObj.transform).transform;
        tutorial.mainText = Label("TutorialText", tutorial.popup);
        tutorial.auxText = Label("TutorialHint", tutorialObj.transform);
        tutorial.hand = Ui("Hand", tutorialObj.transform).transform;
        tutorial.handEffect = Off(Ui("HandEffect", tutorial.hand));
        // Four points whose text keys run "tutorial.point.1" to "tutorial.point.4". For i = 2, the
        // hand sits at (0, -100) and the popup at (0, 200).
        tutorial.points = new TutorialController.TutorialPoint[4];
        for (int i = 0; i < 4; i++)
        {
            tutorial.points[i] = new TutorialController.TutorialPoint();
            tutorial.points[i].mainText = "tutorial.point." + (i + 1);
            tutorial.points[i].handPos = new Vector3(0, 100 * i - 300);
            tutorial.points[i].popupPos = new Vector3(0, 100 * i);
        }
        tutorial.clickDelay = 0.5f;
        tutorial.clickRepeatDelay = 0.5f;
        tutorial.clickMoveDistance = 50;
        tutorial.firstClickMoveSpeed = 100;
        tutorial.repeatedClickMoveSpeed = 200;
        // The tutorial receives the main canvas's GraphicRaycaster, not the Canvas itself.
        tutorial.mainCanvas = raycaster;
        tutorial.welcomeScreen = welcome;
        tutorial.character = Anim(Ui("TutorialGnome", tutorialObj.transform));
        tutorial.tapAudio = Sound(tutorialObj);
        // The welcome screen and the tutorial refer to each other, and the game controller refers
        // to the tutorial as well.
        welcome.tutorial = tutorial;
        game.tutorial = tutorial;

        // Runs last, because it reads settings, coinsCounter and game.shovelController, which are
        // all set earlier.
        BuildPopups(ui, ads);
    }

    void BuildPopups(Transform ui, AdsManager ads)
    {
        // The popup root starts hidden, and Screen hides each screen under it too.
        GameObject go = Off(Ui("Popups", ui));
        popups = go.AddComponent<PopupScreensController>();
        popups.caption = Label("Caption", go.transform);
        popups.menuEnterAudio = Sound(go);
        // Enter and exit sounds share one AudioSource.
        popups.menuExitAudio = popups.menuEnterAudio;
        Btn("Close", go.transform, popups.hide);
        game.popupController = popups;
        settings.popupController = popups;
        // Set by BuildCharacter. It is null if BuildPopups runs before that.
        ShowelController shovel = game.shovelController;

        // Shovel store and its item
        ShovelStoreController store = Screen<ShovelStoreController>("ShovelStoreScreen", go);
        store.listContainer = Ui("ShovelList", store.transform).transform;
        store.coinsCounter = coinsCounter;
        store.shovelController = shovel;
        store.iapManager = iapManager;
        store.adsManager = ads;
        GameObject item = Ui("ShovelItem", prefabs);
        ShovelStoreProductController product = item.AddComponent<ShovelStoreProductController>();
        // The same Button serves as both button and buyButton, so a click on the item and a click
        // on buy go through one control.
        product.button = Press(item, product.onButtonClick);
        product.buyButton = product.button;
        product.shovelImage = Img("ShovelImage", item.transform);
        product.mainText = Off(Label("ShovelState", item.transform).gameObject).GetComponent<Text>();
        product.coinsPrice = Off(Ui("CoinsPrice", item.transform));
        product.coinsPriceText = Label("Price", product.coinsPrice.transform);
        store.productPrefab = product;
        popups.shovelStore = store;

        // Improvements store and its item
        ImprovementsStoreController shop = Screen<ImprovementsStoreController>("ShopScreen", go);
        shop.listContainer = Ui("ShopList", shop.transform).transform;
        shop.iapManager = iapManager;
        shop.coins = coinsCounter;
        GameObject shopItem = Ui("ImprovementItem", prefabs);
        ImprovementsStoreProductController improvement = shopItem.AddComponent<ImprovementsStoreProductController>();
        improvement.productImage = Img("ImprovementImage", shopItem.transform);
        improvement.title = Label("Title", shopItem.transform);
        improvement.description = Label("Description", shopItem.transform);
        improvement.priceText = Label("Price", shopItem.transform);
        improvement.buyButton = Btn("Buy", shopItem.transform, improvement.onBuyClick);
        shop.productPrefab = improvement;
        popups.improvementsStore = shop;

        // Daily tasks and the task item with its two cards
        DailyTasksController tasks = Screen<DailyTasksController>("TasksScreen", go);
        tasks.listContainer = Ui("TaskList", tasks.transform).transform;
        tasks.taskManager = tasksManager;
        tasks.coinsCounter = coinsCounter;
        GameObject taskItem = Ui("DailyTask", prefabs);
        DailyTaskController task = taskItem.AddComponent<DailyTaskController>();
        task.currentCard = Card("TaskCard", taskItem.transform);
        task.nextCard = Card("NextTaskCard", taskItem.transform);
        // Both cards are built alike. The next card is then hidden, so only the current card
        // shows.
        task.nextCard.gameObject.SetActive(false);
        tasks.taskPrefab = task;
        game.dailyTasks = tasks;
        popups.dailyTasks = tasks;

        // Daily chest
        DailyChestScreenController chest = Screen<DailyChestScreenController>("ChestScreen", go);
        chest.chestImage = Img("ChestImage", chest.transform, "chest.closed");
        chest.chestButton = Btn("OpenChest", chest.transform, chest.onChestClick);
        chest.chestSpriteClosed = Art("chest.closed");
        chest.chestSpriteOpen = Art("chest.open");
        // The animator sits on the chest image's object. The reward under it starts hidden, with a
        // rewardAmount of 50.
        chest.chestAnimator = Anim(chest.chestImage.gameObject);
        chest.chestAnimationSpeed = 2;
        chest.hintText = Label("ChestHint", chest.transform, "chest.hint");
        chest.hint = chest.hintText.gameObject;
        chest.reward = Off(Ui("ChestReward", chest.transform));
        chest.rewardAmountText = Label("ChestRewardAmount", chest.reward.transform);
        chest.rewardAnimator = Anim(chest.reward);
        chest.rewardAmount = 50;
        chest.coinsCounter = coinsCounter;
        chest.gameController = game;
        chest.openAudio = Sound(chest.gameObject);
        popups.dailyChest = chest;

        // Continue for ads
        ContinueForAdsScreenController cont = Screen<ContinueForAdsScreenController>("ContinueScreen", go);
        Label("ContinueText", cont.transform, "continue.text");
        Button heart = Btn("Heart", cont.transform, cont.onHeartClick);
        cont.heartImage = heart.image;
        cont.heartAnimator = Anim(heart.gameObject);
        // Six sprites, "heart.0" to "heart.5", at indices 0 to 5, next to a maxStateValue of 5.
        cont.heartSprites = new Sprite[6];
        for (int i = 0; i < 6; i++)
        {
            cont.heartSprites[i] = Art("heart." + i);
        }
        cont.maxStateValue = 5;
        cont.heartChangeInterval = 1;
        cont.delay = 0.5f;
        Btn("Watch", cont.transform, cont.onWatchClick);
        Label("WatchLabel", cont.transform, "continue.watch");
        cont.adsManager = ads;
        cont.gameController = game;
        cont.clickAudio = Sound(cont.gameObject);
        popups.continueForAds = cont;

        // No internet
        NoInternetScreenController noInternet = Screen<NoInternetScreenController>("NoInternetScreen", go);
        Label("NoInternetText", noInternet.transform, "no.internet.text");
        Btn("OK", noInternet.transform, noInternet.onOKClick);
        popups.noInternet = noInternet;

        // Box reward
        BoxRewardScreenController box = Screen<BoxRewardScreenController>("BoxRewardScreen", go);
        box.boxButton = Btn("Box", box.transform, box.onBoxClick);
        box.boxImage = box.boxButton.image;
        box.maxState = 3;
        // Four sprites, "box.0" to "box.3", next to a maxState of 3. Rewards are set from 10 to 60
        // in steps of 10.
        box.sprites = new Sprite[] { Art("box.0"), Art("box.1"), Art("box.2"), Art("box.3") };
        box.hint = Label("BoxHint", box.transform, "box.hint").gameObject;
        box.boxAnimation = Anim(Ui("BoxAnimation", box.transform));
        box.boxAnimationSpeed = 2;
        box.reward = Off(Ui("BoxReward", box.transform));
        Label("BoxRewardAmount", box.reward.transform);
        box.rewardAnimator = Anim(box.reward);
        box.coinsCounter = coinsCounter;
        box.minReward = 10;
        box.maxReward = 60;
        box.rewardStep = 10;
        box.boxClickAudio = Sound(box.gameObject);
        // Click and destroyed sounds share one AudioSource.
        box.boxDestroyedAudio = box.boxClickAudio;
        game.boxRewardScreen = box;
        popups.boxReward = box;

        // Languages and their item
        LanguageScreenController languages = Screen<LanguageScreenController>("LanguageScreen", go);
        // Both lists name the same two language codes, separated by commas.
        languages.languages = "en_US,ru_RU";
        languages.availableLanguages = "en_US,ru_RU";
        languages.listContainer = Ui("LanguageList", languages.transform).transform;
        languages.languageManager = languageManager;
        GameObject langItem = Ui("LanguageItem", prefabs);
        LanguageItemController lang = langItem.AddComponent<LanguageItemController>();
        lang.button = Press(langItem, lang.onClick);
        lang.checkMark = Off(Ui("Checked", langItem.transform));
        lang.checkMark.AddComponent<Text>().text = "checked";
        // Flag sprites are looked up under this resource path.
        lang.spritesPath = "Sprites/Flags";
        languages.itemPrefab = lang;
        popups.languageScreen = languages;

        // Credits
        CaptionsScreenController credits = Screen<CaptionsScreenController>("CaptionsScreen", go);
        GameObject content = Ui("Captions", credits.transform, 0, 0, 600, 1200);
        // The credits scroller that Host.Drag drives, on a 600 by 1200 content object.
        captions = content.AddComponent<CaptionsScroller>();
        captions.speed = 100;
        captions.bottomOffset = 100;
        captions.dragSpeed = 50;
        Label("CaptionsText", content.transform, "captions.text");
        credits.content = captions;
        popups.captionsScreen = credits;
    }

    T Screen<T>(string name, GameObject popups) where T : AbstractPopupScreenController
    {
        // The component is added after Off, so each popup screen stays dormant until shown. The
        // constraint limits T to popup screen controllers.
        return Off(Ui(name, popups.transform)).AddComponent<T>();
    }

    DailyTaskCardController Card(string name, Transform parent)
    {
        GameObject go = Ui(name, parent);
        // The card's Animator starts disabled.
        Anim(go).enabled = false;
        DailyTaskCardController card = go.AddComponent<DailyTaskCardController>();
        card.titleText = Label("TaskTitle", go.transform);
        card.descriptionText = Label("TaskDescription", go.transform);
        card.collectButton = Btn("Collect", go.transform, card.onCollect);
        Label("CollectLabel", card.collectButton.transform);
        card.rewardImage = Img("RewardImage", go.transform, "coin");
        card.rewardAmountText = Label("Reward", go.transform);
        GameObject bar = Ui("Progress", go.transform);
        card.progress = bar.AddComponent<ProgressBar>();
        // The fill is a 200 by 20 RectTransform under the bar, filled at speed 200.
        card.progress.progressImage = (RectTransform)Ui("ProgressFill", bar.transform, 0, 0, 200, 20).transform;
        card.progress.fillSpeed = 200;
        // The expired state starts hidden. The time-left text stays visible.
        card.expiredButton = Off(Ui("Expired", go.transform));
        Label("ExpiredText", card.expiredButton.transform);
        card.timerText = Label("TimeLeft", go.transform);
        card.autoResetDelay = 1;
        card.fadeInSpeed = 500;
        return card;
    }
}
