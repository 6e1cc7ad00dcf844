using UnityEngine;

/// <summary>
/// Holds the app's page states and the one entered last; entering a state loads its page.
/// </summary>
public class AppStatesManager : MonoBehaviour
{
    public MainPageState mainPageState;
    public GamePageState gamePageState;
    public NewContentAvailableState newContentAvailableState;

    // The state entered last
    public AppState currentState;

    private void Awake()
    {
        mainPageState = new MainPageState(this);
        gamePageState = new GamePageState(this);
        newContentAvailableState = new NewContentAvailableState(this);
    }

    public void SetState(AppState newState)
    {
        currentState = newState;
        currentState.Enter();
    }

    /// <summary>
    /// Goes to the page before the current one (from the game page: the main page).
    /// </summary>
    public void GoToBackState()
    {
        currentState.GoToBackState();
    }
}
