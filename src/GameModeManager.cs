using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chooses the generative settings list for the selected mode and level, moves through it as flags
/// are taken or shown, and pushes speed, color, curvature and slider data.
/// </summary>
public class GameModeManager : MonoBehaviour
{
    public static GameModeManager current;

    private AppStatesManager mAppStatesManager;

    [SerializeField]
    private EndlessDifficultyLogicSystem mEndlessDifficultyLogicSystem;

    // passed by GAMEPAGE Level_SO
    public GameModeContainer_SO CurrentGameMode_SO;

    // passed by the Game Model
    public GenerativeModelSettings_SO CurrentGenerativeSetting;

    [SerializeField]
    private GenerativeModel mGenerativeModel; 

    private GameMode mCurrentGameMode;

    private LevelsDifficultyGroup mLevelsDifficultyGroup;

    private int CurrentLevel;

    // This specific GenerativeSettingsList
    public GenerativeSettingsList_Level_SO GenerativeSettingsList;

    // Index od GenerativeSettingsList
    // Starts at 0
    private int GenerativeSettingsListCurrentIndex;

    private int AbsoluteTotalGenerativeSettingsInThisSession = 0;

    private int SectionRequested;
    private int FlagsShowed;
    private int OtherItemsShowed;

    public float MaxEndlessSpeedBoost;

    private float EndlessSpeedBoostIncrement;

    private int FlagsTakenInThisSession;
    private int FlagsTakenForCurentGenerativeSetting;

    private int EndlessSessionLoop;

    public void GenModeSectionRequested()
    {
        SectionRequested++;
    }

    public void OtherItemShowed()
    {
        OtherItemsShowed++;
    }

    // ---------------------------------------------------
    private void Awake()
    {
        current = this;

        mAppStatesManager = m_AppController.current.GetComponent<AppStatesManager>();

        LoadCurrentGameMode();
    }

    private void Start()
    {

    }
    // ---------------------------------------------------


    public void LoadCurrentGameMode()
    {
        // Runs in Awake, so the app state must already hold the chosen game mode index.
        CurrentGameMode_SO = GameModesDataListManager.current.GetGameModeSO(mAppStatesManager.gamePageState.GameModeIndex);

        // init the post processing effect settings
        PostProcessingManager.current.InitMobilePostprocessingSetting(CurrentGameMode_SO.PostProcess_SleekSettings);

        // Init the camera settings - done from resources to improve performances
        GameCameraManager.current.SetCamera(CurrentGameMode_SO.GameCameraPosition, CurrentGameMode_SO.GameCameraAngles, CurrentGameMode_SO.GameCameraFOV);
    }

    // called at the start of the Session
    // checks witch Session was choosen - Endless or Level...
    private void SetGameSessionData()
    {
        // Select Generative Settings List to use

        // INIT THE SESSION SETTINGS
        // get settings from mAppStates
        mCurrentGameMode = mAppStatesManager.gamePageState.CurrentGameMode;
        mLevelsDifficultyGroup = mAppStatesManager.gamePageState.LevelsGroup;
        CurrentLevel = mAppStatesManager.gamePageState.ActualLevelNumber;

        // Select GenSet List Settings to use
        switch (mCurrentGameMode)
        {
            case GameMode.Endless:
                GenerativeSettingsList = CurrentGameMode_SO.EndlessLevelsList[0];
                break;
            case GameMode.Normal:
                switch (mLevelsDifficultyGroup)
                {
                    case LevelsDifficultyGroup.Easy:
                        // ActualLevelNumber is used directly as a list index, so it counts from 0.
                        GenerativeSettingsList = CurrentGameMode_SO.Levels_EASY_LevelsList[CurrentLevel];
                        break;
                    case LevelsDifficultyGroup.Medium:
                        GenerativeSettingsList = CurrentGameMode_SO.Levels_MID_LevelsList[CurrentLevel];
                        break;
                    case LevelsDifficultyGroup.Hard:
                    // Any unknown group falls back to the hard list.
                    default:
                        GenerativeSettingsList = CurrentGameMode_SO.Levels_HARD_LevelsList[CurrentLevel];
                        break;
                }
                break;
        }
    }

    // called whenever the Game Scene Page is opened
    public void InitGameSession()
    {
        SetGameSessionData();

        GenerativeSettingsListCurrentIndex = 0;

        AbsoluteTotalGenerativeSettingsInThisSession = 0;

        SectionRequested = 0;
        FlagsShowed = 0;
        OtherItemsShowed = 0;

        FlagsTakenInThisSession = 0;
        FlagsTakenForCurentGenerativeSetting = 0;

        switch (mCurrentGameMode)
        {
            case GameMode.Endless:
                mGenerativeModel.InitModel();
                CurrentGenerativeSetting = GenerativeSettingsList.GenerativeSettingsList[0];
                mGenerativeModel.SetGenerativeSettings(CurrentGenerativeSetting);
                // Endless starts on entry 0 and then lets the difficulty system choose the
                // following indexes.
                mEndlessDifficultyLogicSystem.InitGameSession(GenerativeSettingsList.GenerativeSettingsList.Count, GenerativeSettingsList.EndlessRestartIndex, CurrentGameMode_SO.EndlessChunkStep);

                break;
            case GameMode.Normal:
                mGenerativeModel.InitModel();
                CurrentGenerativeSetting = GenerativeSettingsList.GenerativeSettingsList[0];
                mGenerativeModel.SetGenerativeSettings(CurrentGenerativeSetting);
                break;
        }

        // The first settings apply speed at once instead of easing in.
        UpdateGameParams(true);

        EndlessSessionLoop = 0;

        MainCylinderController.current.EndlessLoopIncrementalSpeed = 0;

        // setup maincylinder controller rotation direction
        MainCylinderController.current.SetSnappedControls(CurrentGameMode_SO.SnappedControls);

        // setup touch screen rotation direction
        TouchPanelManager.current.SetControlsDirection(CurrentGameMode_SO.ControlsInverted);

        // set snapped controls
        TouchPanelManager.current.SetSnappedControls(CurrentGameMode_SO.SnappedControls);

        // init the first color quickly
        HelixColorManager.current.InitColors(CurrentGenerativeSetting.HelixColors);

        MaxEndlessSpeedBoost = CurrentGameMode_SO.EndlessMaxSpeedBoost;
        EndlessSpeedBoostIncrement = CurrentGameMode_SO.EndlessSpeedBoostIncrement;

        // Set Flag Speed Parameters
        MainCylinderController.current.FlagSpeedToAdd = CurrentGameMode_SO.FlagSpeedBoost;
        MainCylinderController.current.MaxFlagSpeedToAdd = CurrentGameMode_SO.MaxFlagSpeedBoost;

        // Set Section Curvature Animated Effect
        CurvedWorldAnimationGeneralManager.current.SetCurvedWorldParams(CurrentGenerativeSetting.bend_x, CurrentGenerativeSetting.bias_x,
            CurrentGenerativeSetting.bend_y, CurrentGenerativeSetting.bias_y,
            CurrentGenerativeSetting.bend_z, CurrentGenerativeSetting.bias_z);

        // sends the infos to the slider on Gamepage
        SendCompletitionParams();
    }

    // --- Common functions for Endless - Normal and Battle
    private void SetNextGenerativeSettings()
    {
        AbsoluteTotalGenerativeSettingsInThisSession++;

        switch (mCurrentGameMode)
        {
            case GameMode.Endless:

                // Generates the next RandomIndex
                GenerativeSettingsListCurrentIndex = mEndlessDifficultyLogicSystem.GetNextGenerativeSettingsIndex();
                break;

            case GameMode.Normal:
            default:

                GenerativeSettingsListCurrentIndex++;
                break;
        }

        // Check for some error - ??? We should not get here?? (list[] index)
        if (GenerativeSettingsListCurrentIndex > GenerativeSettingsList.GenerativeSettingsList.Count - 1)
        {
            GenerativeSettingsListCurrentIndex = GenerativeSettingsList.GenerativeSettingsList.Count - 1;
            Debug.LogError("SetNextGenerativeSettings: INDEX OUT OF RANGE...Check the settings?");
        }        

        // ottieni il prossimo Genarative Settings interno da mostrare in gioco
        CurrentGenerativeSetting = GenerativeSettingsList.GenerativeSettingsList[GenerativeSettingsListCurrentIndex];

        // Mostra i dati al Generative Model in modo che cominci a generare la prossima sezione in gioco
        mGenerativeModel.SetGenerativeSettings(CurrentGenerativeSetting);

        // raggiunto se nell'ultima sezione specifica hai raggiunto il numero di flag necessari...c'è un caso dove non importa..pensa al particolare caso
        SectionRequested = 0;
        FlagsShowed = 0;
        OtherItemsShowed = 0;
        FlagsTakenForCurentGenerativeSetting = 0;

        // SetUp dell'avatar speed
        UpdateGameParams();

        // Update the Color of the Helix
        HelixColorManager.current.GoToColor(CurrentGenerativeSetting.HelixColors, CurrentGenerativeSetting.ColorChangeDuration);

        // Ediit the Params of the Section Curvature Animated Effect
        CurvedWorldAnimationGeneralManager.current.UpdateCurvedWorldParams(CurrentGenerativeSetting.bend_x, CurrentGenerativeSetting.bias_x,
            CurrentGenerativeSetting.bend_y, CurrentGenerativeSetting.bias_y,
            CurrentGenerativeSetting.bend_z, CurrentGenerativeSetting.bias_z, CurrentGenerativeSetting.TimeToBend);

        // sends the infos to the slider on Gamepage
        if(mCurrentGameMode == GameMode.Endless)
        {
            SendCompletitionParams();
        }
    }

    // funzione che aggiorna alcuni parametri di gioco
    // The Update happens only on NEW SESSION
    // the Speed will be smoothly changed at the end of the current spin - parameters sent in CurrentGenerativeSetting
    private void UpdateGameParams(bool instantSpeedChange = false)
    {
        MainCylinderController.current.SetSessionSpeeds(CurrentGenerativeSetting.AvatarDefaultSpeed, CurrentGenerativeSetting.AvatarMaTurboSpeed, CurrentGenerativeSetting.NewSpeedReachTime, instantSpeedChange);

    }

    // Used by the generator to create new Section
    public HelixSectionData GetNextSectionData()
    {
        return mGenerativeModel.GetNextSectionData();
    }

    // chiama questa ogni volta in cui raccogli una flag
    public void NewFlagTakenInThisSession()
    {
        FlagsTakenInThisSession++;
        FlagsTakenForCurentGenerativeSetting++;

        switch (mCurrentGameMode)
        {
            case GameMode.Endless:
                // Flags taken move endless forward unless generation is based on flags drawn;
                // then only flags shown do.
                if (!GenerativeSettingsList.isLevelGenerationBasedOnFlagsDrawn && FlagsTakenForCurentGenerativeSetting >= CurrentGenerativeSetting.FlagsForNextSettings)
                {
                    ShouldGoToNextSession();
                }
                break;
            case GameMode.Normal:

                // Levels that count drawn flags never advance from here.
                if (!GenerativeSettingsList.isLevelGenerationBasedOnFlagsDrawn)
                {
                    Debug.Log("Come Endless!");

                    if (FlagsTakenForCurentGenerativeSetting >= CurrentGenerativeSetting.FlagsForNextSettings)
                    {
                        ShouldGoToNextSession();
                    }
                }
                break;
        }
    }

    // chiama questa ogni volta in cui mostra una bandiera
    public void GenModeFlagShowed()
    {
        FlagsShowed++;

        switch (mCurrentGameMode)
        {
            case GameMode.Endless:
            case GameMode.Normal:
                if(GenerativeSettingsList.isLevelGenerationBasedOnFlagsDrawn)
                {
                    if (FlagsShowed >= CurrentGenerativeSetting.FlagsForNextSettings)
                    {
                        ShouldGoToNextSession();
                    }
                }
            break;
        }
    }

    private void ShouldGoToNextSession()
    {
        switch (mCurrentGameMode)
        {
            case GameMode.Endless:

                // The boost grows linearly with settings played, e.g. 4 * 0.15 = 0.6, capped at
                // the mode maximum.
                MainCylinderController.current.EndlessLoopIncrementalSpeed = AbsoluteTotalGenerativeSettingsInThisSession * EndlessSpeedBoostIncrement; // incremento di speed bassa al progredire dell'endless

                if (MainCylinderController.current.EndlessLoopIncrementalSpeed > MaxEndlessSpeedBoost)
                {
                    MainCylinderController.current.EndlessLoopIncrementalSpeed = MaxEndlessSpeedBoost;
                }

                SetNextGenerativeSettings();
                break;
            case GameMode.Normal:

                // Block it to last Settings
                if (!CurrentGenerativeSetting.isLevelEndSetting)
                {
                    SetNextGenerativeSettings();
                }
                break;
        }
    }

    // switchato da GameMode

    public GameObject GetSectionPrefab(int index)
    {
        // Don't allow 
        if (index < CurrentGameMode_SO.StandardSectionsList.Count)
        {
            return CurrentGameMode_SO.StandardSectionsList[index];
        }
        else // Check your settings!!!
        {
            Debug.LogError("GAME MODE MANAGER - StandardSectionsList INDEX OUT OF RANGE: Check current Settings!!!");
            return CurrentGameMode_SO.StandardSectionsList[0];
        }
    }

    // switchato da GameMode
    public GameObject GetFlagPrefab(int index)
    {
        // Don't allow 
        if (index < CurrentGameMode_SO.FlagsSectionsList.Count)
        {
            return CurrentGameMode_SO.FlagsSectionsList[index];
        }
        else // Check your settings!!!
        {
            Debug.LogError("GAME MODE MANAGER - FlagsSectionsList INDEX OUT OF RANGE: Check current Settings!!!");
            return CurrentGameMode_SO.FlagsSectionsList[0];
        }
    }

    // switchato da GameMode
    public GameObject GetOtherItemPrefab(int index)
    {
        // Don't allow 
        if (index < CurrentGameMode_SO.OtherItemsSectionsList.Count)
        {
            return CurrentGameMode_SO.OtherItemsSectionsList[index];
        }
        else // Check your settings!!!
        {
            Debug.LogError("GAME MODE MANAGER - OtherItemsSectionsList INDEX OUT OF RANGE: Check current Settings!!!");
            return CurrentGameMode_SO.OtherItemsSectionsList[0];
        }
    }

    // switchato da Game Mode
    // Manda i parametri al Slider nella GamePage
    // informa sulla percentuale di livello completata
    private void SendCompletitionParams()
    {
        switch (mCurrentGameMode)
        {
            case GameMode.Endless:
                GameSceneController.current.SetLevelCompletitionSlider(mCurrentGameMode, AbsoluteTotalGenerativeSettingsInThisSession, CurrentGenerativeSetting.FlagsForNextSettings);
                break;
            case GameMode.Normal:
                GameSceneController.current.SetLevelCompletitionSlider(mCurrentGameMode, CurrentLevel, GetCurrentLevelTotalFlags());
                break;
        }
    }

    public int GetCurrentLevelTotalFlags()
    {
        int output = 0;

        // The last settings entry is left out of the level total.
        for (int i = 0; i < (GenerativeSettingsList.GenerativeSettingsList.Count - 1); i++)
        {
            output += GenerativeSettingsList.GenerativeSettingsList[i].FlagsForNextSettings;
        }

        return output;
    }

    // usato per calcoli su salvataggi nel FINISH BANNER
    public int GetFlagsTakenInThisSession()
    {
        return FlagsTakenInThisSession;
    }

    // restituisci il prossimo indice a seconda
    // della GameMode attuale
    private int ChooseEndlessGenSettingsToPlay()
    {
        int output = 0;

        switch (mCurrentGameMode)
        {
            case GameMode.Endless:
                // Prendi un settings a casaccio dalla metà alla fine
                output = Random.Range(GenerativeSettingsList.EndlessRestartIndex, GenerativeSettingsList.GenerativeSettingsList.Count);
                break;
            case GameMode.Normal:
            default:
                GenerativeSettingsListCurrentIndex++;
                output = GenerativeSettingsListCurrentIndex;
                break;
        }

        return output;
    }
}
