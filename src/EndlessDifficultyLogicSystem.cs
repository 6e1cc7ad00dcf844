/*
 * Picks indexes into a list of generative settings for an endless session. Each index is drawn at
 * random from a window that slides along the list as the rank rises. InitGameSession stores the
 * list size, restart index and chunk step, resets the counters and sets the first window through
 * DecideSessionRank. GetNextGenerativeSettingsIndex then draws from that window, avoids repeating
 * the previous pick, and after enough picks moves the window on. Once the window is wider than
 * half the list, it settles on the range from the restart index to the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndlessDifficultyLogicSystem : MonoBehaviour
{
    private int TotalSettingsInList;

    private int EndlessRestartIndex;

    private int SessionRank;
    private int internalPlayerRank;

    // This int stores the total number of generative settings indexes
    // already given in the current session
    private int AbsoluteGenerativeSettingsIndexesGivenForCurrentSession = 0;

    private int RangeChunkStep = 3;
    private int RangeLenght = 3;
    private int StartOffset;

    private int CurrentChunk;
    private int CurrentLoopIndex;
    private int RankLoopOffset;

    private int CurrentSetGenSettingsIndex; // Index of current Gen Setting - once this index is > given by the SessionRank, increase the Session Rank
    private int CurrentSetGenSettingsDuration = 5;

    private int NextSettingsIndexToReturn;

    private int NumberOfIndexesToGiveBeforeNextSettings = 5;

    /// <summary>
    /// Starts at -1 so the first pick can never count as a repeat.
    /// </summary>
    private int LastGivenIndex = -1;

    public void InitGameSession(int GenerativeSettingsListCount, int endlessRestartIndex, int EndlessChunkStep)
    {
        Debug.Log("EndlessDifficultyLogicSystem InitGameSession - GenerativeSettingsListCount:" + GenerativeSettingsListCount.ToString());

        TotalSettingsInList = GenerativeSettingsListCount;
        EndlessRestartIndex = endlessRestartIndex;
        RangeChunkStep = EndlessChunkStep;

        // The window width starts equal to the chunk step and grows by one each time the window
        // wraps.
        CurrentChunk = RangeChunkStep;
        CurrentLoopIndex = 0;
        RankLoopOffset = 0;
        CurrentSetGenSettingsIndex = 0;
        AbsoluteGenerativeSettingsIndexesGivenForCurrentSession = 0;
        LastGivenIndex = -1;

        SessionRank = 0;

        DecideSessionRank();
    }

    public int GetNextGenerativeSettingsIndex()
    {
        // Unity's integer Random.Range excludes its maximum, so the pick runs from StartOffset to
        // StartOffset + RangeLenght - 1.
        NextSettingsIndexToReturn = Random.Range(StartOffset, StartOffset + RangeLenght);
        CurrentSetGenSettingsIndex++;
        AbsoluteGenerativeSettingsIndexesGivenForCurrentSession++;

        CheckLastGivenIndex();

        // The window moves only after this pick has been taken from it, so each window gives
        // CurrentSetGenSettingsDuration + 1 picks: 3 normally, or 101 once past half the list.
        if (CurrentSetGenSettingsIndex > CurrentSetGenSettingsDuration)
        {
            DecideSessionRank();
        }

        return NextSettingsIndexToReturn;
    }

    // Se stesso di prima
    private void CheckLastGivenIndex()
    {
        if(NextSettingsIndexToReturn == LastGivenIndex)
        {
            // A repeat at the top of the window steps down and any other repeat steps up. For a
            // window of 5..8, a repeated 8 becomes 7.
            if (NextSettingsIndexToReturn == StartOffset + RangeLenght - 1)
            {
                NextSettingsIndexToReturn--;
            }
            else
            {
                NextSettingsIndexToReturn++;
            }

            if(NextSettingsIndexToReturn > TotalSettingsInList)
            {
                NextSettingsIndexToReturn = TotalSettingsInList;
            }
        }

        LastGivenIndex = NextSettingsIndexToReturn;
    }

    private void SetStartSettings()
    {

    }

    private void SetNextSettings()
    {
        CurrentSetGenSettingsIndex = 0;
    }

    private void DecideSessionRank()
    {
        SetSessionRankSetup(SessionRank);

        CurrentSetGenSettingsIndex = 0;

        SessionRank++;
    }

    private void SetSessionRankSetup(int Rank)
    {
        // Example with chunk 4 and a list of 20. Rank 4 gives 4*4+1 = 17, which is at least 20-4,
        // so the window wraps. Rank 5 then gives (4+1)*(5-4)+1 = 6 with length 5.
        StartOffset = ((CurrentChunk + CurrentLoopIndex) * (Rank - RankLoopOffset)) + 1;

        // aggiungi il loopIndex alla dimensione del Chunk
        RangeLenght = CurrentChunk + CurrentLoopIndex;
        CurrentSetGenSettingsDuration = 2;

        // se lo StartOffSet raggiunge la fine della lista
        // incrementa loopIndex per aumentare la Chunk Dimension
        if (StartOffset >= TotalSettingsInList - RangeLenght)
        {
            CurrentLoopIndex++;

            RankLoopOffset = Rank;
        }

        // If the Range Length defined by the Range Chunk Dim  exceeds the half List...
        if (RangeLenght > (TotalSettingsInList / 2))
        {
            StartOffset = EndlessRestartIndex;
            RangeLenght = TotalSettingsInList - EndlessRestartIndex;

            CurrentSetGenSettingsDuration = 100;
        }

        // Check if the selected Range goes out of bounds
        if((RangeLenght + StartOffset) > TotalSettingsInList)
        {
            if(StartOffset >= TotalSettingsInList)
            {
                StartOffset = TotalSettingsInList - RangeChunkStep;
            }
            if(StartOffset <= 0)
            {
                StartOffset = 1;
            }

            // For StartOffset 17 in a list of 20, the length is cut from 4 to 2.
            RangeLenght = TotalSettingsInList - (StartOffset) - 1;
        }

        Debug.LogWarning("SessionLogicSettings: Rank:" + Rank.ToString() + " StartOffset:" + StartOffset.ToString() + " RangeLength:" + RangeLenght.ToString());
    }
}
