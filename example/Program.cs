using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would and reads the player's commands on stdin, one a line:
/// wait SECONDS, touch X Y, move X Y, release, drag DX DY, press NAME, show, look.
/// Options: --seed N (seeds Random), --save DIR (the saved data's folder), --log (engine log on stderr).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string save = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "helix-runner");
        EngineHost.LogWriter = TextWriter.Null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed")
            {
                UnityEngine.Random.InitState(int.Parse(args[++i]));
            }
            else if (args[i] == "--save")
            {
                save = args[++i];
            }
            else if (args[i] == "--log")
            {
                EngineHost.LogWriter = Console.Error;
            }
        }
        Directory.CreateDirectory(save);
        EngineHost.SetPersistentDataPath(save);

        new SceneBuilder(FindData()).StartApp();
        GameConsole console = new GameConsole();
        EngineHost.Run(0.1f);
        Console.WriteLine(console.Show());

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = console.Run(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
        }
    }

    // data/ beside the project: from the working folder or the program's, upwards.
    public static string FindData()
    {
        foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "data", "modes.json")))
                {
                    return Path.Combine(dir.FullName, "data");
                }
            }
        }
        throw new DirectoryNotFoundException("data/modes.json not found");
    }
}
