/*
 * Keeps the game modes' data across scene loads and hands each out by index; the main page wraps
 * its selected mode index with the count.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent list of the game modes' data, by index.
/// </summary>
public class GameModesDataListManager : MonoBehaviour
{
    public static GameModesDataListManager current;

    [SerializeField] private List<GameModeContainer_SO> GameModesList;

    private void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    public GameModeContainer_SO GetGameModeSO(int index)
    {
        // The index must lie from 0 to Count - 1, or the list throws.
        return GameModesList[index];
    }

    public int GetGameModesCount()
    {
        return GameModesList.Count;
    }
}
