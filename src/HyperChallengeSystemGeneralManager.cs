using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent challenge system: one current challenge, a target value on one tracked parameter.
/// A game session collects the run's tracked values; a final session end that reaches the target
/// completes the challenge.
/// </summary>
public class HyperChallengeSystemGeneralManager : MonoBehaviour
{
    public static HyperChallengeSystemGeneralManager current;

    // An empty description means there is no current challenge
    [SerializeField] private HyperChallengeTrackedParameter ChallengeTrackedParameter;
    [SerializeField] private int ChallengeTargetValue;
    [SerializeField] private string ChallengeDescription;

    private bool isChallengeCompleted = false;
    private bool isCompletedByLastSession = false;

    private Dictionary<HyperChallengeTrackedParameter, int> SessionTrackedParams = new Dictionary<HyperChallengeTrackedParameter, int>();

    private void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    public void GameSessionStart(string modeId, GameMode mode, int level)
    {
        Debug.Log("HyperChallenge GameSessionStart " + modeId + " " + mode.ToString() + " level:" + level);
        SessionTrackedParams.Clear();
        isCompletedByLastSession = false;
    }

    public void ClearTemporaryParamsFromCurrentSession()
    {
        SessionTrackedParams.Clear();
    }

    public void AddTrackedParamToSession(HyperChallengeTrackedParameter param, int value)
    {
        SessionTrackedParams[param] = value;
    }

    /// <summary>
    /// A temporary end only keeps the values; a final end checks them against the challenge.
    /// </summary>
    public void GameSessionEnd(bool temporary)
    {
        if (temporary)
        {
            return;
        }

        isCompletedByLastSession = false;

        if (string.IsNullOrEmpty(ChallengeDescription) || isChallengeCompleted)
        {
            return;
        }

        if (SessionTrackedParams.ContainsKey(ChallengeTrackedParameter) && SessionTrackedParams[ChallengeTrackedParameter] >= ChallengeTargetValue)
        {
            isChallengeCompleted = true;
            isCompletedByLastSession = true;
            Debug.Log("HyperChallenge COMPLETED: " + ChallengeDescription);
        }
    }

    /// <summary>
    /// Null when there is no challenge.
    /// </summary>
    public HyperChallengeInfo GetChallengeStatusInfo()
    {
        if (string.IsNullOrEmpty(ChallengeDescription))
        {
            return null;
        }

        HyperChallengeInfo info = new HyperChallengeInfo();
        info.isCompleted = isCompletedByLastSession;
        info.ChallengeDescription = ChallengeDescription;
        return info;
    }
}
