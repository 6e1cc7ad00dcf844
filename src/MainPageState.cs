using UnityEngine.SceneManagement;

/// <summary>
/// The main page: game mode and level select, avatar icons.
/// </summary>
public class MainPageState : AppState
{
    public MainPageState(AppStatesManager appStatesManager) : base(appStatesManager)
    {
    }

    public override void Enter()
    {
        SceneManager.LoadScene("MainPage");
    }
}
