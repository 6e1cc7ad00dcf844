using System.Collections.Generic;

/// <summary>
/// The saved high scores file.
/// </summary>
[System.Serializable]
public class ArcadeScoresSaveData
{
    public List<ArcadeScoreEntry> Scores = new List<ArcadeScoreEntry>();
}
