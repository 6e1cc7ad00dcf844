/// <summary>
/// An ActualScore as saved, under its key; the time is kept in ticks, as a TimeSpan is not saved.
/// </summary>
[System.Serializable]
public class ArcadeScoreEntry
{
    public string ScoreKey;
    public string ScoreGroupStringID;
    public GameMode gameMode;
    public int score;
    public float percentComplete;
    public int EndlessSectors;
    public int MaxCombo;
    public long levelTimeTicks;
    public int LevelNumber;
    public int levelStars;
}
