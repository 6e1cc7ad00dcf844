using System.IO;
using UnityEngine;

/// <summary>
/// Persistent keeper of the player's resources: loads them on start from a JSON file in
/// Application.persistentDataPath (fresh resources when there is none) and writes them back.
/// </summary>
public class MyDataManager : MonoBehaviour
{
    public static MyDataManager current;

    public static PlayerResources playerResources;

    private string SaveFilePath;

    private void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);

        SaveFilePath = Path.Combine(Application.persistentDataPath, "PlayerResources.json");
        LoadPlayerResources();
    }

    private void LoadPlayerResources()
    {
        if (File.Exists(SaveFilePath))
        {
            playerResources = JsonUtility.FromJson<PlayerResources>(File.ReadAllText(SaveFilePath));
        }
        else
        {
            playerResources = new PlayerResources();
        }
    }

    public void SavePlayerResources()
    {
        File.WriteAllText(SaveFilePath, JsonUtility.ToJson(playerResources));
    }
}
