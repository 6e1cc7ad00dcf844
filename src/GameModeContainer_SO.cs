using System.Collections.Generic;
using UnityEngine;
using SleekRender;

/// <summary>
/// Per-mode data: rules, rule icons, section prefabs, level lists, speed tuning and camera.
/// </summary>
public class GameModeContainer_SO : ScriptableObject
{
    // -------------- General Game Settings ---------------------
    [Header("ID INFO:")]
    // The Name of the Game Mode (default)
    public string GameModeName = "MODE NAME"; // The Name of the Game Mode (default)
    /// <summary>
    /// Identifier meant to stay fixed while the display name can change.
    /// </summary>
    public string GameModeFIXEDStringID = "_MODE_PREFIX_KEEP_IT_CONSTANT";
    public Color GameModeListingColor; // this color will be used by the Splash Screen GAME MODE BUTTONS
    public Sprite GameModeSplashThumb; // defines the Game Mode thumbnail (image to use in Select Game Mode Page - Button)

    public SleekRenderSettings PostProcess_SleekSettings;

    public AudioClip SlideSound;


    [Header("RULES:")]
    public bool CanMissFlags = true;

    [Header("RULES ICONS:")]
    public List<Sprite> RulesSpriteList;
    /// <summary>
    /// Read by index alongside RulesSpriteList, so it needs at least as many entries.
    /// </summary>
    public List<bool> RulesEnabledList;

    public bool ControlsInverted = false;
    // snap to the next help by pressing right or left
    public bool SnappedControls = false;


    [Header("RULES SKICONTROLS:")]
    public bool useSkiControls = false; 
    public float SkiControlsSpeedReductionFactor = 0.075f;  // reduce the speed by pressing the panel

    // used to inser a negative value to define a custom max speed reduction limit.
    public float SkiControlsMaxSpeedReduction = -1f;



    [Header("AVATAR INFOS:")]
    public int AvatarMaterialIndex = 0; // this is used to select a different avatar material 

    // -------------- Section Prefab List ---------------------
    [Header("PREFABS:")]
    public GameObject SectionSTARTPrefab;
    public GameObject SectionENDPrefab;

    public List<GameObject> StandardSectionsList = new List<GameObject>();
    public List<GameObject> FlagsSectionsList = new List<GameObject>();
    public List<GameObject> OtherItemsSectionsList = new List<GameObject>();

    // -------------- Levels and Endless Settings ---------------------
    [Header("LEVELS LISTS:")]
    // Used when the Game Mode is Endless
    public List<GenerativeSettingsList_Level_SO> EndlessLevelsList;
    // Used for Levels 
    public List<GenerativeSettingsList_Level_SO> Levels_EASY_LevelsList;
    public List<GenerativeSettingsList_Level_SO> Levels_MID_LevelsList;
    public List<GenerativeSettingsList_Level_SO> Levels_HARD_LevelsList;
    /// <summary>
    /// Passed to the difficulty system as the starting width of the random settings window.
    /// </summary>
    public int EndlessChunkStep = 4; // specifiees the actual Dimension at Start of the Restarting Settings Range
    public float EndlessMaxSpeedBoost = 1.5f;
    public float EndlessSpeedBoostIncrement = 0.15f;
    public float MaxFlagSpeedBoost = 2f;
    public float FlagSpeedBoost = 0.01f;

    [Header("GAME CAMERA Settings:")]
    public Vector3 GameCameraPosition = new Vector3(0, 0.013f, -2.35f);
    public Vector3 GameCameraAngles = new Vector3(-45, 0, 0);
    public float GameCameraFOV = 60f;
}
