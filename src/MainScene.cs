/*
 * The main scene, built in code with Unity's API: what the scene file would hold. Load creates the
 * camera, the managers, the ball, the pools, the templates and the UI, and sets the fields that the
 * scripts read. The engine then starts them on its first frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The helpers at the bottom build each object parent first, then its position, components and
/// fields. Load and CreateBall use them for the level pieces, and CreateUI uses them for the
/// canvas.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Box puts every box on this layer, and the ball's collisionMask 1 &lt;&lt; 8 (256) selects
    /// only this layer.
    /// </summary>
    private const int PlatformLayer = 8;
    private static readonly Vector3 ballStart = new Vector3(-46.43f, 4.98f, 2.7965f);
    /// <summary>
    /// The camera's position relative to the ball, which is also handed to Player.offset.
    /// </summary>
    private static readonly Vector3 cameraOffset = new Vector3(3f, 1f, -17f);

    public static void Load()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        // Camera.main finds cameras by this tag.
        cameraObject.tag = "MainCamera";
        // Only x and y follow the ball. From ballStart this gives (-43.43, 5.98, -17), with z
        // taken from cameraOffset alone and not 2.7965 - 17.
        cameraObject.transform.position = new Vector3(ballStart.x + cameraOffset.x, ballStart.y + cameraOffset.y, cameraOffset.z);
        cameraObject.AddComponent<Camera>();

        new GameObject("AudioManager").AddComponent<AudioManager>();
        new GameObject("AdManager").AddComponent<AdManagerMoPub>();
        IAPManager iapManager = new GameObject("IAPManager").AddComponent<IAPManager>();
        FadeScreen fadeScreen = new GameObject("FadeScreen").AddComponent<FadeScreen>();
        CustomizationManager customizationManager = new GameObject("CustomizationManager").AddComponent<CustomizationManager>();
        // Two looks, unlocked at levels 2 and 5, matching the two alternatePlayerObjects that
        // CreateBall gives the ball.
        customizationManager.customizationData = new CustomizationManager.CustomizationData[]
        {
            new CustomizationManager.CustomizationData { unlockLevel = 2 },
            new CustomizationManager.CustomizationData { unlockLevel = 5 }
        };

        GameObject templates = new GameObject("Templates");
        // Because this parent is inactive, the explosions and the start platform built under it
        // are inactive in the hierarchy, so they neither show nor run while parked here.
        templates.SetActive(false);
        ParticleSystem boxExplosion = Child("BoxExplosion", templates.transform, Vector3.zero).AddComponent<ParticleSystem>();
        ParticleSystem playerExplosion = Child("PlayerExplosion", templates.transform, Vector3.zero).AddComponent<ParticleSystem>();
        GameObject startPlatform = Box<PlatformSolid>("StartPlatform", templates.transform, Vector3.zero, new Color(0.3f, 0.8f, 0.3f), boxExplosion);
        // Replaces the 2 x 2 x 2 scale that Box sets, making the start platform wider and flatter.
        startPlatform.transform.localScale = new Vector3(3f, 1f, 2f);
        // A kinematic body moves only by code, never by gravity or collisions.
        startPlatform.AddComponent<Rigidbody>().isKinematic = true;

        Player player = CreateBall();
        // The explosion template is made before the ball so it can be handed over here.
        player.playerExplosion = playerExplosion;

        PoolManager poolManager = new GameObject("PoolManager").AddComponent<PoolManager>();
        // Each pool gets its own root, 100 apart and far below the ball's start height of 4.98, so
        // parked pieces sit outside the play area.
        poolManager.platformGroup = Group("Platforms", new Vector3(0f, -1000f, 0f));
        poolManager.obstacleGroup = Group("Obstacles", new Vector3(0f, -1100f, 0f));
        poolManager.collectibleGroup = Group("Collectibles", new Vector3(0f, -1200f, 0f));
        poolManager.pointsTextGroup = Group("PointsTexts", new Vector3(0f, -1300f, 0f));
        // Builds ten of each box kind and each points text, placed in rows at local y 0, 20 and 40
        // and columns 10 apart so parked pieces don't overlap.
        for (int i = 0; i < 10; i++)
        {
            Box<Platform>("Box", poolManager.platformGroup, new Vector3(i * 10f, 0f, 0f), new Color(1f, 0.6f, 0.2f), boxExplosion);
            PlatformFalling falling = Box<PlatformFalling>("FallingBox", poolManager.platformGroup, new Vector3(i * 10f, 20f, 0f), new Color(0.9f, 0.3f, 0.3f), boxExplosion).GetComponent<PlatformFalling>();
            // The falling box and its flag pole get kinematic bodies, so physics leaves them where
            // they are placed.
            falling.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            falling.frontSymbol = Child("FrontSymbol", falling.transform, new Vector3(0f, 0f, -1f));
            falling.frontSymbol.AddComponent<MeshRenderer>();
            falling.flagPole = Child("FlagPole", falling.transform, new Vector3(-0.531f, 2.45f, 0.474f));
            falling.flagPole.AddComponent<Rigidbody>().isKinematic = true;
            // RandomBox must be a Platform because Box requires it; its question mark child sits
            // in front at local z -1.
            RandomBox randomBox = Box<RandomBox>("RandomBox", poolManager.platformGroup, new Vector3(i * 10f, 40f, 0f), new Color(0.6f, 0.3f, 0.9f), boxExplosion).GetComponent<RandomBox>();
            randomBox.questionMark = Child("QuestionMark", randomBox.transform, new Vector3(0f, 0f, -1f));

            // One +10 and one +20 points text are pooled per column, next to the boxes.
            PointsText("PointsText", "+10", poolManager.pointsTextGroup, new Vector3(i * 10f, 0f, 0f)).AddComponent<PointsText>();
            PointsText("PointsTextX20", "+20", poolManager.pointsTextGroup, new Vector3(i * 10f, 20f, 0f)).AddComponent<PointsTextX20>();
        }
        // Five obstacles of each kind; both are named and tagged Obstacle, so only the component
        // type tells them apart.
        for (int i = 0; i < 5; i++)
        {
            Trigger("Obstacle", poolManager.obstacleGroup, new Vector3(i * 10f, 0f, 0f)).AddComponent<Obstacle>();
            Trigger("Obstacle", poolManager.obstacleGroup, new Vector3(i * 10f, 20f, 0f)).AddComponent<ObstacleMoving>();
        }
        // Ten collectibles of each kind, all named and tagged Collectible.
        for (int i = 0; i < 10; i++)
        {
            Trigger("Collectible", poolManager.collectibleGroup, new Vector3(i * 10f, 0f, 0f)).AddComponent<Collectible>();
            Trigger("Collectible", poolManager.collectibleGroup, new Vector3(i * 10f, 20f, 0f)).AddComponent<CollectibleTrajectory>();
        }

        LevelCreationManager levelCreationManager = new GameObject("LevelCreationManager").AddComponent<LevelCreationManager>();
        // The level builder gets the start platform template, not a pooled box.
        levelCreationManager.platformSolid = startPlatform;

        TrajectoryCalc trajectoryCalc = new GameObject("TrajectoryCalc").AddComponent<TrajectoryCalc>();
        trajectoryCalc.player = player;

        // The background stands at z 50, beyond the ball at z 2.7965 as seen from the camera at z
        // -17. Game keeps only its material.
        GameObject background = new GameObject("Background");
        background.transform.position = new Vector3(0f, 0f, 50f);

        Game game = new GameObject("Game").AddComponent<Game>();
        // At level 1 the chance tables offer only Platform and Collectible, and no obstacle, since
        // every other kind starts at level 3 or later.
        game.currentLevel = 1;
        game.player = player;
        game.levelCreationManager = levelCreationManager;
        game.backGroundMat = background.AddComponent<MeshRenderer>().material;
        // The UI is built last because its buttons are wired to the game, the purchase manager,
        // the fade screen and the customisation manager made above.
        CreateUI(game, iapManager, fadeScreen, customizationManager);
    }

    private static Player CreateBall()
    {
        GameObject ball = new GameObject("Ball");
        ball.transform.position = ballStart;
        ball.AddComponent<MeshRenderer>();
        ball.AddComponent<SphereCollider>();
        Rigidbody body = ball.AddComponent<Rigidbody>();
        // Kinematic and without gravity, so Unity's physics never moves the ball and its flight is
        // left to the scripts.
        body.isKinematic = true;
        body.useGravity = false;
        ball.AddComponent<Animator>();

        // PhysicsStats and Player share this one SimSphere object.
        GameObject simSphere = new GameObject("SimSphere");
        PhysicsStats physicsStats = ball.AddComponent<PhysicsStats>();
        physicsStats.gravity = 9f;
        physicsStats.gravityMultiplier = 1f;
        physicsStats.drag = 0.5f;
        physicsStats.collisionMask = 1 << PlatformLayer;
        physicsStats.simSphere = simSphere;
        physicsStats.trajectLine = new GameObject("Trajectory").AddComponent<LineRenderer>();
        // With no points, no trajectory line is drawn until points are set.
        physicsStats.trajectLine.positionCount = 0;

        Player player = ball.AddComponent<Player>();
        player.jumpMultiplier = 2f;
        player.offset = cameraOffset;
        player.simSphere = simSphere;
        player.dragLine = new GameObject("DragLine").AddComponent<LineRenderer>();
        player.dragLine.enabled = false;
        player.moveTrail = Child("Trail", ball.transform, Vector3.zero).AddComponent<TrailRenderer>();
        player.landExplosion = new GameObject("LandParticles").AddComponent<ParticleSystem>();
        player.jumpExplosion = new GameObject("JumpParticles").AddComponent<ParticleSystem>();
        // Two looks, one per CustomizationData entry, each with its own trail beneath it.
        player.alternatePlayerObjects = new CustomisationObject[2];
        for (int i = 0; i < player.alternatePlayerObjects.Length; i++)
        {
            GameObject look = Child("Look" + (i + 1), ball.transform, Vector3.zero);
            look.AddComponent<MeshRenderer>();
            player.alternatePlayerObjects[i] = look.AddComponent<CustomisationObject>();
            player.alternatePlayerObjects[i].trail = Child("Trail", look.transform, Vector3.zero).AddComponent<TrailRenderer>();
            // Every look starts inactive, so the ball wears none until one is switched on; the
            // host's Describe reports a look only when one is active.
            look.SetActive(false);
        }
        return player;
    }

    private static void CreateUI(Game game, IAPManager iapManager, FadeScreen fadeScreen, CustomizationManager customizationManager)
    {
        // The canvas is a root object, and each panel below is placed on it by anchored position.
        Transform canvas = Ui("Canvas", null, 0f, 0f).transform;

        GameObject mainMenu = Ui("MainMenuUI", canvas, 0f, 0f);
        Button(mainMenu, "Play", 0f, -200f, () => game.SetPlayerActive(true));
        // Created without a listener because ToggleSound can only be wired once the SettingsButton
        // component exists on the same object.
        GameObject settings = Button(mainMenu, "Settings", -300f, -700f, null).gameObject;
        game.settingsButton = settings.AddComponent<SettingsButton>();
        // Starts empty; SettingsButton fills it with Sound On or Sound Off.
        game.settingsButton.soundText = Label(settings, "Sound", 0f, 0f, "");
        settings.GetComponent<Button>().onClick.AddListener(game.settingsButton.ToggleSound);
        Button(mainMenu, "Restore", 0f, -700f, iapManager.RestorePurchases);
        game.noAdsButton = Button(mainMenu, "NoAds", 300f, -700f, game.ShowAdButtonConfirmation).gameObject;
        // Buys coins_10 through IAPButton; a completed purchase calls Purchase10Coins, and the
        // product passed in is ignored.
        IAPButton coins10 = Button(mainMenu, "Coins10", 300f, -850f, null).gameObject.AddComponent<IAPButton>();
        coins10.productId = "coins_10";
        coins10.onPurchaseComplete.AddListener(product => game.Purchase10Coins());
        // Built active but placed at y -5752, far from the menu's other elements; NoAds and
        // NoAdsNo call Game's ShowAdButtonConfirmation and HideAdButtonConfirmation.
        game.noAdsConfirmationWindow = Ui("NoAdsWindow", mainMenu.transform, -79f, -5752f);
        // Yes starts the purchase and closes the window in the same click.
        Button(game.noAdsConfirmationWindow, "NoAdsYes", -150f, 0f, () => { iapManager.BuyNonConsumable(); game.HideAdButtonConfirmation(); });
        Button(game.noAdsConfirmationWindow, "NoAdsNo", 150f, 0f, game.HideAdButtonConfirmation);
        Ui("Ring", mainMenu.transform, 0f, 300f).AddComponent<Ring>();
        Ui("MenuBall", mainMenu.transform, 0f, 300f).AddComponent<MenuItemSpin>();
        game.mainMenuUI = mainMenu;

        game.gameUI = Ui("GameUI", canvas, 0f, 0f);
        // Level, NextLevel and Score start empty.
        game.levelText = Label(game.gameUI, "Level", -300f, 800f, "");
        game.nextLevelText = Label(game.gameUI, "NextLevel", 300f, 800f, "");
        game.scoreText = Label(game.gameUI, "Score", 0f, 650f, "");
        game.tutorialHand = Ui("TutorialHand", game.gameUI.transform, 0f, -300f).AddComponent<Image>();
        game.tutorialHand.gameObject.SetActive(false);

        // The coin count hangs from the canvas itself rather than from a panel, so it stays shown
        // whichever panel is active.
        game.currencyText = Label(canvas.gameObject, "Coins", 400f, 900f, "");
        game.levelProgressPanel = Ui("LevelProgress", canvas, 0f, -301f).GetComponent<RectTransform>();
        game.levelBar = Ui("LevelBar", game.levelProgressPanel, 0f, 254f).AddComponent<Image>();
        // Fills as many icons as Game's boxIcons array already holds, each starting at y 1000
        // inside the progress panel.
        for (int i = 0; i < game.boxIcons.Length; i++)
        {
            game.boxIcons[i] = Ui("BoxIcon" + (i + 1), game.levelProgressPanel, 0f, 1000f).AddComponent<RawImage>();
        }
        // Starts at y 10000, far off the canvas.
        game.animatedBoxIcon = Ui("AnimatedBoxIcon", canvas, 0f, 10000f).GetComponent<RectTransform>();

        game.winUI = Ui("WinUI", canvas, 0f, 0f);
        game.winUI.AddComponent<WinUI>();
        game.winLevelText = Label(game.winUI, "WinLevel", 0f, 500f, "");
        game.winScoreText = Label(game.winUI, "WinScore", 0f, 350f, "");
        game.winScoreBestText = Label(game.winUI, "WinBest", 0f, 250f, "");
        for (int i = 0; i < game.coinIcons.Length; i++)
        {
            game.coinIcons[i] = Ui("CoinIcon" + (i + 1), game.winUI.transform, 0f, 336f).AddComponent<RawImage>();
        }
        game.noCoinsLine = Ui("NoCoinsLine", game.winUI.transform, 0f, -90f);
        // NextLevelButton sits on WinUI itself; its button field is the Next button, whose click
        // calls its StartUseButton.
        NextLevelButton nextLevelButton = game.winUI.AddComponent<NextLevelButton>();
        nextLevelButton.button = Button(game.winUI, "Next", 0f, -400f, nextLevelButton.StartUseButton);
        Button(game.winUI, "Home", 0f, -600f, () => game.StartInitStage(4));
        // Hidden only after all its children are built; hiding the parent hides them too.
        game.winUI.SetActive(false);

        game.deathUI = Ui("DeathUI", canvas, 0f, 0f);
        game.deathLevelText = Label(game.deathUI, "DeathLevel", 0f, 500f, "");
        game.deathScoreText = Label(game.deathUI, "DeathScore", 0f, 350f, "");
        game.deathScoreBestText = Label(game.deathUI, "DeathBest", 0f, 250f, "");
        Button(game.deathUI, "Restart", 0f, -600f, () => game.StartInitStage(1));

        // The coin and ad continue offers are both children of DeathUI, at the same place (0,
        // -300).
        game.continueWithCoinUI = Ui("ContinueWithCoinUI", game.deathUI.transform, 0f, -300f);
        ContinueWithCoinButton coinButton = game.continueWithCoinUI.AddComponent<ContinueWithCoinButton>();
        coinButton.coinConfirmation = Ui("CoinPopup", game.continueWithCoinUI.transform, 0f, 300f);
        coinButton.button = Button(game.continueWithCoinUI, "ContinueCoin", 0f, 0f, coinButton.ShowCoinConfirmation);
        // Yes closes the popup before StartUseButton runs.
        Button(coinButton.coinConfirmation, "CoinYes", -150f, 0f, () => { coinButton.coinConfirmation.SetActive(false); coinButton.StartUseButton(); });
        Button(coinButton.coinConfirmation, "CoinNo", 150f, 0f, () => coinButton.coinConfirmation.SetActive(false));
        // The popup is hidden on its own, so showing ContinueWithCoinUI does not bring it back.
        coinButton.coinConfirmation.SetActive(false);

        game.continueWithAdUI = Ui("ContinueWithAdUI", game.deathUI.transform, 0f, -300f);
        ContinueWithAdButton adButton = game.continueWithAdUI.AddComponent<ContinueWithAdButton>();
        adButton.rewardAdPopup = Ui("AdPopup", game.continueWithAdUI.transform, 0f, 300f);
        adButton.button = Button(game.continueWithAdUI, "ContinueAd", 0f, 0f, () => adButton.rewardAdPopup.SetActive(true));
        // The +5 AdCoins label sits on the ad button.
        adButton.extraCoinText = Label(adButton.button.gameObject, "AdCoins", 0f, 0f, "+5");
        adButton.adIcon = Ui("AdIcon", adButton.button.transform, -100f, 0f).AddComponent<Image>();
        Button(adButton.rewardAdPopup, "AdYes", -150f, 0f, () => { adButton.rewardAdPopup.SetActive(false); adButton.StartUseButton(); });
        // No calls DeclineAdPrompt instead of just hiding the popup.
        Button(adButton.rewardAdPopup, "AdNo", 150f, 0f, adButton.DeclineAdPrompt);
        adButton.rewardAdPopup.SetActive(false);
        game.deathUI.SetActive(false);

        game.rateMenu = Ui("RateMenu", canvas, 0f, 0f);
        // Rate calls RateMeButton and then closes the menu.
        Button(game.rateMenu, "Rate", -150f, 0f, () => { game.RateMeButton(); game.rateMenu.SetActive(false); });
        Button(game.rateMenu, "RateLater", 150f, 0f, () => game.rateMenu.SetActive(false));
        game.rateMenu.SetActive(false);

        // The unlock banner stays hidden until CustomisationBanner.ShowBanner activates it.
        GameObject banner = Ui("CustomisationBanner", canvas, 0f, 700f);
        Label(banner, "BannerText", 0f, 0f, "New look unlocked!");
        customizationManager.customisationBanner = banner.AddComponent<CustomisationBanner>();
        banner.SetActive(false);

        fadeScreen.fadeImage = Ui("Fade", canvas, 0f, 0f).AddComponent<Image>();
        // Black at alpha 0 and inactive. FadeScreen.Fade activates it and counts alpha up from 0,
        // so with fadeTime 0.25 a fade to black rises 4 per second and takes about 0.25 s.
        fadeScreen.fadeImage.color = new Color(0f, 0f, 0f, 0f);
        fadeScreen.fadeImage.gameObject.SetActive(false);
    }

    private static GameObject Child(string name, Transform parent, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        // The parent must be set before the local position; in the other order, reparenting would
        // keep the world position and shift the local one.
        child.transform.parent = parent;
        child.transform.localPosition = localPosition;
        return child;
    }

    private static Transform Group(string name, Vector3 position)
    {
        GameObject group = new GameObject(name);
        // A root object at a world position, used as a pool parent.
        group.transform.position = position;
        return group.transform;
    }

    /// <summary>
    /// T must be a Platform, and its boxExplosion, centerMarker and flagText are filled in here.
    /// </summary>
    private static GameObject Box<T>(string name, Transform parent, Vector3 localPosition, Color color, ParticleSystem explosion) where T : Platform
    {
        GameObject box = Child(name, parent, localPosition);
        box.tag = "Platform";
        box.layer = PlatformLayer;
        box.transform.localScale = new Vector3(2f, 2f, 2f);
        // Renderer.material gives this box its own material instance, so the colour set here
        // touches no other box.
        box.AddComponent<MeshRenderer>().material.SetColor("_Color", color);
        box.AddComponent<BoxCollider>();
        T platform = box.AddComponent<T>();
        platform.boxExplosion = explosion;
        // One unit above the centre in local space, which is two world units at scale 2; the flag
        // text at local y 2 ends up four world units up.
        platform.centerMarker = Child("CenterMarker", box.transform, new Vector3(0f, 1f, 0f));
        platform.centerMarker.AddComponent<MeshRenderer>();
        platform.flagText = Child("Flag", box.transform, new Vector3(0f, 2f, 0f)).AddComponent<TextMesh>();
        return box;
    }

    private static GameObject Trigger(string tag, Transform parent, Vector3 localPosition)
    {
        GameObject trigger = Child(tag, parent, localPosition);
        // Name and tag are the same string.
        trigger.tag = tag;
        trigger.AddComponent<MeshRenderer>();
        // A trigger collider reports overlaps without blocking the ball.
        trigger.AddComponent<BoxCollider>().isTrigger = true;
        return trigger;
    }

    private static GameObject PointsText(string name, string text, Transform parent, Vector3 localPosition)
    {
        GameObject pointsText = Child(name, parent, localPosition);
        pointsText.AddComponent<Animator>();
        pointsText.AddComponent<TextMesh>().text = text;
        return pointsText;
    }

    private static GameObject Ui(string name, Transform parent, float x, float y)
    {
        // Passing typeof(RectTransform) makes the object's transform a RectTransform, which
        // anchoredPosition needs.
        GameObject ui = new GameObject(name, typeof(RectTransform));
        // With a null parent the object is a root, as the canvas is.
        ui.transform.parent = parent;
        ui.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        return ui;
    }

    private static Text Label(GameObject parent, string name, float x, float y, string text)
    {
        Text label = Ui(name, parent.transform, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Button Button(GameObject parent, string name, float x, float y, UnityAction onClick)
    {
        GameObject buttonObject = Ui(name, parent.transform, x, y);
        buttonObject.AddComponent<Image>();
        Button button = buttonObject.AddComponent<Button>();
        // A null listener leaves the button unwired for callers that wire it later, as Settings
        // does.
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }
}
