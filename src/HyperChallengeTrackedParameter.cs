/// <summary>
/// The run values that a challenge can target.
/// </summary>
public enum HyperChallengeTrackedParameter
{
    Score,
    Gates,
    Combo,
    EndlessSector,
    Stars,
    LevelsCompleted,
    TurboMaxCharge,
    TurboRelease
}
