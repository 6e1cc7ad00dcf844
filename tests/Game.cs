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
}
