/*
 * Builds the game's object graph in code and fills it from JSON files in the data folder. The
 * constructor only reads scene.json into a map from script name to raw JSON. StartApp registers
 * the two page builders with EngineHost, builds prefab templates under an inactive root, and loads
 * modes, settings lists and avatars. It then creates the persistent managers, applies their data,
 * keeps them across loads and activates them. Each page builder makes its objects under an
 * inactive page root and fills fields by name through reflection, and Activate auto-wires, applies
 * data and wakes the page at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using SleekRender;

/// <summary>
/// Does what the Unity editor's scenes and assets hold: creates the persistent app objects and the
/// prefabs, builds the main page and the game page when the app loads them, wires every reference
/// as the scripts' fields say, and applies the values of data/.
/// </summary>
public class SceneBuilder
{
    // The tube: radius 1 around the Y axis; the avatar sits on its front wall (z = -1).
    public const float TubeRadius = 1f;
    /// <summary>
    /// This is the Y of the camera rig, the avatar and the discharge, and GameConsole.Look measures
    /// heights from it.
    /// </summary>
    public const float AvatarHeight = 1f;

    private string DataFolder;
    /// <summary>
    /// Maps a script type name to the raw JSON text of its entry in scene.json. ApplyData
    /// overwrites matching scripts with it.
    /// </summary>
    private Dictionary<string, string> ComponentData = new Dictionary<string, string>();
    /// <summary>
    /// Settings lists already loaded, keyed by file name, so modes naming the same file share one
    /// instance.
    /// </summary>
    private Dictionary<string, GenerativeSettingsList_Level_SO> SettingsLists = new Dictionary<string, GenerativeSettingsList_Level_SO>();
    private List<GameModeContainer_SO> GameModes = new List<GameModeContainer_SO>();
    /// <summary>
    /// Every object made by Root, the prefab root included, in creation order. StartApp activates
    /// them in this order.
    /// </summary>
    private List<GameObject> Persistent = new List<GameObject>();
    private Transform PrefabsRoot;
    /// <summary>
    /// One material shared by all three section templates and handed to HelixColorManager, so a
    /// colour set on it applies to every section at once. ShowWorld reads it back from that
    /// manager.
    /// </summary>
    private Material SectionMaterial;

    private GameObject SectionPrefab;
    private GameObject StartPrefab;
    private GameObject EndPrefab;
    private GameObject GatePrefab;
    private GameObject WallPrefab;
    private GameObject ContextualItemPrefab;
    private GameObject ScoreRowPrefab;
    private GameObject LevelItemPrefab;
    private GameObject AvatarIconPrefab;

    public SceneBuilder(string dataFolder)
    {
        DataFolder = dataFolder;
        // Only scene.json is read here, and a missing file or invalid JSON throws from the
        // constructor. A name repeated in the file keeps its last value.
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(dataFolder, "scene.json"))))
        {
            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
            {
                ComponentData[p.Name] = p.Value.GetRawText();
            }
        }
    }

    /// <summary>
    /// Starts the app as the engine would: the persistent objects wake, and the app's own code
    /// then loads its first page.
    /// </summary>
    public void StartApp()
    {
        // Registered before any persistent object is activated, because the app's own code loads
        // its first page once those objects run.
        EngineHost.RegisterScene("MainPage", BuildMainPage);
        EngineHost.RegisterScene("GamePage", BuildGamePage);

        // Prefabs come before LoadGameModes and LoadAvatars, which store references to these
        // templates and place avatar models under PrefabsRoot.
        GameObject prefabs = Root("Prefabs");
        PrefabsRoot = prefabs.transform;
        SectionMaterial = new Material("CylinderSection");
        BuildPrefabs();
        LoadGameModes();

        GameObject app = Root("m_AppController");
        app.AddComponent<m_AppController>();
        app.AddComponent<AppStatesManager>();
        Set(Root("GameModesDataListManager").AddComponent<GameModesDataListManager>(), "GameModesList", GameModes);
        Root("MyDataManager").AddComponent<MyDataManager>();
        Root("ArcadeScoreManager").AddComponent<ArcadeScoreManager>();
        HyperAvatarManager avatars = Root("HyperAvatarManager").AddComponent<HyperAvatarManager>();
        Set(avatars, "AvatarsList", LoadAvatars());
        Set(avatars, "AvatarIconPrefab", AvatarIconPrefab);
        Root("HyperChallengeSystemGeneralManager").AddComponent<HyperChallengeSystemGeneralManager>();
        mSoundsManager sounds = Root("mSoundsManager").AddComponent<mSoundsManager>();
        Set(sounds, "AppSoundsList", new List<AudioSource> { Sound("ElectricClick", sounds.transform), Sound("Coin1", sounds.transform) });
        Root("AdvertisingManager").AddComponent<AdvertisingManager>();
        Root("HapticSystemInternalManager").AddComponent<HapticSystemInternalManager>();
        Root("CrossPlatformNativesManager").AddComponent<CrossPlatformNativesManager>();
        Root("InternalAnalyticsManager").AddComponent<InternalAnalyticsManager>();
        Root("NewContentsAvailableGeneralManager").AddComponent<NewContentsAvailableGeneralManager>();

        // Two passes: every persistent object gets its data and DontDestroyOnLoad while all are
        // still inactive, so none wakes before the others hold their values.
        foreach (GameObject go in Persistent)
        {
            ApplyData(go);
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
        foreach (GameObject go in Persistent)
        {
            // The prefab root stays inactive, so the templates under it never wake.
            if (go != prefabs)
            {
                go.SetActive(true);
            }
        }
    }

    #region Pages

    private void BuildMainPage()
    {
        // The page stays inactive while it is built, and only Activate wakes it.
        GameObject page = Scene("MainPage");
        Transform canvas = Make<Canvas>("MainCanvas", page.transform).transform;
        GameModeLevelSelectCanvasManager levelSelect = Make<GameModeLevelSelectCanvasManager>("LevelSelect", canvas);
        Make<GameModeRulesListPrefabManager>("RulesList", levelSelect.transform);
        // Place makes one child per named field under LevelSelect and stores it in that field,
        // typed by the field.
        Place(levelSelect, levelSelect.transform, "GameModeName_TMP", "LevelItemsContainer", "AvatarIconsContainer");
        Set(levelSelect, "LevelItemPrefab", LevelItemPrefab);
        // These buttons are held by no field. They are found only by their object names, as
        // GameConsole's press command does.
        Button(canvas, "PlayEndless", levelSelect.PlayEndless_BTN);
        Button(canvas, "NextGameMode", levelSelect.NextGameMode_BTN);
        Activate(page);
    }

    private void BuildGamePage()
    {
        // Builds the game page in the order its scripts must wake and fills the private fields
        // they read by name. Fields left unset are filled by AutoWire when a single script of
        // their type exists in the page.
        GameObject page = Scene("GamePage");
        Transform root = page.transform;

        // Order matters as in the scene: these wake before the managers that use them in Awake.
        Transform rig = Make("CameraRig", root).transform;
        // The rig sits on the tube's axis at the avatar's height.
        rig.localPosition = new Vector3(0, AvatarHeight, 0);
        Camera camera = Make<Camera>("MainCamera", rig);
        camera.gameObject.AddComponent<GameCameraManager>();
        Make<PostProcessingManager>("PostProcessing", root);
        HelixColorManager helixColors = Make<HelixColorManager>("HelixColors", root);
        Set(helixColors, "CylinderSectionMaterial", SectionMaterial);
        Set(helixColors, "MainGameCamera", camera);
        Make<CurvedWorldAnimationGeneralManager>("CurvedWorld", root);
        Make<GameTimerManager>("GameTimer", root);
        Make<DynamicQualitySystemManager>("DynamicQuality", root);
        InGameMusicManager music = Make<InGameMusicManager>("Music", root);
        // Two sources and three clips of 24, 30 and 27 seconds, all silent buffers made by Clip.
        music.audioSourceArray = new AudioSource[] { Make<AudioSource>("MusicA", music.transform), Make<AudioSource>("MusicB", music.transform) };
        music.audioClipArray = new AudioClip[] { Clip("Track1", 24f), Clip("Track2", 30f), Clip("Track3", 27f) };
        MainGameTextureManager gameTexture = Make<MainGameTextureManager>("GameTexture", root);
        gameTexture.GameCamera = camera;
        BackgroundQuadFillManager quad = Make<BackgroundQuadFillManager>("BackgroundQuad", root);
        Set(quad, "GameCamera", camera);
        Make<BackGroundWorldManager>("BackgroundWorld", root);
        Make<AlmostHitVisualizationManager>("AlmostHitFX", root);

        // The tube, the avatar and the colliders below it
        MainCylinderController tube = Make<MainCylinderController>("Tube", root);
        // Sections hang under SectionsRotation, so turning that one object turns every section
        // with it. GameConsole reads SectionsContainer by name.
        GameObject rotation = Make("SectionsRotation", tube.transform);
        Set(tube, "SectionsRotation", rotation);
        Set(tube, "SectionsContainer", Make("SectionsContainer", rotation.transform));

        MainAvatarController avatar = Make<MainAvatarController>("Avatar", root);
        // (0, 1, −1) puts the avatar on the front wall of the radius-1 tube, at the height where
        // Look measures zero.
        avatar.transform.localPosition = new Vector3(0, AvatarHeight, -TubeRadius);
        Set(tube, "AvatarContainer", avatar.gameObject);
        GameObject direction = Make("DirectionRotationContainer", avatar.transform);
        GameObject geometry = Make("AvatarGeometryContainer", direction.transform);
        // Nesting is direction, then geometry, then model. ShowWorld reads yaw from the geometry
        // and tilt from the direction container.
        Set(avatar, "DirectionRotationContainer", direction);
        Set(avatar, "AvatarGeometryContainer", geometry);
        Set(avatar, "AvatarPrefabContainerTransform", Make("AvatarModel", geometry.transform).transform);
        Set(avatar, "AvatarCollider", Box(Make("PlayerCollider", avatar.transform), new Vector3(0.1f, 0.2f, 0.3f), "Player"));
        // The wider AlmostHit box is only tagged here and is not stored in any field.
        Box(Make("AlmostHitCollider", avatar.transform), new Vector3(0.9f, 0.3f, 0.5f), "AlmostHit");
        Make<AvatarEngineController>("Engine", avatar.transform);
        Make<AvatarEnergyChargeController>("EnergyCharge", avatar.transform);

        // Relative to the page root these sit at y 0.3 and y −1, which is 0.7 and 2 units below
        // the avatar. Both are 3 units square, wider than the tube's diameter of 2.
        Box(Make("BottomItemDestroy", root), new Vector3(3f, 0.1f, 3f), "BottomCollider_ItemDestroy").transform.localPosition = new Vector3(0, 0.3f, 0);
        Box(Make("BottomSectionDestroy", root), new Vector3(3f, 0.1f, 3f), "BottomCollider_SectionDestroy").transform.localPosition = new Vector3(0, -1f, 0);

        // The discharge grows up the tube from the avatar: its local Z points up.
        EnergyDischargeManager discharge = Make<EnergyDischargeManager>("EnergyDischarge", root);
        discharge.transform.localPosition = new Vector3(0, AvatarHeight, 0);
        GameObject container = Make("Container", discharge.transform);
        GameObject dischargeCollider = Make("DischargeCollider", container.transform);
        // Turning −90° about X maps local Z onto world +Y. With size 1 and centre 0.5 along Z the
        // box spans local Z 0 to 1, so it starts at the avatar's height and reaches only upward.
        // The Z scale of 0.1 makes that 0.1 units, and a larger Z scale lengthens it upward
        // without moving its base.
        dischargeCollider.transform.localEulerAngles = new Vector3(-90, 0, 0);
        dischargeCollider.transform.localScale = new Vector3(1, 1, 0.1f);
        Box(dischargeCollider, new Vector3(2.4f, 2.4f, 1f), "EnergyDischarge").center = new Vector3(0, 0, 0.5f);
        Set(discharge, "Container", container);
        Set(discharge, "ColliderObject", dischargeCollider);

        // One object carries three scripts, added in this order.
        Make("GameMode", root, typeof(GameModeManager), typeof(EndlessDifficultyLogicSystem), typeof(GenerativeModel));
        GameSceneController game = Make<GameSceneController>("GameSceneController", root);
        Set(game, "mMainCamera", camera);
        InGameContextualInfoManager contextual = Make<InGameContextualInfoManager>("ContextualInfo", root);
        // Pop-up texts live under LevelContainer, which ShowWorld lists.
        contextual.LevelContainer = Make("LevelContainer", root).transform;
        contextual.ItemsContainer = Make("ItemsContainer", root).transform;
        Set(contextual, "CtxItemPrefab1", ContextualItemPrefab);

        TouchPanelManager touchPanel = Make<TouchPanelManager>("TouchPanel", root);
        Set(game, "TouchPanel", touchPanel.gameObject);

        // The canvases must exist before Activate so AutoWire and ApplyData reach their scripts
        // too.
        BuildGameCanvases(root, game);
        Activate(page);
    }

    private void BuildGameCanvases(Transform root, GameSceneController game)
    {
        // Each canvas is an object with a Canvas component, and its manager's fields are filled by
        // Place, Set or Click. Buttons made by Place have no listener until Click hooks them to a
        // handler.
        GameObject ready = Make("GameReadyCanvas", root, typeof(Canvas));
        Text(ready.transform, "SlideToPlay", "SLIDE TO PLAY");
        Set(game, "GameReadyCanvas", ready);

        GameObject inGame = Make("InGameCanvas", root, typeof(Canvas));
        Set(game, "InGameCanvas", inGame);
        InGameCanvasManager hud = Make<InGameCanvasManager>("HUD", inGame.transform);
        Set(hud, "mCanvas", inGame.GetComponent<Canvas>());
        // Each object gets a component of its field's type, and button fields get an Image as
        // well.
        Place(hud, hud.transform, "PauseButton", "LevelCompletitionSlider", "BoltScore_TMP", "SectorLabel_TMP", "EnergySliderImage");
        Click(hud, "PauseButton", game.PauseGame_BTN);
        InGameCommentaryActionSystem commentary = Make<InGameCommentaryActionSystem>("Commentary", inGame.transform);
        Place(commentary, commentary.transform, "ComboTextContainer");
        // The three combo labels go under the object just made for ComboTextContainer, read back
        // through Get, so this line must follow the one before it.
        Place(commentary, ((GameObject)Get(commentary, "ComboTextContainer")).transform, "ComboText_TMP", "ComboChainNumberText_TMP", "ComboScoreText_TMP");

        GameObject paused = Make("GamePausedCanvas", root, typeof(Canvas));
        Text(paused.transform, "Paused", "PAUSED");
        Button(paused.transform, "Home", game.GoHome_BTN);
        Set(game, "GamePausedCanvas", paused);

        ReviveCanvasManager revive = Make<ReviveCanvasManager>("ReviveCanvas", root);
        revive.gameObject.AddComponent<Canvas>();
        Set(revive, "mCanvas", revive.GetComponent<Canvas>());
        GameObject window = Make("ReviveWindow_GO", revive.transform);
        Set(revive, "ReviveWindow_GO", window);
        Place(revive, window.transform, "CountDownPanel", "CountDownTime_TMP", "Life1", "Life2", "Life3", "Close_Button", "ReviveWithAds_Button", "ReviveWithLife_Button", "ReviveWithBolt_Button");
        Click(revive, "Close_Button", revive.Close_BTN);
        Click(revive, "ReviveWithAds_Button", revive.ReviveWithRewardedAds_BTN);
        Click(revive, "ReviveWithLife_Button", revive.ReviveWithLife_BTN);
        Click(revive, "ReviveWithBolt_Button", revive.ReviveWithBolt_BNT);
        // Each revive button gets a GeometryButtonDisabler pointing back at it. The disabler is
        // stored in the manager field named after the button plus _Disabler, e.g.
        // ReviveWithAds_Button_Disabler.
        foreach (string name in new string[] { "ReviveWithAds_Button", "ReviveWithLife_Button", "ReviveWithBolt_Button" })
        {
            Button button = (Button)Get(revive, name);
            GeometryButtonDisabler disabler = button.gameObject.AddComponent<GeometryButtonDisabler>();
            Set(disabler, "mButton", button);
            Set(revive, name + "_Disabler", disabler);
        }
        // The bolt price label is a child of the bolt button, so it can only be made after Place
        // created that button.
        Set(revive, "ReviveWithBoltValueText_TMP", Text(((Button)Get(revive, "ReviveWithBolt_Button")).transform, "ReviveWithBoltValueText_TMP", ""));

        EndlessGameOverCanvasManager gameOver = Make<EndlessGameOverCanvasManager>("GameOverCanvas", root);
        gameOver.gameObject.AddComponent<Canvas>();
        GameObject results = Make("CanvasContainerGameOver", gameOver.transform);
        Set(gameOver, "CanvasContainerGameOver", results);
        Place(gameOver, results.transform, "HeaderBgPanel", "GameModeTitle_TMP", "GameModeName_TMP", "ScoreSummaryContainer", "LevelStarsContainer", "ScoreRowContainer", "PlayBtn_GO",
            "Retry_Button", "PlayNextLevel_Button", "MiniRetry_Button", "RewardedResources_Button");
        // Endless shows the bolts and the best score, a level its stars and completion.
        Place(gameOver, ((GameObject)Get(gameOver, "ScoreSummaryContainer")).transform, "BoltsScore_TMP", "BestScore_TMP");
        Place(gameOver, ((GameObject)Get(gameOver, "LevelStarsContainer")).transform, "Star_1", "Star_2", "Star_3", "LevelCompletitionPercentageLabel_TMP", "LevelCompletitionLabel_TMP");
        Set(gameOver, "ScoreRow_GO", ScoreRowPrefab);
        // Retry and MiniRetry both restart through the same handler.
        Click(gameOver, "Retry_Button", game.RE_StartGame_BTN);
        Click(gameOver, "MiniRetry_Button", game.RE_StartGame_BTN);
        Click(gameOver, "PlayNextLevel_Button", game.PlayNextLevel_BTN);
        Button(results.transform, "Back", gameOver.GoBack_BTN);
        Button(results.transform, "Leaderboards", gameOver.ShowLeaderboards_BTN);

        HyperChallengeCompletedCanvasManager challenge = Make<HyperChallengeCompletedCanvasManager>("ChallengeCanvas", root);
        challenge.gameObject.AddComponent<Canvas>();
        GameObject challengeWindow = Make("CanvasContainer", challenge.transform);
        Set(challenge, "CanvasContainer", challengeWindow);
        Text(challengeWindow.transform, "Title", "CHALLENGE COMPLETED");
        Place(challenge, challengeWindow.transform, "ChallengeDescription_TMP");
        Button(challengeWindow.transform, "Continue", challenge.Continue_BTN);

        InGameTipsSystemManager tips = Make<InGameTipsSystemManager>("Tips", root);
        // The tips canvas is a child of the manager rather than the manager's own object, unlike
        // the revive and game-over canvases.
        GameObject tipsCanvas = Make("TipsCanvas", tips.transform, typeof(Canvas));
        Set(tips, "TipsCanvas", tipsCanvas.GetComponent<Canvas>());
        GameObject tipWindow = Make("TipContainerWindow", tipsCanvas.transform);
        Set(tips, "TipContainerWindow", tipWindow);
        Place(tips, tipWindow.transform, "TipTitle_TMP", "TipDescription_TMP", "TipIcon", "CloseTipBTN");
        Click(tips, "CloseTipBTN", tips.CloseTip);
    }

    #endregion Pages

    #region Prefabs

    private void BuildPrefabs()
    {
        // Builds every template under PrefabsRoot and keeps each in a field for LoadGameModes and
        // the pages.
        SectionPrefab = SectionTemplate("Section");

        // START and END are ordinary sections plus a marker, and GameConsole.Look tells them apart
        // by these name prefixes.
        StartPrefab = SectionTemplate("SectionSTART");
        Marker<StartPrefabColliderManager>(StartPrefab);
        EndPrefab = SectionTemplate("SectionEND");
        Marker<EndPrefabColliderManager>(EndPrefab);

        // A gate: its opening at the tube wall, and a missed collider across the tube behind it.
        GatePrefab = Make("Gate", PrefabsRoot, typeof(FlagPrefabManager));
        FlagPrefabManager flag = GatePrefab.GetComponent<FlagPrefabManager>();
        GameObject opening = Make("Opening", GatePrefab.transform);
        GameObject ok = Make("OK", opening.transform, typeof(FlagOKColliderManager));
        // The OK collider lies on the tube wall at z = −1, the avatar's side. Its X size of 1 is
        // multiplied by Opening's X scale, which Look reads as the opening width.
        ok.transform.localPosition = new Vector3(0, 0, -TubeRadius);
        Box(ok, new Vector3(1f, 0.1f, 0.4f), null);
        GameObject missed = Make("Missed", GatePrefab.transform, typeof(FlagMissedColliderManager));
        // Half a unit above the opening is a 2.4 by 2.4 slab, wider than the tube's diameter of 2,
        // so it spans the tube's whole cross-section at that height.
        missed.transform.localPosition = new Vector3(0, 0.5f, 0);
        Box(missed, new Vector3(2.4f, 0.1f, 2.4f), null);
        GameObject flagGeometry = Make("FlagGeometry", GatePrefab.transform, typeof(MeshRenderer));
        flagGeometry.GetComponent<MeshRenderer>().sharedMaterial = new Material("Flag");
        Set(flag, "OpeningTransform", opening.transform);
        Set(flag, "FlagGeometry", flagGeometry);
        Set(flag, "FlagRenderers", new List<Renderer> { flagGeometry.GetComponent<MeshRenderer>() });
        Set(ok.GetComponent<FlagOKColliderManager>(), "FlagPrefabManager", flag);
        Set(missed.GetComponent<FlagMissedColliderManager>(), "FlagPrefabManager", flag);

        WallPrefab = Make("Wall", PrefabsRoot, typeof(OtherItemPrefabManager));
        GameObject wall = Make("WallBlock", WallPrefab.transform, typeof(WallColliderTrigger), typeof(MeshRenderer));
        // The wall block also sits on the tube wall at z = −1.
        wall.transform.localPosition = new Vector3(0, 0, -TubeRadius);
        Box(wall, new Vector3(0.45f, 0.2f, 0.3f), null);

        ContextualItemPrefab = Make("ContextualItem", PrefabsRoot, typeof(InGameContextualItemPrefabManager));
        GameObject itemGeometry = Make("GeometryContainer", ContextualItemPrefab.transform);
        Set(ContextualItemPrefab.GetComponent<InGameContextualItemPrefabManager>(), "GeometryContainer", itemGeometry);
        Set(ContextualItemPrefab.GetComponent<InGameContextualItemPrefabManager>(), "itemText", Make<TextMeshPro>("ItemText", itemGeometry.transform));

        ScoreRowPrefab = Make("ScoreRow", PrefabsRoot, typeof(ScoreRowPrefabManager));
        Place(ScoreRowPrefab.GetComponent<ScoreRowPrefabManager>(), ScoreRowPrefab.transform, "Label_TMP", "Value_TMP", "BestMarker");
        // The BEST label goes under the BestMarker object that Place made on the line above.
        Text(((GameObject)Get(ScoreRowPrefab.GetComponent<ScoreRowPrefabManager>(), "BestMarker")).transform, "Best", "BEST");

        LevelItemPrefab = Make("LevelItem", PrefabsRoot, typeof(Image), typeof(Button), typeof(LevelItemPrefabManager));
        LevelItemPrefabManager levelItem = LevelItemPrefab.GetComponent<LevelItemPrefabManager>();
        LevelItemPrefab.GetComponent<Button>().onClick.AddListener(levelItem.HitLevel_BTN);
        Set(levelItem, "ButtonImage", LevelItemPrefab.GetComponent<Image>());
        Place(levelItem, LevelItemPrefab.transform, "LevelNumberLabel_TMP", "StarsContainerImage", "LockerIcon");
        Text(((GameObject)Get(levelItem, "LockerIcon")).transform, "Locker", "LOCKED");
        // These three sprites carry names only, with no texture.
        Set(levelItem, "Stars_1", Sprite("Stars_1"));
        Set(levelItem, "Stars_2", Sprite("Stars_2"));
        Set(levelItem, "Stars_3", Sprite("Stars_3"));

        AvatarIconPrefab = Make("AvatarIcon", PrefabsRoot, typeof(Image), typeof(Button), typeof(AvatarIconPrefabManager));
        AvatarIconPrefabManager icon = AvatarIconPrefab.GetComponent<AvatarIconPrefabManager>();
        AvatarIconPrefab.GetComponent<Button>().onClick.AddListener(icon.ClickOnAvatar_BTN);
        Set(icon, "AvatarButton", AvatarIconPrefab.GetComponent<Button>());
        Place(icon, AvatarIconPrefab.transform, "AvatarIcon");
        Set(icon, "QuestionMarkIcon", Sprite("QuestionMark"));
    }

    private GameObject SectionTemplate(string name)
    {
        // Every section shares SectionMaterial and gets a 2.2 by 0.4 by 2.2 box, a little wider
        // than the tube. Its ItemContainer transform is set straight on the public field.
        GameObject section = Make(name, PrefabsRoot, typeof(MeshRenderer), typeof(CylinderSectionPrefabManager));
        section.GetComponent<MeshRenderer>().sharedMaterial = SectionMaterial;
        Box(section, new Vector3(2.2f, 0.4f, 2.2f), null);
        section.GetComponent<CylinderSectionPrefabManager>().ItemContainerTransform = Make("ItemContainer", section.transform).transform;
        return section;
    }

    // The START and END marker: a collider across the tube and a light that turns on.
    private void Marker<T>(GameObject section) where T : Component
    {
        // Adds the marker script of type T. The ON material is named StartLightON for the start
        // script and EndLightON for any other type. T must have every field the Set calls name, or
        // Field throws.
        GameObject marker = Make("Marker", section.transform, typeof(T));
        Box(marker, new Vector3(2.4f, 0.1f, 2.4f), null);
        GameObject light = Make("Light", marker.transform, typeof(MeshRenderer));
        Set(marker.GetComponent<T>(), "GameObjectToTurnON", light);
        Set(marker.GetComponent<T>(), "ON_Material", new Material(typeof(T) == typeof(StartPrefabColliderManager) ? "StartLightON" : "EndLightON"));
        Set(marker.GetComponent<T>(), "OFF_Material", new Material("LightOFF"));
    }

    #endregion Prefabs

    #region Data

    private void LoadGameModes()
    {
        // modes.json is an array, and each element fills one GameModeContainer_SO. JsonUtility
        // sets the plain fields, then the object references are attached by hand. RuleIcons,
        // Endless and Levels must be present, or GetProperty throws KeyNotFoundException.
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(DataFolder, "modes.json"))))
        {
            foreach (JsonElement modeData in doc.RootElement.EnumerateArray())
            {
                GameModeContainer_SO mode = ScriptableObject.CreateInstance<GameModeContainer_SO>();
                JsonUtility.FromJsonOverwrite(modeData.GetRawText(), mode);
                // The asset name comes from GameModeName, so it can only be set after
                // FromJsonOverwrite.
                mode.name = mode.GameModeName;
                mode.PostProcess_SleekSettings = ScriptableObject.CreateInstance<SleekRenderSettings>();
                mode.SlideSound = Clip("SlideSound", 1f);
                mode.RulesSpriteList = new List<Sprite>();
                foreach (JsonElement rule in modeData.GetProperty("RuleIcons").EnumerateArray())
                {
                    mode.RulesSpriteList.Add(Sprite(rule.GetString()));
                }
                mode.SectionSTARTPrefab = StartPrefab;
                mode.SectionENDPrefab = EndPrefab;
                // Every mode points at the same prefab templates.
                mode.StandardSectionsList = new List<GameObject> { SectionPrefab };
                mode.FlagsSectionsList = new List<GameObject> { GatePrefab };
                mode.OtherItemsSectionsList = new List<GameObject> { WallPrefab };
                // Endless names one settings file and Levels a list of them. All levels go to
                // EASY, while MID and HARD stay empty.
                mode.EndlessLevelsList = new List<GenerativeSettingsList_Level_SO> { SettingsList(modeData.GetProperty("Endless").GetString()) };
                mode.Levels_EASY_LevelsList = new List<GenerativeSettingsList_Level_SO>();
                foreach (JsonElement level in modeData.GetProperty("Levels").EnumerateArray())
                {
                    mode.Levels_EASY_LevelsList.Add(SettingsList(level.GetString()));
                }
                mode.Levels_MID_LevelsList = new List<GenerativeSettingsList_Level_SO>();
                mode.Levels_HARD_LevelsList = new List<GenerativeSettingsList_Level_SO>();
                GameModes.Add(mode);
            }
        }
    }

    // A list of generative settings from data/settings/NAME.json, shared by the modes that name it.
    private GenerativeSettingsList_Level_SO SettingsList(string name)
    {
        GenerativeSettingsList_Level_SO list;
        // A name already loaded returns the cached instance without reading the file again.
        if (SettingsLists.TryGetValue(name, out list))
        {
            return list;
        }
        list = ScriptableObject.CreateInstance<GenerativeSettingsList_Level_SO>();
        list.name = name;
        // The name "a" reads settings/a.json under the data folder, and the text is parsed twice.
        string json = File.ReadAllText(Path.Combine(DataFolder, "settings", name + ".json"));
        JsonUtility.FromJsonOverwrite(json, list);
        // Whatever JsonUtility put in the list is replaced. Each array element becomes its own
        // GenerativeModelSettings_SO filled from that element's JSON. A file without
        // GenerativeSettingsList throws KeyNotFoundException.
        list.GenerativeSettingsList = new List<GenerativeModelSettings_SO>();
        using (JsonDocument doc = JsonDocument.Parse(json))
        {
            foreach (JsonElement settingsData in doc.RootElement.GetProperty("GenerativeSettingsList").EnumerateArray())
            {
                GenerativeModelSettings_SO settings = ScriptableObject.CreateInstance<GenerativeModelSettings_SO>();
                JsonUtility.FromJsonOverwrite(settingsData.GetRawText(), settings);
                list.GenerativeSettingsList.Add(settings);
            }
        }
        // Cached only after a successful load, so a file that throws is read again the next time
        // the name is used.
        SettingsLists[name] = list;
        return list;
    }

    private List<HyperAvatarScriptableObject> LoadAvatars()
    {
        // Each element of avatars.json becomes one HyperAvatarScriptableObject, and its assets are
        // made from AvatarStringID. For id X that gives sprite X_Icon, object Model_X under
        // PrefabsRoot, 256×256 textures X_TextureA and X_TextureB, and material X_Material.
        List<HyperAvatarScriptableObject> avatars = new List<HyperAvatarScriptableObject>();
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(DataFolder, "avatars.json"))))
        {
            foreach (JsonElement avatarData in doc.RootElement.EnumerateArray())
            {
                HyperAvatarScriptableObject avatar = ScriptableObject.CreateInstance<HyperAvatarScriptableObject>();
                JsonUtility.FromJsonOverwrite(avatarData.GetRawText(), avatar);
                string id = avatar.AvatarStringID;
                avatar.name = id;
                avatar.AvatarIcon = Sprite(id + "_Icon");
                avatar.AvatarPrefab = Make("Model_" + id, PrefabsRoot, typeof(AvatarPrefabManager));
                avatar.TextureA = new Texture2D(256, 256);
                avatar.TextureA.name = id + "_TextureA";
                avatar.TextureB = new Texture2D(256, 256);
                avatar.TextureB.name = id + "_TextureB";
                avatar.AvatarMaterial = new Material(id + "_Material");
                avatars.Add(avatar);
            }
        }
        return avatars;
    }

    // data/scene.json holds, by script name, the values its fields have in the scenes and prefabs.
    private void ApplyData(GameObject root)
    {
        // Inactive children are included. Scripts match by their runtime type's short name, so a
        // subclass does not take its base's entry. Fields absent from the JSON keep whatever the
        // builder set.
        foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            string json;
            if (ComponentData.TryGetValue(script.GetType().Name, out json))
            {
                JsonUtility.FromJsonOverwrite(json, script);
            }
        }
    }

    #endregion Data

    #region Helpers

    private GameObject Root(string name)
    {
        // Created inactive so AddComponent does not run Awake yet. StartApp activates the object
        // after its data is applied.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        Persistent.Add(go);
        return go;
    }

    // A page is built under an inactive root and wakes all at once when it is activated.
    private GameObject Scene(string name)
    {
        // Page roots are not added to Persistent, so StartApp's DontDestroyOnLoad pass never
        // covers them.
        GameObject page = new GameObject(name);
        page.SetActive(false);
        return page;
    }

    private void Activate(GameObject page)
    {
        // References come first, then data, then SetActive, so every script wakes with both in
        // place. Data applied after AutoWire overwrites a wired field if scene.json names it.
        AutoWire(page);
        ApplyData(page);
        page.SetActive(true);
    }

    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local position, rotation and scale as given, so values set
        // afterwards are relative to the parent. A null parent leaves the object at the root.
        go.transform.SetParent(parent, false);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    public static T Make<T>(string name, Transform parent) where T : Component
    {
        return Make(name, parent, typeof(T)).GetComponent<T>();
    }

    private static BoxCollider Box(GameObject go, Vector3 size, string tag)
    {
        // A null tag leaves the object's tag as it was.
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        if (tag != null)
        {
            go.tag = tag;
        }
        return box;
    }

    private static TextMeshProUGUI Text(Transform parent, string name, string text)
    {
        TextMeshProUGUI label = Make<TextMeshProUGUI>(name, parent);
        label.text = text;
        return label;
    }

    private static Button Button(Transform parent, string name, UnityAction action)
    {
        // Image is added before Button, as Place also does for Button fields.
        Button button = Make(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(action);
        return button;
    }

    private static void Click(Component owner, string field, UnityAction action)
    {
        ((Button)Get(owner, field)).onClick.AddListener(action);
    }

    private static AudioSource Sound(string name, Transform parent)
    {
        AudioSource source = Make<AudioSource>(name, parent);
        // The clip carries the object's name, so GameConsole.Show prints these sources without a
        // clip suffix.
        source.clip = Clip(name, 0.3f);
        return source;
    }

    private static Sprite Sprite(string name)
    {
        Sprite sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    private static AudioClip Clip(string name, float seconds)
    {
        // Mono at 44100 samples a second, not streamed. 24 seconds gives 1,058,400 samples, and
        // 0.3 seconds gives 13,230.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    // Makes the objects that these fields point to under parent, named after the fields, as the
    // editor's scene would hold them.
    private static void Place(Component owner, Transform parent, params string[] fields)
    {
        // Each field name gets a child object of that name. A GameObject field gets the object, a
        // Transform field its transform, a Button field an Image plus a Button, and any other type
        // a component of that type. An unknown name throws from Field before its object is made.
        foreach (string field in fields)
        {
            Type type = Field(owner, field).FieldType;
            GameObject go = Make(field, parent);
            object value = go;
            if (type == typeof(Transform))
            {
                value = go.transform;
            }
            else if (type != typeof(GameObject))
            {
                if (type == typeof(Button))
                {
                    go.AddComponent<Image>();
                }
                value = go.AddComponent(type);
            }
            Set(owner, field, value);
        }
    }

    // References between the project's own scripts: each empty one points to the only script of
    // its type in the same page, or among the persistent objects.
    private void AutoWire(GameObject page)
    {
        // Candidates are the scripts in this array, which are the page's own, inactive ones
        // included.
        MonoBehaviour[] scripts = page.GetComponentsInChildren<MonoBehaviour>(true);
        foreach (MonoBehaviour script in scripts)
        {
            foreach (FieldInfo f in AllFields(script.GetType()))
            {
                // Skipped are fields whose type is not a MonoBehaviour, whose type comes from the
                // assembly that defines MonoBehaviour, or that already hold a value.
                if (!typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) || f.FieldType.Assembly == typeof(MonoBehaviour).Assembly || f.GetValue(script) != null)
                {
                    continue;
                }
                MonoBehaviour match = null;
                int count = 0;
                foreach (MonoBehaviour candidate in scripts)
                {
                    if (f.FieldType.IsInstanceOfType(candidate))
                    {
                        match = candidate;
                        count++;
                    }
                }
                // Zero or several matches leave the field null. For example, a field of a base
                // type shared by two scripts in the page is not filled.
                if (count == 1)
                {
                    f.SetValue(script, match);
                }
            }
        }
    }

    private static List<FieldInfo> AllFields(Type type)
    {
        List<FieldInfo> fields = new List<FieldInfo>();
        // Walks from the runtime type up to, but not including, MonoBehaviour. DeclaredOnly lists
        // each field once, and private fields of base classes are included. For a type not derived
        // from MonoBehaviour the walk goes all the way up to object.
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
        }
        return fields;
    }

    private static FieldInfo Field(object target, string name)
    {
        // The most derived declaration wins, so a base field hidden by a same-named field in a
        // subclass is not reached.
        foreach (FieldInfo f in AllFields(target.GetType()))
        {
            if (f.Name == name)
            {
                return f;
            }
        }
        throw new ArgumentException(target.GetType().Name + " has no field " + name);
    }

    public static void Set(object target, string field, object value)
    {
        // The value's type is not checked first, and reflection throws ArgumentException when it
        // does not fit the field.
        Field(target, field).SetValue(target, value);
    }

    public static object Get(object target, string field)
    {
        return Field(target, field).GetValue(target);
    }

    #endregion Helpers
}
