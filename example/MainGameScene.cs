/*
 * Builds the main play scene in code and registers that builder with Host under two scene names.
 * Build makes each top-level object with Root, fills in its components, and makes prefab templates
 * through Prefab. It hands those templates to LevelToXML, WarningSignsController and GameManager.
 * BuildCanvas stores the HUD pieces by name in the shared hud dictionary, and FillGameManager
 * reads them back with H and G, so the canvas must exist before GameManager is filled.
 * StepOnFloors steps frames and settles the player on NormalFloor objects, keeping the current
 * floor in standingOn between calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Builds the MainGame scene as its scene file and prefabs would, with blank sprites and silent clips.
/// Objects are made inactive, filled in, then switched on in scene order, so every component wakes
/// with its fields already set. The BlockBuild scene of the level editor is the same scene.
/// </summary>
public static class MainGameScene
{
    /// <summary>
    /// One sprite instance that is given to every prefab and to any renderer below that needs a
    /// sprite.
    /// </summary>
    static readonly Sprite Blank = new Sprite("blank");
    /// <summary>
    /// Top-level objects made by Root during one Build, kept in creation order for the activation
    /// loop at its end.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    public static void Register()
    {
        // Both names get the same delegate, so loading either one builds the same scene.
        Host.Scenes["MainGame"] = Build;
        Host.Scenes["BlockBuild"] = Build;
    }

    public static void Build()
    {
        // These numbers match the layers set below: the player prefabs use 8, the hazard and
        // boulder use 9, and the enemies use 10.
        Host.DefineLayer("Player", 8);
        Host.DefineLayer("Hazard", 9);
        Host.DefineLayer("Enemies", 10);
        // Clearing the list keeps a second Build from switching on the objects of an earlier one
        // again.
        roots.Clear();

        // The activation loop follows creation order, so these roots come on before the camera,
        // lava, canvas and GameManager.
        Root("PlayerData").AddComponent<PlayerData>();
        GameObject sound = Root("SoundManager");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>();
        sound.AddComponent<StrictFollow>().soundManager = true;
        Root("Achievements").AddComponent<Achievements>();
        Root("SocialPlatforms").AddComponent<SocialPlatforms>();

        // The camera sits at z -10. A child placed at local z 10 therefore lands at world z 0. Its
        // y of 0.9 equals the minYPosition given to SmoothCamera below.
        GameObject cam = Root("Main Camera", new Vector3(0f, 0.9f, -10f));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographicSize = 6.5f;
        LevelToXML level = cam.AddComponent<LevelToXML>();
        FillLevelPrefabs(level);
        cam.AddComponent<LevelGenerator>().intervals = new[] { 100, 250, 500, 1000 };
        SmoothCamera smooth = cam.AddComponent<SmoothCamera>();
        smooth.cameraSpeed = 5f;
        smooth.minYPosition = 0.9f;
        InputManager input = cam.AddComponent<InputManager>();
        input.clashSoundsPie = Clip("clashPie");
        input.clashSoundsHotDog = Clip("clashHotDog");
        input.clashSoundsBroco = Clip("clashBroco");
        input.clashSoundsCage = Clip("clashCage");
        input.swordClash = Clip("swordClash");
        cam.AddComponent<CameraShake>();
        // The walls are children of the camera, so they move with it. They sit at x ±2.75 and each
        // is a 0.5 by 20 box. Collider returns the same object, which lets the tag be set in one
        // expression.
        Collider(Child("RightWall", cam, new Vector3(2.75f, 0f, 10f)), 0.5f, 20f).tag = "RightWall";
        Collider(Child("LeftWall", cam, new Vector3(-2.75f, 0f, 10f)), 0.5f, 20f).tag = "LeftWall";
        Child("CoinPosition", cam, new Vector3(-2.2f, 5.8f, 10f));

        // The lava's box is 10 high with an offset of -5, so it spans y -17 to -7. Its top edge
        // therefore matches the transform's y, which is the level DieInLava and ActiveAbilities
        // test the player's bottom against.
        GameObject lava = Root("Lava", new Vector3(0f, -7f, 1f));
        lava.tag = "Lava";
        lava.AddComponent<SpriteRenderer>().sprite = Blank;
        BoxCollider2D lavaCollider = lava.AddComponent<BoxCollider2D>();
        lavaCollider.size = new Vector2(8f, 10f);
        lavaCollider.offset = new Vector2(0f, -5f);
        // As a trigger, the lava lets the player sink in and reports the contact instead of
        // holding it up.
        lavaCollider.isTrigger = true;
        lava.AddComponent<MoveLava>().speed = 0.6f;

        GameObject warnings = Root("Warning Signs");
        WarningSignsController signs = warnings.AddComponent<WarningSignsController>();
        signs.warningSound = Clip("warning");
        signs.boulder = new[] { BoulderPrefab() };
        // For i = 0, 1 and 2 the signs sit at local x -1.6, 0 and 1.6. They start with alpha 0, so
        // they are invisible.
        for (int i = 0; i < 3; i++)
            Child("Sign" + i, warnings, new Vector3(-1.6f + 1.6f * i, 0f, 0f)).AddComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

        // This 6 by 0.4 box at y 0 has its top at y 0.2. The NormalFloor tag makes StepOnFloors
        // treat it as a landing surface.
        GameObject bottom = Collider(Root("InvisibleBottomFloor", new Vector3(0f, 0f, 1f)), 6f, 0.4f);
        bottom.tag = "NormalFloor";
        bottom.AddComponent<SpriteRenderer>();

        GameObject backdrop = Root("Backdrop");
        StrictFollow follow = backdrop.AddComponent<StrictFollow>();
        follow.lastSprite = Blank;
        follow.rain = Child("rain", backdrop, Vector3.zero);
        follow.thunder = Child("thunder", backdrop, Vector3.zero);
        // Rain and thunder both sit under Backdrop and both track the camera's transform through
        // RainFollow.
        foreach (GameObject weather in new[] { follow.rain, follow.thunder })
        {
            weather.AddComponent<SpriteRenderer>().sprite = Blank;
            weather.AddComponent<Animator>();
            weather.AddComponent<RainFollow>().target = cam.transform;
        }

        // The banner's first child is the challengeText made in BuildCanvas, and the GetChild(0)
        // call below depends on that.
        BuildCanvas(out GameObject canvas, out GameObject banner);
        GameObject notices = Root("ChallengeNotifications");
        ChallengeNotificationManager manager = notices.AddComponent<ChallengeNotificationManager>();
        manager.notificationText = banner.transform.GetChild(0).GetComponent<Text>();
        manager.newRecordText = "New record!";

        GameObject tutorial = Root("Tutorial");
        tutorial.AddComponent<Animator>();
        tutorial.AddComponent<TutorialAnimationManager>();
        // Removing Tutorial from roots means the final loop leaves it inactive. GameManager gets
        // the reference through FillGameManager.
        roots.Remove(tutorial);

        GameObject game = Root("GameManager");
        ChallengesCounter counter = game.AddComponent<ChallengesCounter>();
        counter.enabled = false;
        GameManager gm = game.AddComponent<GameManager>();
        // FillGameManager reads the hud dictionary, so it has to run after BuildCanvas.
        FillGameManager(gm, canvas, banner, tutorial);

        // Only objects still in roots are switched on here. Children made active by Child come on
        // with their parents.
        foreach (GameObject root in roots)
            root.SetActive(true);
    }

    /// <summary>
    /// Steps frames and does what the engine's solver would for the player and the floors: a falling
    /// player that reaches the top of a floor stops on it and both get the collision messages.
    /// </summary>
    public static void StepOnFloors(int frames)
    {
        // Each pass does one Host.Step, then runs the landing check by hand.
        for (int i = 0; i < frames; i++)
        {
            Host.Step();
            GameObject player = GameManager.player;
            // Frames with no player, or with the player's collider switched off, are skipped.
            // standingOn stays unchanged and no Exit is sent for them.
            if (!player || !player.GetComponent<CircleCollider2D>().enabled)
                continue;
            Rigidbody2D body = player.GetComponent<Rigidbody2D>();
            Bounds feet = player.GetComponent<CircleCollider2D>().bounds;
            GameObject floor = null;
            // Each NormalFloor object has to carry a BoxCollider2D. When several floors match, the
            // last one found wins.
            foreach (GameObject candidate in GameObject.FindGameObjectsWithTag("NormalFloor"))
            {
                Bounds top = candidate.GetComponent<BoxCollider2D>().bounds;
                // A landing needs three things: the player falling or still, the two boxes
                // overlapping in x, and the feet no more than 0.5 below the floor top. For the
                // bottom floor, top 0.2, feet at 0.0 land and feet at -0.4 fall through. For a
                // 2-wide floor and a 0.5-radius player, the centres must be less than 1.5 apart.
                if (body.velocity.y <= 0f && Mathf.Abs(feet.center.x - top.center.x) < top.extents.x + feet.extents.x
                    && feet.min.y <= top.max.y && feet.min.y >= top.max.y - 0.5f)
                    floor = candidate;
            }
            if (floor != null)
            {
                // The player is lifted by the overlap measured before the move, so the feet end on
                // the top. With feet at 0.0 and a top at 0.2, the lift is 0.2.
                player.transform.position += Vector3.up * (floor.GetComponent<BoxCollider2D>().bounds.max.y - feet.min.y);
                body.velocity = Vector2.zero;
                // The message is Enter when the floor differs from the one remembered from the
                // last pass, and Stay when it is the same.
                Host.Collide(player, floor, standingOn == floor ? "Stay" : "Enter");
            }
            else if (standingOn)
                Host.Collide(player, standingOn, "Exit");
            standingOn = floor;
        }
    }

    /// <summary>
    /// Static, so contact carries across separate StepOnFloors calls. A run of short calls
    /// therefore behaves like one long one.
    /// </summary>
    static GameObject standingOn;

    /// <summary>
    /// Each object starts inactive, is placed at the given world position (the origin by default)
    /// and is queued for activation.
    /// </summary>
    static GameObject Root(string name, Vector3 position = default(Vector3))
    {
        var g = new GameObject(name);
        g.SetActive(false);
        g.transform.position = position;
        roots.Add(g);
        return g;
    }

    /// <summary>
    /// The object is parented first, so the position is local to the parent. It only shows as
    /// active if the parent is active too.
    /// </summary>
    static GameObject Child(string name, GameObject parent, Vector3 localPosition, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.parent = parent.transform;
        g.transform.localPosition = localPosition;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Templates come from Host.Prefab, optionally under a parent transform. Each one gets a
    /// renderer with the Blank sprite and the given tag.
    /// </summary>
    static GameObject Prefab(string name, string tag = "Untagged", GameObject parent = null)
    {
        GameObject g = Host.Prefab(name, parent == null ? null : parent.transform);
        g.tag = tag;
        g.AddComponent<SpriteRenderer>().sprite = Blank;
        return g;
    }

    /// <summary>
    /// Returns the object it was given, so calls can be chained, as with Collider(Prefab(...)).
    /// </summary>
    static GameObject Collider(GameObject g, float width, float height, bool trigger = false)
    {
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return g;
    }

    /// <summary>
    /// Makes a new silent clip on each call, even for a repeated name.
    /// </summary>
    static AudioClip Clip(string name) { return new AudioClip(name); }

    /// <summary>
    /// Makes a child at the parent's origin, adds a RectTransform, then adds T and returns that
    /// component rather than the object.
    /// </summary>
    static T UI<T>(string name, GameObject parent, bool active = true) where T : Component, new()
    {
        GameObject g = Child(name, parent, Vector3.zero, active);
        g.AddComponent<RectTransform>();
        return g.AddComponent<T>();
    }

    // ---- Prefabs ----

    static void FillLevelPrefabs(LevelToXML level)
    {
        level.boulderTrigger = Collider(Prefab("BoulderTrigger", "BoulderTrigger"), 1f, 1f, true);
        level.boulderTrigger.AddComponent<BoulderTriggerSide>();
        // The closing walls are built before the walls group because the group's wallPrefab points
        // at them.
        level.closingWalls = ClosingWallsPrefab();
        level.hazard = Collider(Prefab("Hazard", "Hazard"), 0.8f, 0.8f, true);
        // Layer 9 is the one defined as Hazard in Build.
        level.hazard.layer = 9;
        level.hazard.AddComponent<HazardMovement>();
        level.jumpPad = Collider(Prefab("JumpPad", "JumpPad"), 1f, 0.3f, true);
        level.jumpPad.AddComponent<Animator>();
        level.jumpPad.AddComponent<AudioSource>();
        level.jumpPad.AddComponent<JumpPadController>();
        level.wallsGroup = Prefab("WallsGroup", "WallsGroup");
        level.wallsGroup.AddComponent<ClosingWallsGroup>().wallPrefab = level.closingWalls;
        level.coinPickUp = CoinPrefab("CoinPickUp", true);
        // This is a solid box, 2 wide and 0.3 high, not a trigger. StepOnFloors finds copies of it
        // through the NormalFloor tag.
        level.normalFloor = Collider(Prefab("NormalFloor", "NormalFloor"), 2f, 0.3f);
        Prefab("FloorShadow", "Untagged", level.normalFloor);
        level.startingFloor = Prefab("StartingFloor");
        level.backgrounds = Backgrounds("Temple");
        level.backgrounds2 = Backgrounds("Forest");
        level.backgrounds3 = Backgrounds("Village");
        level.backgrounds4 = Backgrounds("Sky");
        // Six divider templates, Divider0 through Divider5.
        level.dividerObj = new GameObject[6];
        for (int i = 0; i < 6; i++)
            level.dividerObj[i] = Prefab("Divider" + i);

        // Each entry becomes one enemy template, and its string is also turned into the EnemyType.
        // Index 1 is HotDog_1, which Program.Fight spawns.
        string[] kinds = { "Bubble", "HotDog_1", "HotDog_2", "HotDog_3", "HotDog_4", "MuayPie_1", "MuayPie_2", "MuayPie_3", "MuayPie_4",
            "KungFuBroccoli_1", "KungFuBroccoli_2", "KungFuBroccoli_3", "KungFuBroccoli_4" };
        // One Coin template, with pickUp off, is shared by all thirteen enemy templates.
        GameObject coin = CoinPrefab("Coin", false);
        level.enemy = new GameObject[kinds.Length];
        for (int i = 0; i < kinds.Length; i++)
            level.enemy[i] = EnemyPrefab(kinds[i], coin);
    }

    /// <summary>
    /// Three tiles, named theme0 to theme2, each with a Detail child.
    /// </summary>
    static GameObject[] Backgrounds(string theme)
    {
        var tiles = new GameObject[3];
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i] = Prefab(theme + i);
            Prefab(theme + "Detail" + i, "Untagged", tiles[i]);
        }
        return tiles;
    }

    static GameObject CoinPrefab(string name, bool pickUp)
    {
        // Only pickup coins get the CoinPickUp tag that Program searches for. Enemy drop coins
        // stay Untagged.
        GameObject coin = Prefab(name, pickUp ? "CoinPickUp" : "Untagged");
        coin.AddComponent<CircleCollider2D>().isTrigger = true;
        MoveCoin move = coin.AddComponent<MoveCoin>();
        move.pickUp = pickUp;
        move.speed = 10f;
        move.coinSound = Clip("coin");
        move.multColors = new Color[10];
        // Green falls in tenths from 1 to 0.1 while red stays at 1. i = 0 gives (1, 1, 0) and i =
        // 9 gives (1, 0.1, 0).
        for (int i = 0; i < 10; i++)
            move.multColors[i] = new Color(1f, 1f - i / 10f, 0f);
        return coin;
    }

    static GameObject EnemyPrefab(string kind, GameObject coin)
    {
        // Each enemy is a 1 by 1 trigger on layer 10, the Enemies layer defined in Build.
        GameObject enemy = Collider(Prefab(kind, "Enemy"), 1f, 1f, true);
        enemy.layer = 10;
        enemy.AddComponent<Animator>();
        enemy.AddComponent<MoveEnemies>();
        EnemyEventManager events = enemy.AddComponent<EnemyEventManager>();
        events.enemyType = StringExtensions.AttributeTextToEnum<EnemyType>(kind);
        events.deathSounds = new[] { Clip("death") };
        events.coin = coin;
        // The three reward chances add up to 100. Each enemy template gets its own copies of the
        // reward items and its own Smoke template.
        events.generalRewardChance = 20f;
        events.possibleRewards = new[]
        {
            new EnemyEventManager.KillRewardItem { KillRewardItemName = KillRewardEnum.Magnet, killRewardAppearChance = 40f },
            new EnemyEventManager.KillRewardItem { KillRewardItemName = KillRewardEnum.Boost, killRewardAppearChance = 30f },
            new EnemyEventManager.KillRewardItem { KillRewardItemName = KillRewardEnum.Shield, killRewardAppearChance = 30f }
        };
        events.humo = Prefab("Smoke");
        events.rewardSFX = Clip("reward");
        return enemy;
    }

    static GameObject ClosingWallsPrefab()
    {
        GameObject walls = Prefab("ClosingWalls", "ClosingWalls");
        walls.AddComponent<AudioSource>();
        ClosingWallsController controller = walls.AddComponent<ClosingWallsController>();
        controller.closeSound = Clip("close");
        // Two trigger arms, each 4.5 by 0.5 and tagged ClosingWallsArm, are children of the walls
        // template.
        controller.startX = 5.65f;
        Collider(Prefab("Right", "ClosingWallsArm", walls), 4.5f, 0.5f, true);
        Collider(Prefab("Left", "ClosingWallsArm", walls), 4.5f, 0.5f, true);
        return walls;
    }

    static GameObject BoulderPrefab()
    {
        // The boulder shares the Hazard tag and layer 9 with the hazard template, and it also gets
        // a Rigidbody2D.
        GameObject boulder = Prefab("Boulder", "Hazard");
        boulder.layer = 9;
        boulder.AddComponent<CircleCollider2D>().isTrigger = true;
        boulder.AddComponent<Rigidbody2D>();
        boulder.AddComponent<BackgroundManager>();
        return boulder;
    }

    /// <summary>
    /// FillGameManager builds skins 0, 1 and 2, named Samurai0 to Samurai2, each with its own child
    /// objects.
    /// </summary>
    static GameObject PlayerPrefab(int skin)
    {
        GameObject player = Prefab("Samurai" + skin, "Player");
        player.layer = 8;
        player.AddComponent<Rigidbody2D>();
        // A radius of 0.5 gives extents of 0.5, which is the player width the horizontal test in
        // StepOnFloors uses.
        player.AddComponent<CircleCollider2D>().radius = 0.5f;
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();

        GameObject crosshair = Prefab("Crosshair", "Untagged", player);
        crosshair.GetComponent<SpriteRenderer>().enabled = false;
        GameObject shield = Prefab("Shield", "Untagged", player);
        shield.AddComponent<Animator>();
        shield.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
        // The shield and the magic pad start as inactive children. MagicPadBreak is a separate
        // template with no parent.
        shield.SetActive(false);
        GameObject line = Prefab("AimLine", "Untagged", player);
        line.GetComponent<SpriteRenderer>().enabled = false;
        line.AddComponent<RotateArrow>().target = player.transform;
        GameObject pad = Prefab("MagicPad", "Untagged", player);
        pad.transform.localPosition = new Vector3(0f, -0.6f, 0f);
        pad.SetActive(false);
        GameObject padBreak = Prefab("MagicPadBreak");
        padBreak.AddComponent<MagicPadDestroy>();

        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        // Movement starts disabled on every skin template.
        movement.enabled = false;
        movement.slingSounds = new[] { Clip("sling1"), Clip("sling2") };
        movement.line = line.transform;
        movement.force = 700f;
        movement.maxTravelDistance = 9f;
        movement.minTravelDistance = 2f;
        movement.magnitudeFactor = 2f;
        movement.magicPad = pad;
        movement.MagicPadDestroyP = padBreak;
        movement.rotationSpeed = 12f;
        movement.target = player.transform;

        PlayerCollisions collisions = player.AddComponent<PlayerCollisions>();
        collisions.sfxHazards = new[] { Clip("hazardHit"), Clip("boulderHit") };
        collisions.reviveSfx = Clip("revive");
        collisions.teleport = Prefab("Teleport");
        collisions.tapTut = Prefab("TapHint");
        player.AddComponent<ActiveAbilities>();
        return player;
    }

    // ---- Canvas ----

    static readonly Dictionary<string, Component> hud = new Dictionary<string, Component>();

    static void BuildCanvas(out GameObject canvas, out GameObject banner)
    {
        // Cleared on each call, so names from an earlier Build don't linger.
        hud.Clear();
        canvas = Root("MainCanvas");
        canvas.AddComponent<Animator>();
        foreach (string t in new[] { "comboText", "altitudeText", "altitudeMultText", "coinsText" })
            hud[t] = UI<Text>(t, canvas, t == "comboText");
        foreach (string i in new[] { "comboSprite", "coinsImage", "countDown", "meters0", "meters1", "meters2" })
            hud[i] = UI<Image>(i, canvas);
        ((Image)hud["countDown"]).enabled = false;
        foreach (string b in new[] { "activeButton1", "activeButton2", "passiveButton1", "passiveButton2", "pauseButton" })
            hud[b] = UI<Button>(b, canvas, false);
        foreach (string b in new[] { "storeButton", "storeButton2", "achievementsButton", "leaderboardsButton", "optionsButton" })
            hud[b] = UI<Button>(b, canvas);

        // The revive question is an inactive panel that holds the two revive buttons and the two
        // skip buttons.
        GameObject question = UI<Image>("addQuestion", canvas, false).gameObject;
        foreach (string b in new[] { "videoReviveButton", "moneyReviveButton", "videoSkip", "videoSkip2" })
            hud[b] = UI<Button>(b, question);
        hud["addQuestion"] = question.transform;
        foreach (string c in new[] { "loseCanvas", "pauseCanvas", "combatCanvas", "storeObject2", "loadingAnim", "BombImage" })
            hud[c] = UI<Image>(c, canvas, false).transform;
        // The combat slider sits under combatCanvas, which it reaches through the Transform stored
        // in hud.
        hud["combatSlider"] = UI<Image>("combatSlider", ((Transform)hud["combatCanvas"]).gameObject).transform;
        // The meter is child 0 of loseCanvas and the score is child 1. Program.ResultsEffects
        // finds them by those indexes, so their order matters.
        ResultsMeterInOutEffect meter = UI<ResultsMeterInOutEffect>("meter", G("loseCanvas"));
        meter.inTime = 1f;
        meter.outTime = 0.5f;
        meter.desiredHeight = 100f;
        ResultsScreenShake score = UI<ResultsScreenShake>("score", G("loseCanvas"));
        score.phaseDuration = 0.1f;
        score.shakeAmplitude = 8f;
        score.transform.localPosition = new Vector3(0f, 250f, 0f);
        banner = UI<Image>("challengesBanner", canvas, false).gameObject;
        UI<Text>("challengeText", banner);

        GameObject storeTrans = UI<Image>("storeTrans", canvas, false).gameObject;
        storeTrans.AddComponent<AudioSource>();
        storeTrans.AddComponent<Animator>();
        hud["storeTrans"] = storeTrans.transform;
        // The storeObject2 panel is passed in as the skins store. The storeObject entry then holds
        // the PowerUpStore's transform, not a panel made here.
        hud["storeObject"] = BuildStore(storeTrans, ((Transform)hud["storeObject2"]).gameObject).transform;
    }

    static PowerUpStore BuildStore(GameObject storeTrans, GameObject skins)
    {
        GameObject storeObject = UI<Image>("PowerUpStore", storeTrans, false).gameObject;
        PowerUpStore store = storeObject.AddComponent<PowerUpStore>();
        store.storeTrans = storeTrans;
        store.skinsStore = skins;
        store.outOfBoundButton = UI<Button>("outOfBound", storeObject).gameObject;
        store.outOfBoundButton.AddComponent<Image>();
        store.powerButtons = new Button[4];
        store.buttons = new Button[4];
        store.descriptions = new GameObject[4];
        // Four slots, each with a power button, a buy button and a hidden description. Each
        // description holds three text lines plus an Owned text.
        for (int i = 0; i < 4; i++)
        {
            store.powerButtons[i] = UI<Button>("power" + i, storeObject);
            store.buttons[i] = UI<Button>("buy" + i, storeObject);
            GameObject description = UI<Image>("description" + i, storeObject, false).gameObject;
            for (int line = 0; line < 3; line++)
                UI<Text>("line" + line, description);
            UI<Text>("owned", description).text = "Owned";
            store.descriptions[i] = description;
        }
        store.upScroll = UI<Image>("upScroll", storeObject).GetComponent<RectTransform>();
        store.downScroll = UI<Image>("downScroll", storeObject).GetComponent<RectTransform>();
        store.popUpMask = UI<Image>("popUpMask", storeObject).GetComponent<RectTransform>();
        // The popUp CanvasGroup starts on an inactive object.
        store.popUp = UI<CanvasGroup>("popUp", storeObject, false);
        store.coinsText = UI<Text>("storeCoins", storeObject);
        store.transitionTime = 0.5f;
        store.buySfx = Clip("buy");
        store.vertScroll1 = Clip("scroll1");
        store.vertScroll2 = Clip("scroll2");
        return store;
    }

    /// <summary>
    /// The as cast gives null when the stored component is not a T.
    /// </summary>
    static T H<T>(string name) where T : class { return hud[name] as T; }

    /// <summary>
    /// The dictionary indexer throws if the name was never stored.
    /// </summary>
    static GameObject G(string name) { return ((Component)hud[name]).gameObject; }

    static void FillGameManager(GameManager gm, GameObject canvas, GameObject banner, GameObject tutorial)
    {
        gm.tutorial = tutorial;
        gm.samurais = new[] { PlayerPrefab(0), PlayerPrefab(1), PlayerPrefab(2) };
        gm.comboSprite = H<Image>("comboSprite");
        gm.comboText = H<Text>("comboText");
        gm.altitudeText = H<Text>("altitudeText");
        gm.altitudeMultText = H<Text>("altitudeMultText");
        gm.metersImage = new[] { H<Image>("meters0"), H<Image>("meters1"), H<Image>("meters2") };
        gm.coinsText = H<Text>("coinsText");
        gm.coinsImage = H<Image>("coinsImage");
        // coinsImage is switched off on the component itself.
        gm.coinsImage.enabled = false;
        gm.activeButton1 = H<Button>("activeButton1");
        gm.activeButton2 = H<Button>("activeButton2");
        gm.passiveButton1 = H<Button>("passiveButton1");
        gm.passiveButton2 = H<Button>("passiveButton2");
        gm.storeButton = H<Button>("storeButton");
        gm.storeButton2 = H<Button>("storeButton2");
        gm.achievementsButton = H<Button>("achievementsButton");
        gm.leaderboardsButton = H<Button>("leaderboardsButton");
        gm.optionsButton = H<Button>("optionsButton");
        gm.pauseButton = H<Button>("pauseButton");
        gm.videoReviveButton = H<Button>("videoReviveButton");
        gm.moneyReviveButton = H<Button>("moneyReviveButton");
        gm.videoSkip = H<Button>("videoSkip");
        gm.videoSkip2 = H<Button>("videoSkip2");
        gm.addQuestion = G("addQuestion");
        gm.loseCanvas = G("loseCanvas");
        gm.storeObject = G("storeObject");
        gm.storeObject2 = G("storeObject2");
        gm.pauseCanvas = G("pauseCanvas");
        gm.combatCanvas = G("combatCanvas");
        gm.combatSlider = G("combatSlider");
        gm.loadingAnim = G("loadingAnim");
        gm.BombImage = G("BombImage");
        gm.storeTrans = G("storeTrans");
        gm.challengesBanner = banner;
        gm.countDown = H<Image>("countDown");
        // The countdown sprites are in display order: three, two, one.
        gm.countDownImages = new[] { new Sprite("three"), new Sprite("two"), new Sprite("one") };
        gm.openStore = Clip("openStore");
        gm.countDownClip = Clip("countDown");
        gm.countDownClipGo = Clip("countDownGo");
        gm.pausedSnap = new AudioMixerSnapshot("Paused");
        gm.unPausedSnap = new AudioMixerSnapshot("Unpaused");
        gm.instantRevivePrice = 5;
    }
}
