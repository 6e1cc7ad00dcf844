using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Persistent high scores, one per score group + game mode (+ level in Normal mode), saved as JSON
/// in Application.persistentDataPath and read back on the next start.
/// </summary>
public class ArcadeScoreManager : MonoBehaviour
{
    public static ArcadeScoreManager current;

    private ArcadeScoresSaveData mScoresData;
    private string SaveFilePath;

    private void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);

        SaveFilePath = Path.Combine(Application.persistentDataPath, "ArcadeScores.json");
        if (File.Exists(SaveFilePath))
        {
            mScoresData = JsonUtility.FromJson<ArcadeScoresSaveData>(File.ReadAllText(SaveFilePath));
        }
        else
        {
            mScoresData = new ArcadeScoresSaveData();
        }
    }

    /// <summary>
    /// Level -1 leaves the level out of the key.
    /// </summary>
    private string GetScoreKey(string group, GameMode mode, int level)
    {
        if (level == -1)
        {
            return group + "_" + mode.ToString();
        }
        return group + "_" + mode.ToString() + "_" + level.ToString();
    }

    // Endless scores have no level; Normal scores are kept per level
    private string GetScoreKey(ActualScore score)
    {
        if (score.gameMode == GameMode.Endless)
        {
            return GetScoreKey(score.ScoreGroupStringID, score.gameMode, -1);
        }
        return GetScoreKey(score.ScoreGroupStringID, score.gameMode, score.LevelNumber);
    }

    private ArcadeScoreEntry FindEntry(string key)
    {
        foreach (ArcadeScoreEntry entry in mScoresData.Scores)
        {
            if (entry.ScoreKey == key)
            {
                return entry;
            }
        }
        return null;
    }

    /// <summary>
    /// The kept score, or null when there is none. Endless scores have no level, so the level is
    /// left out of the key for Endless.
    /// </summary>
    public ActualScore GetHighScore(string group, GameMode mode, int level)
    {
        ArcadeScoreEntry entry = FindEntry(GetScoreKey(group, mode, mode == GameMode.Endless ? -1 : level));
        if (entry == null)
        {
            return null;
        }

        ActualScore highScore = new ActualScore();
        highScore.ScoreGroupStringID = entry.ScoreGroupStringID;
        highScore.gameMode = entry.gameMode;
        highScore.score = entry.score;
        highScore.percentComplete = entry.percentComplete;
        highScore.EndlessSectors = entry.EndlessSectors;
        highScore.MaxCombo = entry.MaxCombo;
        highScore.levelTime = new TimeSpan(entry.levelTimeTicks);
        highScore.LevelNumber = entry.LevelNumber;
        highScore.levelStars = entry.levelStars;
        return highScore;
    }

    /// <summary>
    /// Keeps the score when it is better than the kept one (or none is kept). Normal: more stars,
    /// or as many stars and a higher percentComplete or score. Endless: a higher score.
    /// </summary>
    public bool IsHighScore(ActualScore newScore)
    {
        ArcadeScoreEntry entry = FindEntry(GetScoreKey(newScore));
        bool isBetter;

        if (entry == null)
        {
            isBetter = true;
        }
        else if (newScore.gameMode == GameMode.Normal)
        {
            isBetter = newScore.levelStars > entry.levelStars
                || (newScore.levelStars == entry.levelStars && newScore.percentComplete > entry.percentComplete)
                || (newScore.levelStars == entry.levelStars && newScore.score > entry.score);
        }
        else
        {
            isBetter = newScore.score > entry.score;
        }

        if (isBetter)
        {
            ForceUpdateHighScore(newScore);
        }
        return isBetter;
    }

    /// <summary>
    /// Keeps the score whatever the kept one is.
    /// </summary>
    public void ForceUpdateHighScore(ActualScore newScore)
    {
        string key = GetScoreKey(newScore);
        ArcadeScoreEntry entry = FindEntry(key);
        if (entry == null)
        {
            entry = new ArcadeScoreEntry();
            entry.ScoreKey = key;
            mScoresData.Scores.Add(entry);
        }

        entry.ScoreGroupStringID = newScore.ScoreGroupStringID;
        entry.gameMode = newScore.gameMode;
        entry.score = newScore.score;
        entry.percentComplete = newScore.percentComplete;
        entry.EndlessSectors = newScore.EndlessSectors;
        entry.MaxCombo = newScore.MaxCombo;
        entry.levelTimeTicks = newScore.levelTime.Ticks;
        entry.LevelNumber = newScore.LevelNumber;
        entry.levelStars = newScore.levelStars;

        File.WriteAllText(SaveFilePath, JsonUtility.ToJson(mScoresData));
    }
}
