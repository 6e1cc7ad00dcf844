using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app from scratch as the host does, on a fresh engine, seeded, with its own save folder.
/// </summary>
public static class Game
{
    public static GameConsole Start(int seed = 1, string save = null)
    {
        EngineHost.Reset();
        EngineHost.LogWriter = TextWriter.Null;
        EngineHost.ExceptionCount = 0;
        UnityEngine.Random.InitState(seed);
        save = save ?? Path.Combine(Path.GetTempPath(), "helix-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(save);
        EngineHost.SetPersistentDataPath(save);
        new SceneBuilder(Program.FindData()).StartApp();
        EngineHost.Run(0.1f);
        return new GameConsole();
    }

    /// <summary>
    /// The heads-up display of the run on the screen.
    /// </summary>
    public static InGameCanvasManager Hud
    {
        get { return (InGameCanvasManager)SceneBuilder.Get(GameSceneController.current, "mInGameCanvasManager"); }
    }

    public static T Get<T>(object target, string field)
    {
        return (T)SceneBuilder.Get(target, field);
    }

    public static int Gates
    {
        get { return GameModeManager.current.GetFlagsTakenInThisSession(); }
    }

    public static double Seconds
    {
        get { return GameTimerManager.current.GetTime().TotalSeconds; }
    }

    /// <summary>
    /// Steers into the next wall, declines a revive if one is offered, and stops on the frame the
    /// results (or a completed challenge) come up.
    /// </summary>
    public static void Crash(GameConsole console)
    {
        Pilot.Fly(console, 60, Aim.Walls);
        console.Run("release");
        for (int frame = 0; frame < 600 && !console.Show().Contains("[GameOverCanvas]") && !console.Show().Contains("[ChallengeCanvas]"); frame++)
        {
            if (console.Show().Contains("[ReviveCanvas]"))
            {
                console.Run("press Close_Button");
            }
            EngineHost.Step();
        }
    }
}
