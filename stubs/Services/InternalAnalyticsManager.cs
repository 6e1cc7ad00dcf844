// Stand-in for the analytics server. It is a stand-in: nothing is sent; each event is printed and
// kept in RecordedEvents.
using System.Collections.Generic;
using UnityEngine;

public class InternalAnalyticsManager : MonoBehaviour
{
    public static InternalAnalyticsManager current;

    public List<string> RecordedEvents = new List<string>();

    private void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LevelProgressionInScoreGroupEvent(string scoreGroupStringID, GameMode gameMode, int level, bool isStart)
    {
        RecordEvent("LevelProgression " + scoreGroupStringID + " " + gameMode.ToString() + " " + level + " " + (isStart ? "start" : "end"));
    }

    public void AskForRewardedADSGiftChest()
    {
        RecordEvent("AskForRewardedADSGiftChest");
    }

    private void RecordEvent(string eventText)
    {
        Debug.Log("Analytics (stand-in): " + eventText);
        RecordedEvents.Add(eventText);
    }
}
