using UnityEngine.SceneManagement;

/// <summary>
/// The game page; keeps the run chosen on the main page, which the game scene reads.
/// </summary>
public class GamePageState : AppState
{
    public int GameModeIndex = 0;
    public GameMode CurrentGameMode = GameMode.Endless;
    // Zero-based
    public int ActualLevelNumber = 0;
    public LevelsDifficultyGroup LevelsGroup = LevelsDifficultyGroup.Easy;

    public GamePageState(AppStatesManager appStatesManager) : base(appStatesManager)
    {
    }

    public override void Enter()
    {
        SceneManager.LoadScene("GamePage");
    }

    // Back from the game page is the main page
    public override void GoToBackState()
    {
        mAppStatesManager.SetState(mAppStatesManager.mainPageState);
    }
}
