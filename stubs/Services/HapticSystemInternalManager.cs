// Stand-in for the device vibration (haptics) service. It is a stand-in: nothing vibrates; each
// feedback is printed and kept in RecordedFeedbacks.
using System.Collections.Generic;
using UnityEngine;

public class HapticSystemInternalManager : MonoBehaviour
{
    public static HapticSystemInternalManager current;

    public List<HapticFeedbacksInGameType> RecordedFeedbacks = new List<HapticFeedbacksInGameType>();

    private void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    public void DoFeedback(HapticFeedbacksInGameType feedbackType)
    {
        Debug.Log("Haptic (stand-in): " + feedbackType.ToString());
        RecordedFeedbacks.Add(feedbackType);
    }
}
