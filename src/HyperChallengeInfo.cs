/// <summary>
/// The current challenge's status after a session end.
/// </summary>
public class HyperChallengeInfo
{
    // True only when the last final session end completed the challenge
    public bool isCompleted;
    public string ChallengeDescription;
}
