using UnityEngine;

/// <summary>
/// One stretch of play: avatar speed, helix colours and curvature (read by GameModeManager) and
/// how GenerativeModel fills the sections with flags and obstacles. Angles are in degrees.
/// </summary>
public class GenerativeModelSettings_SO : ScriptableObject
{
    [Header("SPEED:")]
    public float AvatarDefaultSpeed = 1.6f;
    public float AvatarMaTurboSpeed = 0.7f;
    // seconds to ease into the new speeds
    public float NewSpeedReachTime = 1f;

    [Header("PROGRESSION:")]
    // flags taken (or shown) before the next settings
    public int FlagsForNextSettings = 5;
    // the level's last settings: gives the END section
    public bool isLevelEndSetting = false;

    [Header("COLORS:")]
    public HelixColorObject HelixColors = new HelixColorObject();
    public float ColorChangeDuration = 1f;

    [Header("CURVED WORLD:")]
    public float bend_x = 0f;
    public float bend_y = 0f;
    public float bend_z = 0f;
    public float bias_x = 0f;
    public float bias_y = 0f;
    public float bias_z = 0f;
    public float TimeToBend = 1f;

    [Header("ITEMS:")]
    // empty sections between two items
    public int MinSectionsBetweenItems = 2;
    public int MaxSectionsBetweenItems = 4;
    // chance (0..1) that an item is a flag rather than an obstacle
    public float FlagChance = 0.7f;
    public float MinFlagAperture = 60f;
    public float MaxFlagAperture = 90f;
    // largest angle change between two consecutive items
    public float MaxItemAngleChange = 60f;
    // how many flag colours, flag geometries and obstacles to pick from
    public int FlagColorsCount = 1;
    public int FlagGeometriesCount = 1;
    public int OtherItemsCount = 1;

    [Header("ROTATING SECTIONS:")]
    // chance (0..1) that an obstacle section rotates
    public float RotatingSectionChance = 0f;
    // degrees turned in each SectionRotationDuration seconds
    public float SectionRotationSpeed = 45f;
    public float SectionRotationDuration = 1f;
}
