using System;

/// <summary>
/// One run's score, or the best kept for a mode (and level).
/// </summary>
public class ActualScore
{
    public string ScoreGroupStringID;
    public GameMode gameMode;
    public int score;
    public float percentComplete;
    public int EndlessSectors;
    public int MaxCombo;
    public TimeSpan levelTime;
    // Zero-based, Normal mode only
    public int LevelNumber;
    public int levelStars;
}
