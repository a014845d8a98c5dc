/*
 * Builds each of the four scenes from the game's own components. Register stores each builder in
 * Engine.Scenes under its build index, so Register must run before any scene loads. Small helpers
 * make a GameObject with a parent, local position, tag and active flag, then add text, an Image or
 * a Button to it. Game, the largest builder, creates every object first and sets the cross
 * references between them near its end, so each field points at an object that already exists.
 * Hazards, the shield and the scenery pieces are passed through Engine.Prefab for the poolers.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the four scenes that the scripts load by build index, from the game's own classes,
/// wired as the inspector would wire them. The values are the inspector's, chosen here.
/// Art is a blank placeholder: a sprite, clip or controller with a name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Bit 8 of a layer mask; the player's ground mask below is 1 &lt;&lt; 8, which is 256.
    /// </summary>
    public const int GroundLayer = 8;

    /// <summary>
    /// The indexes match Host.SceneNames: 0 splash, 1 loading, 2 game, 3 daily bonus.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes[0] = Splash;
        Engine.Scenes[1] = Loading;
        Engine.Scenes[2] = Game;
        Engine.Scenes[3] = DailyBonusScene;
    }

    /// <summary>
    /// A null parent leaves the object at the root. The position is local, so under a parent it is
    /// an offset from that parent. The active flag is applied last, after the tag and position.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    static TextMeshProUGUI Label(string name, Transform parent, string text, bool enabled = true)
    {
        // Disabled text keeps its string, but Host prints only enabled, non-empty text.
        var label = Make(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        label.enabled = enabled;
        return label;
    }

    /// <summary>
    /// These are two separate switches. enabled turns off only the Image component, which Host's
    /// Clickable reads as hidden, while active switches the whole GameObject.
    /// </summary>
    static GameObject Image(string name, Transform parent, bool enabled = true, bool active = true, string tag = "Untagged")
    {
        var g = Make(name, parent, active: active, tag: tag);
        g.AddComponent<Image>().enabled = enabled;
        return g;
    }

    static GameObject Button(string name, Transform parent, string label, UnityAction onClick)
    {
        var g = Image(name, parent);
        g.AddComponent<Button>().onClick.AddListener(onClick);
        // A null label adds no text child. An empty string still adds one, so
        // GetComponentInChildren can later find text on the daily reward button.
        if (label != null) Label("Label", g.transform, label);
        return g;
    }

    /// <summary>
    /// Each scene builds its own music player with an AudioSource, which Host's music line reads.
    /// </summary>
    static void MusicPlayerObject() => Make("MusicPlayer").AddComponent<MusicPlayer>().gameObject.AddComponent<AudioSource>();

    static void Splash()
    {
        MusicPlayerObject();
        var splash = Image("Splash", null);
        splash.AddComponent<Fader>();
        // The splash has no button. Besides the Fader, the only thing built here to move it on is
        // this Animator clip, given 2f and LoadMainScene.
        splash.AddComponent<Animator>().AddClip(null, 2f, "LoadMainScene");
    }

    static void Loading()
    {
        MusicPlayerObject();
        // The loading scene's only Slider, which Host's loading bar line also finds.
        var bar = Make("LoadingBar").AddComponent<Slider>();
        Make("Loading").AddComponent<LoadMainScene>().slider = bar;
    }

    static void DailyBonusScene()
    {
        MusicPlayerObject();
        var bonus = Make("DailyBonus").AddComponent<DailyBonus>();
        bonus.gameObject.AddComponent<AudioSource>();
        bonus.chestAC = Make("Chest").AddComponent<Animator>();
        bonus.glowAC = Make("Glow").AddComponent<Animator>();
        bonus.textAC = Make("RewardText").AddComponent<Animator>();
        var collect = Button("Collect", Make("Canvas").transform, "OPEN", bonus.OpenChest);
        // The Collect button starts with its Image and OPEN text off, so Host neither offers it
        // for clicking nor lists it as disabled.
        collect.GetComponent<Image>().enabled = false;
        collect.GetComponentInChildren<TextMeshProUGUI>().enabled = false;
        bonus.collectButton = collect.GetComponent<Button>();
    }

    /// <summary>
    /// Every hazard is either jumped or slid, since slideToAvoid is set as the opposite of
    /// jumpToAvoid. That is why Host prints either (jump) or (slide). Its BoxCollider2D is a
    /// trigger.
    /// </summary>
    static GameObject Hazard(string name, float y, bool jump, bool fall, bool bump, bool slip)
    {
        var g = Engine.Prefab(Make(name, null, 0, y, tag: "Hazard"));
        var hazard = g.AddComponent<Hazard>();
        hazard.jumpToAvoid = jump;
        hazard.slideToAvoid = !jump;
        hazard.fallDown = fall;
        hazard.bump = bump;
        hazard.slip = slip;
        g.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        g.AddComponent<BoxCollider2D>().isTrigger = true;
        g.AddComponent<AudioSource>();
        return g;
    }

    // A pooler over scenery pieces of one tag, and a first piece already in view.
    static void Scenery(string tag, float y, float width, int pieces)
    {
        // Every piece gets the same sprite, collider and ObjectSlider, prefab or not. The collider
        // is disabled and only its width is used, by Host to judge what is in view.
        GameObject Piece(string name, bool prefab)
        {
            var g = Make(name, null, 0, y, tag: tag);
            if (prefab) Engine.Prefab(g);
            g.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
            var box = g.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, 1);
            box.enabled = false;
            g.AddComponent<ObjectSlider>();
            return g;
        }
        var pooler = Make(tag + "Pooler").AddComponent<ObjectPooler>();
        pooler.pooledAmount = 3;
        // For example, Scenery("Sky", 2f, 12, 2) gives the pooler prefabs Sky1 and Sky2, and the
        // next line adds Sky0 to the scene.
        pooler.pooledObjects = Enumerable.Range(1, pieces).Select(i => Piece(tag + i, true)).ToArray();
        // Piece 0 is not a prefab: it sits in the scene from the start at x 0, so scenery is
        // visible before the pooler places any.
        Piece(tag + "0", false);
    }

    static void Game()
    {
        MusicPlayerObject();
        var ui = Make("UIManager").AddComponent<UIManager>();

        var ground = Make("Ground", null, 0, -3.5f);
        ground.layer = GroundLayer;
        // The ground is 2 high centred at y -3.5, so its top is at y -2.5; its 1,000,000 width
        // lies under the whole run.
        ground.AddComponent<BoxCollider2D>().size = new Vector2(1000000, 2);

        var playerObject = Make("Player", null, 0, -1.7f, tag: "Player");
        playerObject.AddComponent<Rigidbody2D>().gravityScale = 2;
        // The 1.6-high box centred at y -1.7 puts the player's bottom at -2.5, resting on the
        // ground's top.
        playerObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 1.6f);
        var playerAC = playerObject.AddComponent<Animator>();
        playerAC.AddClip("slide", 0.9f, "GetUp");
        playerObject.AddComponent<AudioSource>();
        var player = playerObject.AddComponent<PlayerController>();
        player.moveSpeed = 5;
        player.jumpForce = 10;
        player.groundCheckRadius = 0.1f;
        player.ground = 1 << GroundLayer;
        // Three skins, told apart by controller name. The first is worn at start, and Host prints
        // the worn controller's name as the skin.
        player.playerAnims = new[] { "Runner", "Ninja", "Robot" }.Select(n => new RuntimeAnimatorController(n)).ToArray();
        playerAC.runtimeAnimatorController = player.playerAnims[0];
        // 0.8 below the player's centre, so at y -2.5, exactly the ground's top; groundCheckRadius
        // 0.1 reaches a little either side.
        player.groundCheck = Make("GroundCheck", playerObject.transform, 0, -0.8f).transform;
        var glow = Make("Glow", playerObject.transform).AddComponent<SpriteRenderer>();
        glow.enabled = false;
        var visual = Make("Visual", playerObject.transform);
        visual.AddComponent<SpriteRenderer>();
        // A child of the player, 3 ahead and 1.7 up, so the camera follows the player with its
        // centre at y 0; orthographicSize 3 makes the view 6 units tall.
        var cameraObject = Make("Main Camera", playerObject.transform, 3, 1.7f, tag: "MainCamera");
        var camera = cameraObject.AddComponent<Camera>();
        camera.orthographicSize = 3;
        cameraObject.AddComponent<Animator>();

        var hazardPooler = Make("HazardPooler");
        var hazards = hazardPooler.AddComponent<ObjectPooler>();
        hazards.pooledAmount = 4;
        hazards.pooledObjects = new[]
        {
            Hazard("Hole", -2f, true, true, false, false),
            Hazard("Puddle", -2f, true, false, false, true),
            Hazard("Beam", -1.3f, false, false, true, false),
        };

        // A prefab tagged Pickup with a 0.6 square trigger and ShieldSound, which Host lists as
        // Shield.
        var shield = Engine.Prefab(Make("Shield", tag: "Pickup"));
        shield.AddComponent<Pickup>().sfx = new AudioClip("ShieldSound");
        shield.AddComponent<SpriteRenderer>();
        var shieldBox = shield.AddComponent<BoxCollider2D>();
        shieldBox.isTrigger = true;
        shieldBox.size = new Vector2(0.6f, 0.6f);

        Scenery("Sky", 2f, 12, 2);
        Scenery("Cloud", 3.2f, 8, 2);
        Scenery("NearElement", -1.5f, 6, 3);
        // The hills move with StaticObjectSlider, while the untagged FarMountains carry
        // FarElement, which Host prints along with their tint.
        var hills = Make("Hills", null, 0, -1f, tag: "NearElement");
        hills.AddComponent<StaticObjectSlider>();
        hills.AddComponent<SpriteRenderer>();
        var far = Make("FarMountains", null, 0, 0.5f);
        far.AddComponent<SpriteRenderer>();
        far.AddComponent<FarElement>();

        var gm = Make("GameManager").AddComponent<GameManager>();
        var score = Make("ScoreManager").AddComponent<ScoreManager>();
        var health = Make("HealthManager").AddComponent<HealthManager>();
        var ads = Make("ADSManager").AddComponent<ADSManager>();
        var iap = Make("IAPManager").AddComponent<IAPManager>();
        iap.gameObject.AddComponent<AudioSource>();
        var daily = Make("DailyRewardManager").AddComponent<DailyRewardManager>();

        // The tutorial trigger starts inactive, with a 0.2 wide, 6 high trigger box; the
        // GameManager holds it as tutorialTrigger.
        var trigger = Make("TutorialTrigger", active: false);
        var tutorial = trigger.AddComponent<Tutorial>();
        var triggerBox = trigger.AddComponent<BoxCollider2D>();
        triggerBox.isTrigger = true;
        triggerBox.size = new Vector2(0.2f, 6);

        // The HUD
        var canvas = Make("Canvas").transform;
        var touch = Make("TouchControls", canvas).AddComponent<TouchControls>();
        touch.tutorial = tutorial;
        var coinUI = Make("CoinUI", canvas).transform;
        var coinText = Label("CoinText", coinUI, "0");
        // The coin counter also opens the shop.
        var coinButton = Button("CoinButton", coinUI, null, () => ui.OpenDialog(ui.shopDialog));
        var coinImage = Image("CoinImage", coinUI, enabled: false);
        var scoreUI = Image("ScoreUI", canvas);
        scoreUI.AddComponent<Animator>();
        var scoreText = Label("ScoreText", scoreUI.transform, "");
        var gameLogo = Image("GameLogo", canvas);
        gameLogo.AddComponent<Animator>();
        var tapToPlay = Button("TapToPlay", canvas, "TAP TO PLAY", gm.TapToPlayClicked);
        tapToPlay.AddComponent<Animator>();
        var pauseButton = Button("PauseButton", canvas, null, () => ui.OpenDialog(ui.pauseDialog));
        var mainMenuButton = Button("MainMenuButton", canvas, null, () => ui.OpenDialog(ui.mainMenuDialog));
        var skinsButton = Button("SkinsButton", canvas, null, () => ui.OpenDialog(ui.skinDialog));
        // Its empty text child is later held as daily.dailyRewardText.
        var dailyButton = Button("DailyRewardButton", canvas, "", daily.ClaimReward);
        dailyButton.AddComponent<Animator>();
        var healthUI = Make("HealthUI", canvas);
        healthUI.AddComponent<Animator>();
        var fullHeart = new Sprite("FullHeart");
        // Five hearts, the same count as health.maxHealth below, all starting full.
        var hearts = Enumerable.Range(1, 5).Select(i => Image("Heart" + i, healthUI.transform)).ToArray();
        foreach (var heart in hearts) heart.GetComponent<Image>().sprite = fullHeart;

        // Both hint fingers start inactive; Host prints a hint line only while one can be found.
        var swipeFinger = Make("SwipeFinger", canvas, active: false);
        swipeFinger.AddComponent<Animator>();
        var holdFinger = Make("HoldFinger", canvas, active: false);
        var tutorialFader = Image("TutorialFader", canvas, active: false);
        var backs = Make("PopUpBack", canvas).AddComponent<PopUpBack>();
        // Fourteen faces: indexes 0 to 6 are Face0 to Face6 and 7 to 13 are AngryFace0 to
        // AngryFace6, so index 9 is AngryFace2. Host's angry tag depends on the Angry prefix.
        backs.Faces = Enumerable.Range(0, 14).Select(i => new Sprite(i < 7 ? "Face" + i : "AngryFace" + (i - 7))).ToArray();
        var coin = Make("PopUpCoin", canvas);
        coin.AddComponent<Animator>();
        coin.AddComponent<AudioSource>();
        // Three inactive pop-ups, each with its own slider and Destroy clip. They share the
        // backgrounds, coin, tutorial, hold finger, fader and touch layer.
        var popUps = Enumerable.Range(1, 3).Select(i =>
        {
            var g = Image("PopUp" + i, canvas, active: false);
            g.AddComponent<Animator>().AddClip("Destroy", 0.5f, "DestroyAnim");
            g.AddComponent<AudioSource>();
            var popUp = g.AddComponent<PopUp>();
            popUp.gameManager = gm;
            popUp.healthManager = health;
            popUp.player = playerObject;
            popUp.popUpBackGrounds = backs;
            popUp.coinToGive = coin;
            popUp.tutorial = tutorial;
            popUp.popUpSlider = Make("Slider", g.transform).AddComponent<Slider>();
            popUp.finger = holdFinger;
            popUp.tutorialFader = tutorialFader;
            popUp.touchLayer = touch.gameObject;
            return g;
        }).ToList();

        var countDown = Make("CountDown", canvas).AddComponent<CountDown>();
        // The countdown text starts disabled; CountDown enables it only while counting.
        countDown.countDownText = Label("CountDownText", countDown.transform, "", false);

        // The dialogs, over the fader
        ui.fader = Image("Fader", canvas, active: false);
        // Every dialog is tagged Dialog, which Host uses both to list dialogs and to keep their
        // buttons clickable over the fader. Each starts inactive, with its own AudioSource and the
        // UIManager.
        T Dialog<T>(string name) where T : DialogBase, new()
        {
            var g = Make(name, canvas, active: false, tag: "Dialog");
            g.AddComponent<AudioSource>();
            var d = g.AddComponent<T>();
            d.uIManager = ui;
            return d;
        }
        var menu = Dialog<MainMenuDialog>("MainMenuDialog");
        var settings = Dialog<SettingsDialog>("SettingsDialog");
        // The pause dialog uses only the base class.
        var pause = Dialog<DialogBase>("PauseDialog");
        var cont = Dialog<ContinueDialog>("ContinueDialog");
        var best = Dialog<BestScoreDialog>("BestScoreDialog");
        var shop = Dialog<ShopDialog>("ShopDialog");
        var skins = Dialog<SkinDialog>("SkinDialog");
        ui.mainMenuDialog = menu.gameObject;
        ui.settingsDialog = settings.gameObject;
        ui.pauseDialog = pause.gameObject;
        ui.continueDialog = cont.gameObject;
        ui.bestScoreDialog = best.gameObject;
        ui.shopDialog = shop.gameObject;
        ui.skinDialog = skins.gameObject;

        Button("Settings", menu.transform, "SETTINGS", () => ui.OpenDialog(ui.settingsDialog));
        Button("BestScore", menu.transform, "BEST SCORE", () => ui.OpenDialog(ui.bestScoreDialog));
        Button("Shop", menu.transform, "SHOP", () => ui.OpenDialog(ui.shopDialog));
        Button("MenuClose", menu.transform, null, () => ui.CloseDialog(ui.mainMenuDialog));

        // The sprites come in a fixed order, On, OnPressed, Off, OffPressed, which the tuple
        // assignments below rely on: Toggle("Music")[2] is MusicOff.
        Sprite[] Toggle(string name) => new[] { "On", "OnPressed", "Off", "OffPressed" }.Select(s => new Sprite(name + s)).ToArray();
        var m = Toggle("Music"); var s = Toggle("Sound"); var v = Toggle("Vibration");
        (settings.musicOn, settings.musicOnPressed, settings.musicOff, settings.musicOffPressed) = (m[0], m[1], m[2], m[3]);
        (settings.soundOn, settings.soundOnPressed, settings.soundOff, settings.soundOffPressed) = (s[0], s[1], s[2], s[3]);
        (settings.vibOn, settings.vibOnPressed, settings.vibOff, settings.vibOffPressed) = (v[0], v[1], v[2], v[3]);
        settings.musicToggle = Button("Music", settings.transform, null, settings.ToggleMusic).GetComponent<Button>();
        settings.soundToggle = Button("Sound", settings.transform, null, settings.ToggleSound).GetComponent<Button>();
        settings.vibrationToggle = Button("Vibration", settings.transform, null, settings.ToggleVibration).GetComponent<Button>();
        Button("SettingsClose", settings.transform, null, () => ui.CloseDialog(ui.settingsDialog));

        // Closes the pause dialog, then counts down. CountDown sets the time scale to 1 once its
        // timer, started at 4, has fallen to 1, about three seconds of unscaled time.
        Button("Resume", pause.transform, "RESUME", () => { ui.CloseDialog(ui.pauseDialog); countDown.StartCountDown(); });

        cont.countDownText = Label("CountDownText", cont.transform, "");
        // Labelled with its price, 50, and calls BuyLife with false.
        Button("BuyLife", cont.transform, "50", () => cont.BuyLife(false));
        Button("WatchAd", cont.transform, "WATCH AD", cont.WatchAd);

        // Four stars, all hidden at start and sharing one Star sprite.
        best.stars = Enumerable.Range(1, 4).Select(i => Image("Star" + i, best.transform, enabled: false)).ToArray();
        var star = new Sprite("Star");
        foreach (var image in best.stars) image.GetComponent<Image>().sprite = star;
        best.scoreText = Label("BestScoreText", best.transform, "");
        Button("BestScoreClose", best.transform, null, () => ui.CloseDialog(ui.bestScoreDialog));

        Button("Buy200", shop.transform, "200", iap.Buy200Coins);
        Button("Buy500", shop.transform, "500", iap.Buy500Coins);
        Button("Buy1300", shop.transform, "1300", iap.Buy1300Coins);
        Button("Restore", shop.transform, "RESTORE", iap.RestorePurchases);
        Button("ShopClose", shop.transform, null, () => ui.CloseDialog(ui.shopDialog));

        // Each skin's buy button lies over its select button, under the same name.
        int[] ids = { 0, 1, 2 };
        // Each lambda captures its own Select parameter i, so button Skin1 calls SelectSkin(1).
        skins.wearButtons = ids.Select(i => Button("Skin" + i, skins.transform, "SELECT", () => skins.SelectSkin(i))).ToArray();
        // Made after the select buttons, so each SkinN name has two buttons; Host's click takes
        // whichever of the two is last and clickable.
        skins.buyButtons = ids.Select(i => Button("Skin" + i, skins.transform, "1000", () => skins.BuySkin(i))).ToArray();
        skins.player = player;
        skins.playerVisual = visual.transform;
        skins.gameManager = gm;
        Button("SkinClose", skins.transform, null, () => ui.CloseDialog(ui.skinDialog));

        // The wiring the inspector holds
        player.gameManager = gm;
        player.touchControls = touch;

        gm.popUps = popUps;
        // popUpSpawnRate and the other tuning values are set as they stand; the hazard distances
        // run from 12 to 16, a range of 4.
        gm.popUpSpawnRate = 10;
        gm.popUpChangeRate = 50;
        gm.faceChangeThreshold = 0.5f;
        gm.camMoveDuration = 1;
        gm.minHazardDistance = 12;
        gm.maxHazardDistance = 16;
        gm.shieldSpawnPercentage = 30;
        gm.shield = shield;
        gm.uIManager = ui;
        gm.player = player;
        gm.playerAC = playerAC;
        gm.playerVisual = visual.transform;
        gm.hazardPooler = hazardPooler;
        gm.tutorialTrigger = trigger;
        gm.dailyRewardButton = dailyButton;
        gm.touchControls = touch.gameObject;
        gm.skinDialogButton = skinsButton;
        gm.mainMenuButton = mainMenuButton;
        gm.pauseButton = pauseButton;
        gm.gameLogo = gameLogo;
        gm.tapToPlay = tapToPlay;
        gm.healthUI = healthUI;
        gm.coinText = coinText;
        // The coin button and coin image are stored as Image components, and these same two are
        // handed to HealthManager and ContinueDialog below.
        gm.coinButton = coinButton.GetComponent<Image>();
        gm.coinImage = coinImage.GetComponent<Image>();
        gm.scoreText = scoreText;
        gm.scoreUI = scoreUI.GetComponent<Image>();

        score.scorePerSeconds = 10;
        score.scoreText = scoreText;

        health.gameManager = gm;
        health.uIManager = ui;
        health.player = player;
        // Matches the five hearts made above.
        health.maxHealth = 5;
        health.healthUI = healthUI;
        health.touchControlsLayer = touch;
        health.CoinButton = gm.coinButton;
        health.CoinImage = gm.coinImage;
        health.lives = hearts;
        health.fullHeart = fullHeart;
        health.emptyHeart = new Sprite("EmptyHeart");

        ads.Rewarded_ID = "example-rewarded";
        // Adding the ID to AdUnits lets RewardBasedVideoAd.LoadAd succeed for it; any other ID
        // raises OnAdFailedToLoad.
        GoogleMobileAds.Api.RewardBasedVideoAd.AdUnits.Add(ads.Rewarded_ID);
        ads.continueDialog = cont;

        // The reward text comes from the daily button's empty label child.
        daily.hours = 24;
        daily.rewardAmount = 100;
        daily.dailyRewardButton = dailyButton.GetComponent<Button>();
        daily.dailyRewardText = dailyButton.GetComponentInChildren<TextMeshProUGUI>();
        daily.coinText = coinText;

        tutorial.gameManager = gm;
        tutorial.player = playerObject;
        tutorial.finger = swipeFinger;
        tutorial.tutorialFader = tutorialFader;
        tutorial.touchControls = touch.gameObject;

        // CountDown calls continueDialog.CountdownEnded when calledFromContinueDialog is set;
        // cont.resumeCountDown below links the two the other way.
        countDown.continueDialog = cont;

        cont.gameManager = gm;
        cont.healthManager = health;
        cont.player = player;
        cont.playerAnimator = playerAC;
        cont.playerVisual = visual.transform;
        cont.aDSManager = ads;
        cont.mainCamera = camera;
        cont.resumeCountDown = countDown;
        cont.tapToPlay = tapToPlay;
        cont.pauseButton = pauseButton;
        cont.mainMenuButton = mainMenuButton;
        cont.ScoreUI = scoreUI;
        cont.coinText = coinText;
        cont.coinButton = gm.coinButton;
        cont.coinImage = gm.coinImage;
        cont.touchControls = touch;
    }
}
