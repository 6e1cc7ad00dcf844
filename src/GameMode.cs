/// <summary>
/// The two ways to play: Endless (settings picked by the difficulty system) and Normal (numbered
/// levels that end at an END section).
/// </summary>
public enum GameMode
{
    Endless,
    Normal
}
