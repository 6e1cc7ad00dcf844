/// <summary>
/// The kinds of pop-up texts placed in the game world; each kind has its own text colour.
/// </summary>
public enum InGameContextualItemType
{
    GemsValue,
    PwrUP,
    PwrUp_2x,
    PwrUp_3x,
    PwrUp_CollectAllVolume
}
