/// <summary>
/// What one new section carries: built by GenerativeModel, read by MainCylinderController when it
/// adds the section. Angles are in degrees around the tube.
/// </summary>
public class HelixSectionData
{
    public bool isENDSection;

    public bool hasItem;
    // true: a flag (gate), false: an other item (obstacle)
    public bool isFlag;

    public int FlagGeometryIndex;
    public float ItemRotation;
    public int FlagColorIndex;
    public float ItemAperture;

    public int otherItemIndex;

    // only obstacle sections rotate
    public bool doesSectionRotate;
    public float SectionRotationSpeed;
    public float SectionRotationDuration;
}
