using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// What the pilot steers for in a free-steering mode.
/// </summary>
public enum Aim
{
    Gates,
    MissGates,
    Walls,
    // near misses: walls pass just beside the avatar, gates are taken
    GrazeWalls
}

/// <summary>
/// Plays a run as a player would in a free-steering mode: reads the items ahead as the look
/// command shows them and keeps a finger on the screen, moving it each frame to turn the tube.
/// </summary>
public static class Pilot
{
    public const float PixelsPerDegree = 1080f / 380f;

    public struct Item
    {
        public float Up;
        public bool IsGate;
        public float Angle;
        public float Opening;
    }

    // "5.1 up: gate at -10° (opening 77°)" or "1.8 up: wall at -30°"
    public static List<Item> Ahead(GameConsole console)
    {
        List<Item> items = new List<Item>();
        foreach (string line in console.Look().Split('\n'))
        {
            string[] words = line.Trim().Split(' ');
            if (words.Length < 5 || (words[2] != "gate" && words[2] != "wall"))
            {
                continue;
            }
            Item item = new Item();
            item.Up = Number(words[0]);
            item.IsGate = words[2] == "gate";
            item.Angle = Number(words[4].TrimEnd('°'));
            item.Opening = item.IsGate ? Number(words[6].TrimEnd('°', ')')) : 0f;
            items.Add(item);
        }
        return items;
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Touches the screen (the first move starts a run on the ready screen), then steers frame by
    /// frame for up to seconds or until the run stops or until() holds. The finger stays down.
    /// Returns whether until() held.
    /// </summary>
    public static bool Fly(GameConsole console, float seconds, Aim aim = Aim.Gates, Func<bool> until = null)
    {
        float offset = 0f;
        console.Run("touch 540 960");
        for (int frame = 0; frame < seconds * 60f; frame++)
        {
            if (until != null && until())
            {
                return true;
            }
            if (GameSceneController.current == null)
            {
                return false;
            }
            if (!GameSceneController.current.NeedsSlideToStartGame && GameSceneController.current.isGamePaused)
            {
                if (!TipShown())
                {
                    return false;
                }
                // A tip paused the run: close it when it lets, and go on.
                console.Run("wait 0.5");
                console.Run("press CloseTipBTN");
                console.Run("touch 540 960");
                offset = 0f;
            }
            offset += Turn(Ahead(console), aim);
            console.Run("move " + (540f + offset * PixelsPerDegree).ToString(CultureInfo.InvariantCulture) + " 960");
        }
        return until != null && until();
    }

    public static bool TipShown()
    {
        InGameTipsSystemManager tips = (InGameTipsSystemManager)SceneBuilder.Get(GameSceneController.current, "mInGameTipsSystemManager");
        return ((Canvas)SceneBuilder.Get(tips, "TipsCanvas")).gameObject.activeSelf;
    }

    // The turn that puts the nearest item where the aim wants it; an item's angle grows with the turn.
    private static float Turn(List<Item> items, Aim aim)
    {
        foreach (Item item in items)
        {
            if (item.Up < (item.IsGate ? -0.15f : -0.28f))
            {
                continue;
            }
            if (item.IsGate ? aim == Aim.Gates || aim == Aim.GrazeWalls : aim == Aim.Walls)
            {
                return -item.Angle;
            }
            if (aim == Aim.GrazeWalls)
            {
                return (item.Angle >= 0 ? 27f : -27f) - item.Angle;
            }
            float keepAway = item.IsGate ? item.Opening / 2f + 25f : 45f;
            if (Mathf.Abs(item.Angle) < keepAway)
            {
                return (item.Angle >= 0 ? keepAway + 5f : -keepAway - 5f) - item.Angle;
            }
            return 0f;
        }
        return 0f;
    }
}
