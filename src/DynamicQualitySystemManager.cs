using UnityEngine;

/// <summary>
/// Keeps a running average of the real frame time, restarted on each ready screen.
/// </summary>
public class DynamicQualitySystemManager : MonoBehaviour
{
    public static DynamicQualitySystemManager current;

    private float AverageFrameTime;
    private int FramesCounted;

    private void Awake()
    {
        current = this;
    }

    private void Update()
    {
        FramesCounted++;
        // running average: each new frame weighs 1 / FramesCounted
        AverageFrameTime += (Time.unscaledDeltaTime - AverageFrameTime) / FramesCounted;
    }

    public void ResetAverageAndRestart()
    {
        AverageFrameTime = 0;
        FramesCounted = 0;
    }
}
