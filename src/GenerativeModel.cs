using UnityEngine;

/// <summary>
/// Builds the data of each new section from the current generative settings: empty sections, flags
/// and obstacles at angles that drift around the tube, and the END section of a level.
/// </summary>
public class GenerativeModel : MonoBehaviour
{
    private GenerativeModelSettings_SO CurrentSettings;

    // The first sections of a session stay empty, so the start section and the avatar's
    // surroundings are clear.
    [SerializeField] private int EmptySectionsAtStart = 8;

    private int SectionsToNextItem;
    private float LastItemRotation;
    private bool hasGivenENDSection;

    // called at the start of each session
    public void InitModel()
    {
        SectionsToNextItem = EmptySectionsAtStart;
        LastItemRotation = 0;
        hasGivenENDSection = false;
    }

    public void SetGenerativeSettings(GenerativeModelSettings_SO settings)
    {
        CurrentSettings = settings;
    }

    public HelixSectionData GetNextSectionData()
    {
        HelixSectionData data = new HelixSectionData();

        GameModeManager.current.GenModeSectionRequested();

        // The level's last settings give one END section, then only empty sections.
        if (CurrentSettings.isLevelEndSetting)
        {
            if (!hasGivenENDSection)
            {
                hasGivenENDSection = true;
                data.isENDSection = true;
            }
            return data;
        }

        // Counts down the empty sections until the next item.
        if (SectionsToNextItem > 0)
        {
            SectionsToNextItem--;
            return data;
        }

        data.hasItem = true;
        data.isFlag = Random.value < CurrentSettings.FlagChance;

        // The angle drifts from the last item by at most MaxItemAngleChange.
        LastItemRotation = Mathf.Repeat(LastItemRotation + Random.Range(-CurrentSettings.MaxItemAngleChange, CurrentSettings.MaxItemAngleChange), 360f);
        data.ItemRotation = LastItemRotation;

        if (data.isFlag)
        {
            data.ItemAperture = Random.Range(CurrentSettings.MinFlagAperture, CurrentSettings.MaxFlagAperture);
            data.FlagColorIndex = Random.Range(0, CurrentSettings.FlagColorsCount);
            data.FlagGeometryIndex = Random.Range(0, CurrentSettings.FlagGeometriesCount);
        }
        else
        {
            data.otherItemIndex = Random.Range(0, CurrentSettings.OtherItemsCount);

            if (Random.value < CurrentSettings.RotatingSectionChance)
            {
                data.doesSectionRotate = true;
                data.SectionRotationSpeed = CurrentSettings.SectionRotationSpeed;
                data.SectionRotationDuration = CurrentSettings.SectionRotationDuration;
            }
        }

        // int Random.Range excludes the max, so one is added to reach MaxSectionsBetweenItems.
        SectionsToNextItem = Random.Range(CurrentSettings.MinSectionsBetweenItems, CurrentSettings.MaxSectionsBetweenItems + 1);

        // Told last: a flag shown can move GameModeManager to the next settings.
        if (data.isFlag)
        {
            GameModeManager.current.GenModeFlagShowed();
        }
        else
        {
            GameModeManager.current.OtherItemShowed();
        }

        return data;
    }
}
