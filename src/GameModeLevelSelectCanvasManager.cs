using UnityEngine;
using TMPro;

/// <summary>
/// Main page: shows the selected game mode (name, rule icons, EASY levels with their status and
/// stars from the saved scores) and the avatar icons, and starts a level or Endless on the game page.
/// </summary>
public class GameModeLevelSelectCanvasManager : MonoBehaviour
{
    public static GameModeLevelSelectCanvasManager current;

    private AppStatesManager mAppStatesManager;

    [SerializeField] private TextMeshProUGUI GameModeName_TMP;
    [SerializeField] private GameModeRulesListPrefabManager mGameModeRulesListPrefabManager;

    [SerializeField] private GameObject LevelItemPrefab;
    [SerializeField] private Transform LevelItemsContainer;

    [SerializeField] private Transform AvatarIconsContainer;

    private void Awake()
    {
        current = this;
        mAppStatesManager = m_AppController.current.GetComponent<AppStatesManager>();
    }

    private void Start()
    {
        DrawGameMode();
        HyperAvatarManager.current.DrawAvatarIcons(AvatarIconsContainer);
    }

    /// <summary>
    /// Draws the mode at gamePageState.GameModeIndex: its name, rules and EASY levels.
    /// </summary>
    private void DrawGameMode()
    {
        int gameModeIndex = mAppStatesManager.gamePageState.GameModeIndex;
        GameModeContainer_SO gameMode = GameModesDataListManager.current.GetGameModeSO(gameModeIndex);

        GameModeName_TMP.text = gameMode.GameModeName;
        mGameModeRulesListPrefabManager.SetRulesByGameModeIndex(gameModeIndex);

        // Destroy takes effect at the end of the frame
        foreach (Transform child in LevelItemsContainer)
        {
            Destroy(child.gameObject);
        }

        // A level is Completed once its saved score has stars; the first level and the one after a
        // Completed level can be played; the others are Locked.
        LevelItemStatus previousLevelStatus = LevelItemStatus.Completed;

        for (int i = 0; i < gameMode.Levels_EASY_LevelsList.Count; i++)
        {
            ActualScore levelScore = ArcadeScoreManager.current.GetHighScore(gameMode.GameModeFIXEDStringID, GameMode.Normal, i);
            int stars = 0;
            LevelItemStatus status;

            if (levelScore != null)
            {
                stars = levelScore.levelStars;
            }

            if (stars > 0)
            {
                status = LevelItemStatus.Completed;
            }
            else if (i == 0 || previousLevelStatus == LevelItemStatus.Completed)
            {
                status = LevelItemStatus.NotCompleted;
            }
            else
            {
                status = LevelItemStatus.Locked;
            }
            previousLevelStatus = status;

            GameObject levelItem = Instantiate(LevelItemPrefab, LevelItemsContainer);
            // Named by the number it shows, so each item can be told apart
            levelItem.name = "Level_" + (i + 1).ToString();
            levelItem.GetComponent<LevelItemPrefabManager>().InitME(i, LevelsDifficultyGroup.Easy, status, stars);
        }
    }

    /// <summary>
    /// level is zero-based.
    /// </summary>
    public void PlayLevel(int level, LevelsDifficultyGroup group)
    {
        mAppStatesManager.gamePageState.CurrentGameMode = GameMode.Normal;
        mAppStatesManager.gamePageState.ActualLevelNumber = level;
        mAppStatesManager.gamePageState.LevelsGroup = group;
        mAppStatesManager.SetState(mAppStatesManager.gamePageState);
    }

    #region ButtonAction

    public void PlayEndless_BTN()
    {
        mAppStatesManager.gamePageState.CurrentGameMode = GameMode.Endless;
        mAppStatesManager.gamePageState.ActualLevelNumber = 0;
        mAppStatesManager.gamePageState.LevelsGroup = LevelsDifficultyGroup.Easy;
        mAppStatesManager.SetState(mAppStatesManager.gamePageState);
    }

    /// <summary>
    /// Selects the next game mode (after the last: the first) and redraws.
    /// </summary>
    public void NextGameMode_BTN()
    {
        mAppStatesManager.gamePageState.GameModeIndex = (mAppStatesManager.gamePageState.GameModeIndex + 1) % GameModesDataListManager.current.GetGameModesCount();
        DrawGameMode();
    }

    #endregion ButtonAction
}
