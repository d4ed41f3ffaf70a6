// The game's scene, built in code from the game's classes as the Unity scene holds it: objects, their
// scripts and the public fields the scene sets. Art is blank placeholders. The example and the tests load it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MyJetWars.OnlineServices.HandlerComponents;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Holds the built scene's key objects so the command line and tests can drive and read it; Build
/// fills every field before Engine.Play wakes any script.
/// </summary>
public class GameScene
{
    /// <summary>
    /// These three start colours go to every beam through Beam. Program's Show names a stone's
    /// colour by testing r == 1 for red, then g &gt; 0 for teal, else black, so these values must
    /// keep passing those tests in that order.
    /// </summary>
    public static readonly ParticleSystem.MinMaxGradient red = new ParticleSystem.MinMaxGradient(new Color(1, 0, 0));
    public static readonly ParticleSystem.MinMaxGradient teal = new ParticleSystem.MinMaxGradient(new Color(0, 0.5f, 0.5f));
    public static readonly ParticleSystem.MinMaxGradient black = new ParticleSystem.MinMaxGradient(Color.black);

    // Where the scene's UI objects stand; the rest stand in the canvas.
    static readonly string[] layout =
    {
        "panelMainMenu: buttonStart",
        "panelGame: pauseButton panelFirstStage labelGainedScore",
        "panelFirstStage: labelFirstStageSpeed",
        "labelGainedScore: labelGoal",
        "panelScoreboard: labelStage panelCompletedStage panelPausedGame panelGameOver collectionScore buttonScoreInfo collectionScoreInfo " +
            "collectionRetryConfirmation collectionExitConfirmation panelIncreaseAccuracy panelIncreaseRetries powerInfo0 powerInfo1 powerInfo2",
        "collectionScore: labelSpeed labelScore labelAccuracy labelTotalScore buttonIncreaseAccuracy",
        "panelCompletedStage: buttonRetry1", "panelPausedGame: buttonRetry2", "panelGameOver: buttonRetry3",
        "buttonRetry1: labelButtonRetry1", "buttonRetry2: labelButtonRetry2", "buttonRetry3: labelButtonRetry3",
        "panelIncreaseAccuracy: labelAccuracyInfo labelAccuracyAdInfo labelAccuracyPurchInfo labelNoAdsAccuracy buttonAccAds buttonAccPurchase",
        "panelIncreaseRetries: labelRetryInfo buttonRetryAdInfo buttonRetryPurchaseInfo labelRetryAdInfo labelRetryPurchaseInfo labelNoAdsRetry buttonRetryAds buttonRetryPurchase",
        "panelError: labelError",
    };

    /// <summary>
    /// BuildGui deactivates these after reparenting, along with every ballInfo and powerInfo
    /// object. A name here takes effect only if an object of that name is in ui, and hiding a
    /// parent also hides the children moved under it.
    /// </summary>
    static readonly string[] hiddenAtStart =
    {
        "panelFirstStage", "panelPausedGame", "panelCompletedStage", "panelGameOver", "panelIncreaseAccuracy", "panelIncreaseRetries",
        "panelAuthenticationFailed", "panelQuitConfirmation", "collectionScoreInfo", "collectionRetryConfirmation", "collectionExitConfirmation",
        "labelNoAdsRetry", "labelNoAdsAccuracy", "ballInfoPausedText",
    };

    /// <summary>
    /// Root of all UI made through Ui; BuildGui indexes its direct children by name before the
    /// layout moves any of them.
    /// </summary>
    public Transform canvas;
    public MainMenuHandler gui;
    public PlayerHandler player;
    public GameChecker checker;
    public PowerUpHandler powers;
    public AudioSource music;
    /// <summary>
    /// Shared by the settings scripts and read back by Show: background by SetBackgroundColor and
    /// SetStaticBackground, GUI by SetGUIColor and SetGUITransparency, and text through
    /// labelStage's font material.
    /// </summary>
    public Material backgroundMaterial = new Material(), guiMaterial = new Material(), errorMaterial = new Material(), textMaterial = new Material();
    public Mesh backgroundMesh;
    /// <summary>
    /// Every object that was a direct canvas child when BuildGui ran, by name, kept after
    /// reparenting. The score-info icon and the settings controls are not in it, because they are
    /// created under other parents.
    /// </summary>
    public readonly Dictionary<string, Transform> ui = new Dictionary<string, Transform>();
    /// <summary>
    /// Keyed by the names BuildSettings gives the controls; the slider and toggle commands look
    /// them up by these names, so any other name throws KeyNotFoundException.
    /// </summary>
    public readonly Dictionary<string, Slider> sliders = new Dictionary<string, Slider>();
    public readonly Dictionary<string, Toggle> toggles = new Dictionary<string, Toggle>();

    // A fresh play session: the scene is built, loaded and run for a second, the launch.
    public static GameScene Load(int seed)
    {
        // Resets engine time, input, saved prefs and script statics first, so nothing from an
        // earlier session carries into this build.
        Engine.NewScene();
        // The seed fixes UnityEngine.Random, so the same seed and commands repeat the same random
        // draws.
        UnityEngine.Random.InitState(seed);
        var scene = new GameScene();
        scene.Build();
        // Play wakes scripts with Awake and OnEnable, so Build must already have created every
        // object and set every public field.
        Engine.Play();
        // One second is 60 steps at the default frame rate. The first step sends Start to each
        // enabled active script, which is where UserHandler begins its Firebase check and
        // AdsHandler initializes ads.
        Engine.Run(1);
        return scene;
    }

    void Build()
    {
        // Tagged MainCamera so Camera.main finds it; Program's Tap and the engine's touch handling
        // convert between screen and world through it.
        var camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.GetComponent<Camera>().orthographicSize = 8;
        camera.transform.position = new Vector3(0, 0, -10);

        // Made before BuildGui, because Ui parents the UI objects to it.
        canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        BuildGui();

        var services = new GameObject("Services", typeof(UserHandler), typeof(UserAchievementHandler), typeof(AdsHandler));
        var ads = services.GetComponent<AdsHandler>();
        // Set before Play, because AdsHandler.Start passes gameId to Advertisement.Initialize.
        ads.gameId = "example";
        gui.buttonAccAds.onClick.AddListener(ads.ShowAccuracyAd);
        gui.buttonRetryAds.onClick.AddListener(ads.ShowRetryAd);
        gui.buttonRetryAdInfo.onClick.AddListener(gui.ButtonAddRetriesPressed);
        gui.buttonRetryPurchaseInfo.onClick.AddListener(gui.ButtonDoubleRetriesPressed);
        gui.buttonIncreaseAccuracy.onClick.AddListener(gui.ShowIncreaseAccuracy);
        // All three retry buttons share one handler, whichever panel shows them.
        foreach (Button retry in new[] { gui.buttonRetry1, gui.buttonRetry2, gui.buttonRetry3 }) retry.onClick.AddListener(gui.RetryWithConfirmationPressed);

        var playerObject = new GameObject("Player", typeof(AudioSource), typeof(PlayerHandler), typeof(SenderScript));
        music = playerObject.GetComponent<AudioSource>();
        // The player's AudioSource is the music; Show reports it as playing or off.
        music.Play();
        player = playerObject.GetComponent<PlayerHandler>();
        player.GUIHandler = gui;
        player.tapEffect = new AudioClip { name = "tap" };
        player.beamEffect = new AudioClip { name = "beam" };
        // Needs BuildGui to have made labelGainedScore with its TextMeshProUGUI, which Show reads
        // through this handler.
        player.scoreHandler = ui["labelGainedScore"].gameObject.AddComponent<GainedScoreHandler>();
        player.scoreHandler.goalText = ui["labelGoal"].GetComponent<TextMeshProUGUI>();
        // Runs after BuildGui, because the power-up handler is given gui.panelGame.
        BuildPowerUps();
        player.powerHandler = powers;
        Purchase(gui.buttonAccPurchase, "unlimited_accuracy", player.UnlimitedUnlockPurchased);
        Purchase(gui.buttonRetryPurchase, "double_retries", player.RetryPurchased);

        var sender = playerObject.GetComponent<SenderScript>();
        // Disabled, so Engine.Step neither starts nor updates it until some script enables it.
        sender.enabled = false;
        sender.prefabPoolSize = 20;
        // One death-particle prefab is shared by all six balls. As a prefab it is taken out of the
        // scene's objects and only copied by Instantiate.
        Transform death = Engine.Prefab(new GameObject("deathParticle", typeof(ParticleSystem), typeof(randomParticleRotation)).transform);
        death.GetComponent<randomParticleRotation>().z = true;
        // Ball takes bounce, surviveValue, beamHitValue and speed. Red, for instance, gives -2 on
        // survive and +1 on a beam hit, and fast runs at 130 against 90 for the rest.
        sender.BallPrefabs = new List<Transform>
        {
            Ball("blue", death, false, 1, -1, 90),
            Ball("green", death, true, 1, -1, 90),
            Ball("red", death, false, -2, 1, 90),
            Ball("orange", death, true, -2, 1, 90),
            Ball("fast", death, false, 2, -2, 130),
            Ball("joker", death, true, 2, 1, 90),
        };
        // Index 5 is the joker ball, so reordering the list above moves this flag to another ball.
        sender.BallPrefabs[5].GetComponent<BallHandler>().joker = true;

        checker = new GameObject("GameChecker").AddComponent<GameChecker>();
        checker.walls = new[] { "wallBottom", "wallLeft", "wallRight" }.Select(n => new GameObject(n, typeof(BoxCollider2D)).transform).ToArray();
        // Walls are made in the order bottom, left, right, so indices 1 and 2 are the side walls.
        // Only those get bounciness 1; the bottom wall's is left unset.
        checker.walls[1].GetComponent<BoxCollider2D>().bounciness = checker.walls[2].GetComponent<BoxCollider2D>().bounciness = 1;
        // position, group (beam), enterStage, maxOpenBeams
        checker.beams = new[] { Beam(1, 2, 4, 1), Beam(2, 0, 1, 1), Beam(3, 0, 1, 1), Beam(4, 1, 1, 2), Beam(5, 1, 7, 2) };

        // Comes last, because it reads player.scoreHandler and gui fields set above.
        BuildSettings();
    }

    /// <summary>
    /// Every UI object gets a RectTransform first. SetParent with false keeps local values rather
    /// than world position, and a null parent leaves the object at the root, as for the power-up
    /// template.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray());
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Makes one canvas child per non-array field declared by MainMenuHandler itself and stores it
    /// into gui. Each child is named after its field and carries the field's component type, or
    /// only a RectTransform when the field is typed Transform. The children are then indexed,
    /// rearranged and hidden by the two tables above.
    /// </summary>
    void BuildGui()
    {
        gui = new GameObject("GUI").AddComponent<MainMenuHandler>();
        Component Make(string name, Type type) =>
            type == typeof(Transform) ? Ui(name, canvas).transform : Ui(name, canvas, type).GetComponent(type);
        foreach (FieldInfo field in typeof(MainMenuHandler).GetFields())
            if (!field.FieldType.IsArray && field.DeclaringType == typeof(MainMenuHandler)) field.SetValue(gui, Make(field.Name, field.FieldType));
        // Eight ballInfo and three powerInfo holders; both sets start hidden by the name test
        // below.
        gui.ballInfoArray = Enumerable.Range(0, 8).Select(i => Make("ballInfo" + i, typeof(Transform)).transform).ToArray();
        gui.powerInfoArray = Enumerable.Range(0, 3).Select(i => Make("powerInfo" + i, typeof(Transform)).transform).ToArray();
        // These are not MainMenuHandler fields but are made here because Build attaches the score
        // handler to labelGainedScore and gives it labelGoal.
        Make("labelGainedScore", typeof(TextMeshProUGUI));
        Make("labelGoal", typeof(TextMeshProUGUI));
        var error = (ErrorHandler)Make("panelError", typeof(ErrorHandler));
        // ErrorHandler's image sits on the panel object itself; labelError is made at canvas level
        // and moved under panelError by the layout.
        error.image = error.gameObject.AddComponent<Image>();
        error.text = (TextMeshProUGUI)Make("labelError", typeof(TextMeshProUGUI));
        // The score-info icon is buttonScoreInfo's first child; BuildSettings fetches it with
        // GetChild(0) for SetTextColor.
        Ui("icon", gui.buttonScoreInfo, typeof(Image));

        // Indexed before any reparenting, since moved objects stop being canvas children.
        foreach (Transform t in canvas) ui[t.name] = t;
        foreach (string line in layout)
        {
            // Each line is a parent name, a colon, then child names; RemoveEmptyEntries drops the
            // space after the colon. A name missing from ui throws KeyNotFoundException. Lines may
            // nest in any order: labelGoal goes under labelGainedScore, which itself goes under
            // panelGame.
            string[] parts = line.Split(':');
            foreach (string child in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries)) ui[child].SetParent(ui[parts[0]], false);
        }
        foreach (Transform t in ui.Values)
        {
            if (hiddenAtStart.Contains(t.name) || t.name.StartsWith("ballInfo") || t.name.StartsWith("powerInfo")) t.gameObject.SetActive(false);
            // Any object with a CanvasGroup starts fully faded; Show treats alpha below 0.5 as not
            // visible and skips that object's subtree.
            if (t.GetComponent<CanvasGroup>() != null) t.GetComponent<CanvasGroup>().alpha = 0;
        }
    }

    /// <summary>
    /// Builds the template each power-up button is copied from. It has the button with an icon as
    /// first child, a panel, and an info button, inactive at first, that points back to its PowerUp
    /// so Program's info command can reach it.
    /// </summary>
    void BuildPowerUps()
    {
        powers = new GameObject("PowerUps").AddComponent<PowerUpHandler>();
        powers.gamePanel = gui.panelGame.transform;
        // Show indexes this by a power-up's powerNumber, so 0 is slow, 1 no beam and 2 tap.
        powers.powerUpIconList = new List<Sprite> { new Sprite { name = "slow" }, new Sprite { name = "no beam" }, new Sprite { name = "tap" } };

        GameObject button = Ui("PowerUp", null, typeof(PowerUp), typeof(Button));
        Ui("icon", button.transform, typeof(Image));
        GameObject panel = Ui("panel", button.transform);
        GameObject info = Ui("buttonPowerInfo", button.transform, typeof(Button), typeof(PowerUpInfoButton));
        Ui("icon", info.transform, typeof(Image));
        info.SetActive(false);
        var power = button.GetComponent<PowerUp>();
        power.panel = (RectTransform)panel.transform;
        power.buttonPowerInfo = info.transform;
        info.GetComponent<PowerUpInfoButton>().powerUp = power;
        // As a prefab the template leaves the scene, so Play never wakes it; only its copies run.
        powers.powerUpButtonPrefab = Engine.Prefab(button.transform);
    }

    // Wired as Unity's purchase buttons are: paid grants the product, unpaid shows the error panel.
    static void Purchase(Button button, string productId, Action paid)
    {
        var iap = button.gameObject.AddComponent<IAPButton>();
        iap.productId = productId;
        // The product argument is dropped, since paid takes no arguments.
        iap.onPurchaseComplete.AddListener(product => paid());
        // ErrorHandler.instance is read when a failure arrives, not when the button is wired.
        iap.onPurchaseFailed.AddListener((product, reason) => ErrorHandler.instance.DisplayError("Purchase failed: " + reason));
    }

    /// <summary>
    /// Builds one ball prefab at 0.4 scale, with gravityScale 0 so gravity does not pull its
    /// Rigidbody2D down, and with its own pop sound clip.
    /// </summary>
    static Transform Ball(string name, Transform death, bool bounce, int surviveValue, int beamHitValue, float speed)
    {
        var go = new GameObject(name, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(BallHandler));
        go.transform.localScale = new Vector3(0.4f, 0.4f, 1);
        go.GetComponent<Rigidbody2D>().gravityScale = 0;
        var ball = go.GetComponent<BallHandler>();
        ball.bounce = bounce;
        ball.surviveValue = surviveValue;
        ball.beamHitValue = beamHitValue;
        ball.speed = speed;
        ball.deathParticle = death;
        ball.sound = new AudioClip { name = "pop" };
        return Engine.Prefab(go.transform);
    }

    /// <summary>
    /// Builds one beam at (0, -6) with a child trigger named tap, stretched ten times taller than
    /// the beam; Program's beam command taps that child's position. The group argument is stored in
    /// the field beam, which Show prints as the group.
    /// </summary>
    static BeamHandlerNew Beam(int position, int group, int enterStage, int maxOpenBeams)
    {
        var go = new GameObject("beam" + position, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(BeamHandlerNew), typeof(ScrollBeam));
        go.tag = "Beam";
        go.transform.position = new Vector3(0, -6, 0);
        go.transform.localScale = new Vector3(1, 0.3f, 1);
        var tap = new GameObject("tap", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(BoxCollider), typeof(BeamChildHandler));
        tap.transform.SetParent(go.transform, false);
        tap.transform.localScale = new Vector3(1, 10, 1);
        tap.GetComponent<BoxCollider2D>().isTrigger = true;

        var beam = go.GetComponent<BeamHandlerNew>();
        beam.beam = group;
        beam.position = position;
        beam.enterStage = enterStage;
        beam.maxOpenBeams = maxOpenBeams;
        beam.red = red;
        beam.teal = teal;
        beam.black = black;
        // The stones are root objects, not children of the beam, and start at (0, -10); Show reads
        // the left stone's colour and position.
        beam.beamStoneLeft = Stone("stoneLeft" + position);
        beam.beamStoneRight = Stone("stoneRight" + position);
        return beam;
    }

    static Transform Stone(string name)
    {
        var stone = new GameObject(name, typeof(ParticleSystem));
        stone.transform.position = new Vector3(0, -10, 0);
        return stone.transform;
    }

    /// <summary>
    /// Builds seven sliders and two toggles under panelSettings, plus one Settings object whose
    /// scripts each get their controls and materials. Every listener ignores the new value and
    /// calls the script's own handler.
    /// </summary>
    void BuildSettings()
    {
        Transform panel = gui.panelSettings.transform;
        foreach (string name in new[] { "backgroundColor", "backgroundBlack", "guiColor", "guiBlack", "textColor", "textBlack", "transparency" })
            sliders[name] = Ui(name, panel, typeof(Slider)).GetComponent<Slider>();
        foreach (string name in new[] { "sound", "static" })
            toggles[name] = Ui(name, panel, typeof(Toggle)).GetComponent<Toggle>();
        var hue = new Texture2D(64, 1);
        // Pixel x gets hue x/64 at full saturation and value: x = 0 is red, and x = 32 is hue 0.5,
        // cyan.
        for (int x = 0; x < hue.width; x++) hue.SetPixel(x, 0, Color.HSVToRGB(x / (float)hue.width, 1, 1));
        var gradient = Ui("hueGradient", panel, typeof(Image)).GetComponent<Image>();
        // One hue strip is shared as the slider background of the background, GUI and text colour
        // scripts.
        gradient.sprite = new Sprite { texture = hue };
        guiMaterial.color = new Color(1, 1, 1, 1);
        // Show calls the background still only when WaveSpeed.x is 0, so this x of 3 starts it
        // waving.
        backgroundMaterial.SetVector("WaveSpeed", new Vector4(3, 1, -3, -15));

        var settings = new GameObject("Settings", typeof(SetBackgroundColor), typeof(SetGUIColor), typeof(SetGUITransparency), typeof(SetTextColor), typeof(SetSound), typeof(SetStaticBackground));
        var background = settings.GetComponent<SetBackgroundColor>();
        background.gameBackgroundMaterial = backgroundMaterial;
        background.sliderBackground = gradient;
        background.colorSlider = sliders["backgroundColor"];
        background.blackSlider = sliders["backgroundBlack"];
        background.colorSlider.onValueChanged.AddListener(v => background.SliderHasMoved());
        background.blackSlider.onValueChanged.AddListener(v => background.SliderHasMoved());

        var guiColor = settings.GetComponent<SetGUIColor>();
        guiColor.guiMaterial = guiMaterial;
        guiColor.errorMaterial = errorMaterial;
        guiColor.sliderBackground = gradient;
        guiColor.colorSlider = sliders["guiColor"];
        guiColor.blackSlider = sliders["guiBlack"];
        guiColor.colorSlider.onValueChanged.AddListener(v => guiColor.SliderHasMoved());
        guiColor.blackSlider.onValueChanged.AddListener(v => guiColor.SliderHasMoved());

        var transparency = settings.GetComponent<SetGUITransparency>();
        transparency.guiMaterial = guiMaterial;
        transparency.transparencySlider = sliders["transparency"];
        transparency.transparencySlider.onValueChanged.AddListener(v => transparency.SliderHasMoved());

        var text = settings.GetComponent<SetTextColor>();
        // The text colour script works on labelStage, whose font material is textMaterial, the one
        // Show reads.
        text.text = gui.labelStage;
        text.text.fontSharedMaterial = textMaterial;
        text.sliderBackground = gradient;
        text.colorSlider = sliders["textColor"];
        text.blackSlider = sliders["textBlack"];
        // Relies on the icon BuildGui put first under buttonScoreInfo.
        text.images = new List<Image> { gui.buttonScoreInfo.GetChild(0).GetComponent<Image>() };
        text.labelScore = player.scoreHandler;
        text.colorSlider.onValueChanged.AddListener(v => text.SliderHasMoved());
        text.blackSlider.onValueChanged.AddListener(v => text.SliderHasMoved());

        var sound = settings.GetComponent<SetSound>();
        sound.toggle = toggles["sound"];
        sound.toggle.onValueChanged.AddListener(v => sound.OnValueChanged());
        var still = settings.GetComponent<SetStaticBackground>();
        still.toggle = toggles["static"];
        still.backgroundMaterial = backgroundMaterial;
        still.toggle.onValueChanged.AddListener(v => still.OnValueChanged());

        var mesh = new GameObject("Background", typeof(MeshFilter), typeof(MeshCollider), typeof(ReverseNormals));
        // A quad spanning -1 to 1 in x and y, drawn as triangles 0-1-2 and 0-2-3, with normals
        // along -z, toward the camera at z = -10.
        backgroundMesh = new Mesh { vertices = new[] { new Vector3(-1, -1, 0), new Vector3(1, -1, 0), new Vector3(1, 1, 0), new Vector3(-1, 1, 0) } };
        backgroundMesh.normals = Enumerable.Repeat(new Vector3(0, 0, -1), 4).ToArray();
        backgroundMesh.SetTriangles(new[] { 0, 1, 2, 0, 2, 3 }, 0);
        mesh.GetComponent<MeshFilter>().mesh = backgroundMesh;
    }
}
