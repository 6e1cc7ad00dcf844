/// <summary>
/// The difficulty group a Normal level belongs to; picks the level list of the game mode.
/// </summary>
public enum LevelsDifficultyGroup
{
    Easy,
    Medium,
    Hard
}
