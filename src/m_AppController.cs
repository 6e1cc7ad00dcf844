using UnityEngine;

/// <summary>
/// The app's persistent root: keeps the page flags and takes the app to its first page, the main
/// page, on Start. Its object also holds the AppStatesManager that every scene fetches.
/// </summary>
public class m_AppController : MonoBehaviour
{
    public static m_AppController current;

    private AppStatesManager mAppStatesManager;

    public bool isGameModeSelectWindowOpen = false;
    public bool isAvatarWindowOpen = false;
    public bool isReleaseVersion = false;

    private void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        // Fetched here, so the AppStatesManager on this object has run its Awake and made its states.
        mAppStatesManager = GetComponent<AppStatesManager>();

        // FIRST PAGE
        mAppStatesManager.SetState(mAppStatesManager.mainPageState);
    }

    /// <summary>
    /// Goes to the page state named by its class name, as the buttons pass it ("MainPageState").
    /// </summary>
    public void BTN_MainMenu(string stateName)
    {
        switch (stateName)
        {
            case "MainPageState":
                mAppStatesManager.SetState(mAppStatesManager.mainPageState);
                break;

            case "GamePageState":
                mAppStatesManager.SetState(mAppStatesManager.gamePageState);
                break;
        }
    }
}
