using System;
using UnityEngine;

/// <summary>
/// Measures the run's time on the engine's scaled time: started at the START section, paused with
/// the game, stopped at the end.
/// </summary>
public class GameTimerManager : MonoBehaviour
{
    public static GameTimerManager current;

    private float ElapsedSeconds;
    private bool isRunning;
    private bool isPaused;

    private void Awake()
    {
        current = this;
    }

    private void Update()
    {
        if (isRunning && !isPaused)
        {
            ElapsedSeconds += Time.deltaTime;
        }
    }

    public void ResetTimer()
    {
        ElapsedSeconds = 0;
        isRunning = false;
        isPaused = false;
    }

    public void StartTimer()
    {
        isRunning = true;
        isPaused = false;
    }

    public void StopTimer()
    {
        isRunning = false;
    }

    public void PauseTimer()
    {
        isPaused = true;
    }

    public void ResumeTimer()
    {
        isPaused = false;
    }

    public TimeSpan GetTime()
    {
        return TimeSpan.FromSeconds(ElapsedSeconds);
    }
}
