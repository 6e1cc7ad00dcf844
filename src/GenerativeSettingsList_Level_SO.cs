using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level (or the Endless run): the generative settings it plays through, in order for a
/// Normal level, picked by the difficulty system in Endless.
/// </summary>
public class GenerativeSettingsList_Level_SO : ScriptableObject
{
    public List<GenerativeModelSettings_SO> GenerativeSettingsList = new List<GenerativeModelSettings_SO>();

    // Endless restarts its random picks from this index once the whole list has been played
    public int EndlessRestartIndex = 0;

    // true: the next settings come after FlagsForNextSettings flags are shown, not taken
    public bool isLevelGenerationBasedOnFlagsDrawn = false;
}
