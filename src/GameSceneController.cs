/*
 * Runs one game session as a scene-wide singleton. InitGame resets flags, canvases and the
 * gameplay managers, then GameReady shows the ready screen until the player slides.
 * SlideToStartActions then starts or resumes play. Gameplay events such as flags taken or missed,
 * obstacle hits, near misses and reaching the end piece feed the score, the energy slider and the
 * camera shake. A fatal hit runs GameOver, whose coroutine either pauses and offers a revive or
 * finishes the session with analytics, ads and the results canvas. The isGameOver, isGamePaused
 * and isReviving flags link these steps and decide which inputs still act, and GamePausedEvent
 * broadcasts each pause change.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class GameSceneController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it holds the most recently awakened instance; the other handlers here
    /// reach sibling managers the same way through their own static current fields.
    /// </summary>
    public static GameSceneController current;
    private AppStatesManager mAppStatesManager;

    public delegate void OnGamePausedDelegate(bool pause);
    /// <summary>
    /// Raised through FireGamePausedEvent with true on pause, game over and level completion, and
    /// with false when RestoreGame resumes play.
    /// </summary>
    public static OnGamePausedDelegate GamePausedEvent;

    [SerializeField] ParticleSystem LevelCompletedFX;
    [SerializeField] AudioSource ConfettiSound;
    [SerializeField] AudioSource LevelCompletedSound;
    [SerializeField] AudioSource SlideToPlayLoop;

    [SerializeField] GameObject GameReadyCanvas;
    [SerializeField] GameObject InGameCanvas;
    [SerializeField] GameObject GamePausedCanvas;
    [SerializeField] EndlessGameOverCanvasManager mEndlessGameOverCanvasManager;
    [SerializeField] ReviveCanvasManager mReviveCanvasManager;
    [SerializeField] InGameCanvasManager mInGameCanvasManager;
    [SerializeField] GameObject TouchPanel;

    [SerializeField] Camera mMainCamera;

    private Tween CameraShakeTween;
    /// <summary>
    /// Captured when the player slides to start. Every shake kills the running tween and snaps the
    /// camera back here first, so repeated shakes never build up an offset.
    /// </summary>
    private Vector3 CameraDefaultLocalPosition;

    [SerializeField] AudioSource FlagTakenSound;
    [SerializeField] AudioSource FlagMissedSound;
    [SerializeField] AudioSource WallHitSound;
    [SerializeField] AudioSource AlmostHitSound;

    /// <summary>
    /// Cleared when a level is completed or a revive is refused, which forces GameOverActions into
    /// its final branch.
    /// </summary>
    private bool CanRevive = true;
    private bool isReviving = false;
    private int MaxReviveLives = 3;
    /// <summary>
    /// Refilled from MaxReviveLives (3) by InitGame and reduced by one per revive, so a session
    /// allows at most three revives.
    /// </summary>
    private int ReviveLives;

    /// <summary>
    /// Minimum run length in seconds before a revive is offered; Awake converts it to
    /// MinSecondsForRevive.
    /// </summary>
    [SerializeField] int SecondForRevive;
    private TimeSpan MinSecondsForRevive;
    private int FlagScored = 0;

    /// <summary>
    /// Starts true so PauseGame_BTN is ignored until GameReady clears it.
    /// </summary>
    public bool isGameOver = true;
    public bool isGamePaused = false;
    public bool NeedsSlideToStartGame = true;
    /// <summary>
    /// Checked by FlagMissed, HitObstacle and AlmostHitObject; this class never sets it.
    /// </summary>
    public bool isInvulnerableToCollision = false;

    public bool hasReachedTheEndPrefab = false;


    /// <summary>
    /// Both counters are reset by InitGame, raised through UpdateEnergyDischarges and
    /// UpdateMaxChargesReached, and reported as turbo params in UpdateTemporaryTrackedParams.
    /// </summary>
    private int EnergyDischargesInSession;
    private int MaxEnergyChargesInSession;
    [SerializeField] InGameTipsSystemManager mInGameTipsSystemManager;


    private void FireGamePausedEvent(bool paused)
    {
        // Invoking a delegate with no subscribers would throw, so the event fires only when
        // someone listens.
        if (GamePausedEvent != null)
        {
            GamePausedEvent(paused);
        }
    }


    private void OnDisable()
    {
        // FORCE TIME TO DEFAULT
        Time.timeScale = 1f;
    }

    // STARTUP SYSTEM
    private void Awake()
    {
        // Set in Awake so it is in place before any Start runs.
        current = this;
        mAppStatesManager = m_AppController.current.GetComponent<AppStatesManager>();
        // Builds a span of whole seconds; for example, SecondForRevive = 10 means the timer must
        // pass 10 s before a revive is offered.
        MinSecondsForRevive = new TimeSpan(0, 0, SecondForRevive);
    }

    void Start()
    {
        // Fix for Frame Rate
        Application.targetFrameRate = 60;
        InitGame();
    }

    void InitGame()
    {
        Debug.Log("InitGame()");

        // Restores normal speed in case a restart follows a slowed game-over or near-miss
        // sequence.
        Time.timeScale = 1f;
        isGameOver = true;
        isGamePaused = false;
        CanRevive = true;
        ReviveLives = MaxReviveLives;


        GamePausedCanvas.SetActive(false);
        TouchPanel.SetActive(false);
        GameReadyCanvas.SetActive(false);
        mEndlessGameOverCanvasManager.HideCanvas();
        InGameCanvas.SetActive(false);
        mReviveCanvasManager.CloseCanvas();
        InGameMusicManager.current.StopMusic();

        FlagScored = 0;
        hasReachedTheEndPrefab = false;
        mInGameCanvasManager.ResetScore();

        // CYLINDER CONTROLLERS
        MainAvatarController.current.InitAvatar();
        MainCylinderController.current.InitMainCylinder();
        BackGroundWorldManager.current.ResetAnimations();

        HelixColorManager.current.InitHelixColor();
        InGameCommentaryActionSystem.current.InitNewSession();
        GameTimerManager.current.ResetTimer();


        mInGameTipsSystemManager.InitTipsSystem();
        EnergyDischargesInSession = 0;
        MaxEnergyChargesInSession = 0;
        // Opens the challenge session with the mode id, mode and level;
        // UpdateTemporaryTrackedParams later closes it.
        HyperChallengeSystemGeneralManager.current.GameSessionStart(GameModeManager.current.CurrentGameMode_SO.GameModeFIXEDStringID, mAppStatesManager.gamePageState.CurrentGameMode, mAppStatesManager.gamePageState.ActualLevelNumber);


        // Sends the level-start progression event (last argument true); GameOverActions sends the
        // matching end event with false.
        InternalAnalyticsManager.current.LevelProgressionInScoreGroupEvent(GameModeManager.current.CurrentGameMode_SO.GameModeFIXEDStringID, mAppStatesManager.gamePageState.CurrentGameMode, mAppStatesManager.gamePageState.ActualLevelNumber, true);

        // STOP THE START SONG
        SlideToPlayLoop.Stop();

        // SET GAME READY TO START
        GameReady();
    }


    void GameReady(bool isReviving = false)
    {
        Debug.Log("GameReady()");

        // Snapshots and closes the challenge tracking each time the ready screen appears,
        // including after a revive.
        UpdateTemporaryTrackedParams();



        // VISUALS
        GameReadyCanvas.SetActive(true);
        InGameCanvas.SetActive(false);


        // PLAYER DATA
        isGameOver = false;
        NeedsSlideToStartGame = true;


        // INITIAL STATE
        TouchPanel.SetActive(true);
        MainAvatarController.current.AvatarBlinking();
        DynamicQualitySystemManager.current.ResetAverageAndRestart();

        // Show ADmob Game START BANNER
        AdvertisingManager.current.requestBanner();

        // START AMBIENT MUSIC
        SlideToPlayLoop.ignoreListenerPause = true;
        // ignoreListenerPause keeps the loop audible even while the AudioListener is paused.
        SlideToPlayLoop.Play();

    }

    /// <summary>
    /// Called when the player slides. The isReviving field picks a fresh start or a RestoreGame
    /// that undoes the pause applied by the revive branch of GameOverActions.
    /// </summary>
    public void SlideToStartActions()
    {
        // START MUSIC LOOP
        SlideToPlayLoop.ignoreListenerPause = true;
        SlideToPlayLoop.Play();

        // VISUALS
        GameReadyCanvas.SetActive(false);
        InGameCanvas.SetActive(true);

        // GAME ACTIONS
        if (!isReviving)
        {
            // FIRST START
            StartGame();
        }
        else
        {
            // RESTART AFTER REVIVE
            RestoreGame();
        }

        // Cleared after the branch so the next slide counts as a first start unless another revive
        // sets it again.
        isReviving = false;
        NeedsSlideToStartGame = false;

        // SET DEFAULT CAM POSITION
        CameraDefaultLocalPosition = mMainCamera.transform.localPosition;

        MainCylinderController.current.StartGame();
        MainAvatarController.current.StartInvulnerableCycle();

        mInGameCanvasManager.EnablePauseButton();
    }


    void StartGame()
    {
        Debug.Log("StartGame()");

        SlideToPlayLoop.Stop();
        InGameMusicManager.current.StartMusic();
        HelixColorManager.current.StartHelixColors();
        BackGroundWorldManager.current.StartAnimations();
        InGameCommentaryActionSystem.current.InitNewSession();


        mInGameCanvasManager.ShowCanvas();
        
    }

    /// <summary>
    /// Shared by the pause button, the tips system and the revive path. It sets the flag, notifies
    /// listeners, freezes the cylinder, music, colours, background and timer, and disables touch
    /// input.
    /// </summary>
    void PauseGame()
    {
        Debug.Log("PauseGame()");

        isGamePaused = true;
        FireGamePausedEvent(isGamePaused);
        MainCylinderController.current.PauseGame();
        InGameMusicManager.current.PauseMusic();
        HelixColorManager.current.PauseCycle();
        BackGroundWorldManager.current.PauseAnimations();

        TouchPanel.SetActive(false);

        GameTimerManager.current.PauseTimer();
    }

    /// <summary>
    /// Exact inverse of PauseGame; it also stops the slide loop that a tip pause or revive may have
    /// started.
    /// </summary>
    void RestoreGame()
    {
        Debug.Log("RestoreGame()");

        isGamePaused = false;
        FireGamePausedEvent(isGamePaused);

        SlideToPlayLoop.Stop();
        MainCylinderController.current.UnPauseGame();
        InGameMusicManager.current.UnPauseMusic();
        HelixColorManager.current.UnPauseCycle();
        BackGroundWorldManager.current.UnPauseAnimations();

        TouchPanel.SetActive(true);

        GameTimerManager.current.ResumeTimer();

        mInGameCanvasManager.ShowCanvas();
    }

    public void GameOver()
    {
        Debug.Log("GameOver()");

        mInGameCanvasManager.DisablePauseButton();

        // BLOCK INPUT
        isGamePaused = true;
        FireGamePausedEvent(isGamePaused);
        TouchPanel.SetActive(false);

        // CAM SHAKE
        CameraShakeTween.Kill();
        mMainCamera.transform.localPosition = CameraDefaultLocalPosition;
        // Shakes only along local z by 0.5 for 0.55 s, then adds the camera manager's own
        // discharge shake.
        CameraShakeTween = mMainCamera.DOShakePosition(0.55f, new Vector3(0, 0, -0.5f), 10, 90, true);
        GameCameraManager.current.EnergyDischargeShake(1.0f);


        // AVATAR
        MainAvatarController.current.ExplodeAvatar();

        StartCoroutine(GameOverActions());
    }
    IEnumerator GameOverActions()
    {
        // Revive is offered only while allowed, with lives left and the run longer than the
        // minimum; for example, CanRevive true, 2 lives, 15 s played and a 10 s minimum give the
        // revive canvas.
        if (CanRevive && ReviveLives > 0 && GameTimerManager.current.GetTime() > MinSecondsForRevive)
        {
            PauseGame();

            // WaitForSeconds uses scaled time, so at 0.7 speed the 1 s wait lasts about 1.43 real
            // seconds.
            Time.timeScale = 0.7f;

            yield return new WaitForSeconds(1f);

            Time.timeScale = 1f;
            mReviveCanvasManager.OpenCanvas(ReviveLives);
        }
        else
        {
            isGameOver = true;

            mReviveCanvasManager.CloseCanvas();
            GameTimerManager.current.StopTimer();

            if  (mAppStatesManager.gamePageState.CurrentGameMode == GameMode.Endless)
            {
                // Endless runs longer than 20 s get the confetti celebration even though the run
                // ended in death.
                if (GameTimerManager.current.GetTime().TotalSeconds > 20)
                {
                    LevelCompletedFX.Play();
                    ConfettiSound.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
                    ConfettiSound.Play();
                }
            }

            // At 0.7 speed the following 0.2 s wait lasts about 0.29 real seconds.
            Time.timeScale = 0.7f;
            MainCylinderController.current.GameOver();
            InGameMusicManager.current.StopMusic();
            HelixColorManager.current.PauseCycle();
            BackGroundWorldManager.current.PauseAnimations();

            yield return new WaitForSeconds(0.2f);

            AvatarEnergyChargeController.current.TurnOFF();

            // Analytics
            InternalAnalyticsManager.current.LevelProgressionInScoreGroupEvent(GameModeManager.current.CurrentGameMode_SO.GameModeFIXEDStringID, mAppStatesManager.gamePageState.CurrentGameMode, mInGameCanvasManager.GetCurrentLevel(), false);

            // CHECK ADS!
            if (AdvertisingManager.current.requestInGameVideoADS())
            {
                // VIDEO ADS READY!
                yield return new WaitForSeconds(0.3f);
            }
            else if (AdvertisingManager.current.ShowInterstitialADS())
            {
                // INTERSTITIAL ADS READY
                yield return new WaitForSeconds(1f);
            }

            // Hide All ADmob Banner
            AdvertisingManager.current.HideADmobBanner();

            yield return new WaitForSeconds(0.45f);

            // Normal speed must be restored before the results canvas appears.
            Time.timeScale = 1f;

            mInGameCanvasManager.HideCanvas();

            mEndlessGameOverCanvasManager.ShowCanvas(  GameModeManager.current.CurrentGameMode_SO.GameModeName,
                                                     GameModeManager.current.CurrentGameMode_SO.GameModeFIXEDStringID,
                                                     mInGameCanvasManager.GetTotalBolts(),
                                                     mInGameCanvasManager.GetCurrentLevel(),
                                                     InGameCommentaryActionSystem.current.MaxComboInThisSession);
        }

        // Set on both branches so the next ready screen waits for a slide again.
        NeedsSlideToStartGame = true;

        yield return null;
    }

    /// <summary>
    /// Started by Revive_BTN_YES after isReviving is set, so the slide that follows GameReady calls
    /// RestoreGame instead of StartGame; for example, 3 lives become 2.
    /// </summary>
    IEnumerator ReviveActions()
    {
        mReviveCanvasManager.CloseCanvas();

        ReviveLives -= 1;
        
        MainCylinderController.current.ReviveActions(1f);
        MainAvatarController.current.ReviveAvatar();


        yield return new WaitForSeconds(1f);
        GameReady(true);

        yield return null;
    }


    void RestartGame()
    {
        Debug.Log("RestartGame()");

        InitGame();
    }


    /// <summary>
    /// Triggered from EnteredEndPrefab; it mirrors GameOver's input block and shake but disables
    /// revive, since the run ended successfully.
    /// </summary>
    void LevelCompleted()
    {
        // SPECIAL VISUALS
        LevelCompletedFX.Play();
        ConfettiSound.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        ConfettiSound.Play();
        LevelCompletedSound.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        LevelCompletedSound.Play();

        Debug.Log("LevelCompleted!!!");

        // RESET REVIVE
        CanRevive = false;
        hasReachedTheEndPrefab = true;


        mInGameCanvasManager.DisablePauseButton();
        // BLOCK INPUT
        isGamePaused = true;
        FireGamePausedEvent(isGamePaused);
        TouchPanel.SetActive(false);


        // CAM SHAKE
        CameraShakeTween.Kill();
        mMainCamera.transform.localPosition = CameraDefaultLocalPosition;
        CameraShakeTween = mMainCamera.DOShakePosition(0.55f, new Vector3(0, 0, -0.5f), 10, 90, true);

        StartCoroutine(LevelCompletedActions());
    }

    /// <summary>
    /// Ends the session the same way as a final game over, but without ads or slowdown, after a
    /// fixed 1 s wait.
    /// </summary>
    IEnumerator LevelCompletedActions()
    {
        // GAME IS OVER!
        isGameOver = true;
        GameTimerManager.current.StopTimer();

        MainCylinderController.current.GameOver();
        InGameMusicManager.current.StopMusic();
        HelixColorManager.current.PauseCycle();
        BackGroundWorldManager.current.PauseAnimations();


        // AVATAR
        AvatarEnergyChargeController.current.TurnOFF();


        yield return new WaitForSeconds(1f);

        // Resets speed in case a near-miss slowdown was still active.
        Time.timeScale = 1f;
        mInGameCanvasManager.HideCanvas();

        mEndlessGameOverCanvasManager.ShowCanvas(   GameModeManager.current.CurrentGameMode_SO.GameModeName,
                                                     GameModeManager.current.CurrentGameMode_SO.GameModeFIXEDStringID,
                                                     mInGameCanvasManager.GetTotalBolts(),
                                                     mInGameCanvasManager.GetCurrentLevel(),
                                                     InGameCommentaryActionSystem.current.MaxComboInThisSession);

        NeedsSlideToStartGame = true;
    }

    void GoToNextLevel()
    {

        Debug.Log("GoToNextLevel!!! Going!!");

        // Indexes are zero-based; with 10 EASY levels the index stops at 9, and from 9 the same
        // last level is replayed.
        if (mAppStatesManager.gamePageState.ActualLevelNumber < GameModeManager.current.CurrentGameMode_SO.Levels_EASY_LevelsList.Count - 1)
        {
            mAppStatesManager.gamePageState.ActualLevelNumber++;
            Debug.Log("PlayNextLevel_BTN ActualLevelNumber increased to:" + mAppStatesManager.gamePageState.ActualLevelNumber.ToString());
        }
        else
        {
            // IS THE MAX LEVEL!
            Debug.Log("PlayNextLevel_BTN ActualLevelNumber is The MAX LEVEL ActualLevelNumber:"
                        + mAppStatesManager.gamePageState.ActualLevelNumber.ToString()
                        + " CurrentGameMode_SO.Levels_EASY_LevelsList.Count - 1:"
                        + (GameModeManager.current.CurrentGameMode_SO.Levels_EASY_LevelsList.Count - 1).ToString());
        }


        // CHECK ADS!
        if (AdvertisingManager.current.requestInGameVideoADS())
        {
            // VIDEO ADS READY!
        }
        else if (AdvertisingManager.current.ShowInterstitialADS())
        {
            // INTERSTITIAL ADS READY
        }

        // CHECK CONTENTS UPDATES HERE!!
        if (NewContentsAvailableGeneralManager.current.AreContentsAvailable())
        {
            NewContentsAvailableGeneralManager.current.StateToGo = mAppStatesManager.gamePageState;
            mAppStatesManager.currentState.ToNewContentAvailableState();
        }
        else
        {
            RestartGame();
        }
        
    }

    void Revive()
    {
        Debug.LogError("GESTIRE Revive!!! QUI!!");
    }

    public void GetComboScore(int score)
    {
        // Combo bolts pass false for the second AddBolt argument, while flag pickups pass true.
        mInGameCanvasManager.AddBolt(score, false);
    }


    /// <summary>
    /// A normal flag pickup adds bolts, plays a pitched sound and haptic feedback, shakes the
    /// camera, advances the level slider one step and adds one energy step.
    /// </summary>
    public void FlagTaken(int boltsToGive = 1)
    {
        FlagScored += 1;

        FlagTakenSound.pitch = UnityEngine.Random.Range(0.7f, 1.1f);
        FlagTakenSound.Play();
        mInGameCanvasManager.AddBolt(boltsToGive, true);

        HapticSystemInternalManager.current.DoFeedback(HapticFeedbacksInGameType.ImpactMedium);

        // CAM SHAKE
        CameraShakeTween.Kill();
        mMainCamera.transform.localPosition = CameraDefaultLocalPosition;
        CameraShakeTween = mMainCamera.DOShakePosition(0.65f, new Vector3(0.027f, 0.015f, -0.13f), 15, 90, true);
        UpdateLevelCompletitionSlider();
        GameModeManager.current.NewFlagTakenInThisSession();

        InGameCommentaryActionSystem.current.NotifyFlagTaken();
        UpdateEnergyCharge(1);
    }


    public void FlagMissed()
    {
        // IS THE END!
        if (isGamePaused == true)
        {
            return;
        }

        FlagMissedSound.pitch = UnityEngine.Random.Range(0.8f, 1.0f);
        FlagMissedSound.Play();
        PostProcessingManager.current.VignetteFlash();
        HapticSystemInternalManager.current.DoFeedback(HapticFeedbacksInGameType.Warning);



        // The speed penalty and feedback are applied before the mode and invulnerability checks,
        // so a missed flag always costs speed.
        MainCylinderController.current.GivePenaltySpeed(0.7f);

        // CAM SHAKE
        CameraShakeTween.Kill();
        mMainCamera.transform.localPosition = CameraDefaultLocalPosition;
        CameraShakeTween = mMainCamera.DOShakePosition(0.35f, new Vector3(0.075f, 0.015f, -0.13f), 13, 90, true);

        InGameCommentaryActionSystem.current.NotifyFlagMissed();
        UpdateEnergyCharge(-1);

        mInGameCanvasManager.NotifyFlagMissed();

        // GAME ACTION COLLAPSE!
        if (GameModeManager.current.CurrentGameMode_SO.CanMissFlags)
        {
            // IS ALLOWED TO MISS FLAGS
        }
        else
        {
            if (isInvulnerableToCollision == true)
            {
                return;
            }

            GameOver();
        }
    }


    /// <summary>
    /// Discharge pickups count the flag and award one bolt but skip sound, shake, level slider and
    /// energy gain.
    /// </summary>
    public void FlagTakenByEnergyDischarge()
    {
        // NO SFV OR CAMERA SHAKE AS WELL AS LEVEL BAR
        mInGameCanvasManager.AddBolt(1, true);
        GameModeManager.current.NewFlagTakenInThisSession();
        mInGameCanvasManager.NotifyFlagTakenByEnergyDischarge();
    }


    public void HitObstacle()
    {
        if (isGamePaused == true)
        {
            return;
        }

        if (isInvulnerableToCollision == true)
        {
            return;
        }

        PostProcessingManager.current.VignetteFlash();
        HapticSystemInternalManager.current.DoFeedback(HapticFeedbacksInGameType.DefaultVibration);

        // GameOver runs before the commentary notice and the halving of the energy slider.
        GameOver();
        InGameCommentaryActionSystem.current.NotifyHitObject();
        mInGameCanvasManager.ReduceEnergySliderByFactor(2);

    }


    public void AlmostHitObject()
    {
        if (isGamePaused == true || isGameOver == true)
        {
            return;
        }

        if (isInvulnerableToCollision == true)
        {
            return;
        }

        // Brief slow motion: Invoke also runs on scaled time, so the 0.15 s delay at 0.35 speed
        // lasts about 0.43 real seconds.
        Time.timeScale = 0.35f;
        Invoke("SetTimeToDefault", 0.15f);

        HapticSystemInternalManager.current.DoFeedback(HapticFeedbacksInGameType.ImpactLight);

        InGameCommentaryActionSystem.current.NotifyAlmostHit();
        // A near miss gives two energy steps, against one for a flag and minus one for a miss.
        UpdateEnergyCharge(2);

        // CAM SHAKE
        CameraShakeTween.Kill();
        mMainCamera.transform.localPosition = CameraDefaultLocalPosition;
        CameraShakeTween = mMainCamera.DOShakePosition(0.3f, 0.033f, 3, 90, true);

        // Plays even while the listener is paused.
        AlmostHitSound.ignoreListenerPause = true;
        AlmostHitSound.pitch = UnityEngine.Random.Range(0.7f, 1.1f);
        AlmostHitSound.Play();

    }
    void SetTimeToDefault()
    {
        Time.timeScale = 1f;
    }





    // TIMER FOR STATISTIC, OR FOR SPEEDRUN
    public void EnteredStartPrefab()
    {
        // The timer measures time from the start piece; GameOverActions compares it against
        // MinSecondsForRevive.
        GameTimerManager.current.StartTimer();
        Debug.Log("Player ENTERED START PREFAB");
    }
    public void EnteredEndPrefab()
    {
        // STOP TIMER
        GameTimerManager.current.StopTimer();
        Debug.Log("Player ENTERED END PREFAB");

        UpdateLevelCompletitionSlider();

        HapticSystemInternalManager.current.DoFeedback(HapticFeedbacksInGameType.Success);

        // Level completion runs after the final slider step and success haptic.
        LevelCompleted();
    }


    // BUTTONS EVEMTS

    public void StartGame_BTN()
    {
        StartGame();
    }

    /// <summary>
    /// Uses the same new-content check as GoToNextLevel before restarting the current level.
    /// </summary>
    public void RE_StartGame_BTN()
    {
        // CHECK CONTENTS UPDATES HERE!!
        if (NewContentsAvailableGeneralManager.current.AreContentsAvailable())
        {
            NewContentsAvailableGeneralManager.current.StateToGo = mAppStatesManager.gamePageState;
            mAppStatesManager.currentState.ToNewContentAvailableState();
        }
        else
        {
            RestartGame();
        }
    }


    public void PlayNextLevel_BTN()
    {
        GoToNextLevel();
    }


    /// <summary>
    /// Toggles on isGamePaused: a paused game resumes with a fresh invulnerable cycle and silences
    /// the slide loop, and a running game pauses and plays it.
    /// </summary>
    public void PauseGameForTip()
    {
        // FORCE PAUSE GAME ACTION FROM TIPS SYSTEM

        if (isGamePaused == true)
        {
            // RESUME FROM TIPS SYSTEM
            MainAvatarController.current.StartInvulnerableCycle();
            RestoreGame();
            SlideToPlayLoop.Stop();
        }
        else
        {
            // PAUSE IS NOT ACTIVE, SO IS THE TIPS SYSTEM!
            PauseGame();

            // START MUSIC LOOP
            SlideToPlayLoop.ignoreListenerPause = true;
            SlideToPlayLoop.Play();
        }
    }
    public void PauseGame_BTN()
    {
        // CHECK GAMEOVER!
        if (isGameOver == true)
        {
            return;
        }

        // SERVE PER RIPRISTINARE IL GIOCO
        if (isGamePaused == true)
        {
            GamePausedCanvas.SetActive(false);
            RestoreGame();
        }
        else
        {
            // The challenge snapshot is taken only when pausing, not when resuming.
            UpdateTemporaryTrackedParams();

            GamePausedCanvas.SetActive(true);
            PauseGame();
        }
    }

    public void GoHome_BTN()
    {
        m_AppController.current.isGameModeSelectWindowOpen = false;
        m_AppController.current.isAvatarWindowOpen = false;
        m_AppController.current.BTN_MainMenu("MainPageState");
    }


    public void Revive_BTN_YES()
    {
        // The flag must be set before the coroutine so the slide after GameReady restores play.
        isReviving = true;

        StartCoroutine(ReviveActions());
    }

    public void Revive_BTN_NO()
    {
        // Refusing disables revive, so the re-run of GameOverActions takes the final branch.
        CanRevive = false;
        isReviving = false;

        StartCoroutine(GameOverActions());
    }


    // METER SLIDER
    public void SetLevelCompletitionSlider(GameMode gameMode, int currentLevel, int StepToComplete)
    {
        // The slider spans from the current level to the next one and starts at 0 of
        // StepToComplete steps.
        mInGameCanvasManager.InitLevelCompletitionSlider(gameMode, currentLevel, currentLevel + 1, StepToComplete, 0);
    }
    void UpdateLevelCompletitionSlider()
    {
        mInGameCanvasManager.UpdateLevelCompletitionSlider(1);
    }

    public void ShakeCamera()
    {
        CameraShakeTween.Kill();
        mMainCamera.transform.localPosition = CameraDefaultLocalPosition;
        CameraShakeTween = mMainCamera.DOShakePosition(0.3f, 0.021f, 5, 90, true);
    }


    public void UpdateEnergyCharge(int Step)
    {
        // Step is +1 for a flag taken, -1 for a miss and +2 for a near miss.
        mInGameCanvasManager.UpdateEnergySlider(Step);

    }


    public void ReleaseEnergy()
    {

        mInGameCanvasManager.ReleaseEnergy();
    }

    public void UpdateEnergyDischarges()
    {
        EnergyDischargesInSession++;
    }
    public int GetEnergyDischargeInSession()
    {
        return EnergyDischargesInSession;
    }

    public void UpdateMaxChargesReached()
    {
        MaxEnergyChargesInSession++;
    }
    public int GetMaxChargesInSession()
    {
        return MaxEnergyChargesInSession;
    }


    void UpdateTemporaryTrackedParams()
    {
        if (m_AppController.current.isReleaseVersion == false)
        {
            Debug.LogWarning("UpdateTemporaryTrackedParams");
        }


        // Replaces the session's tracked values with current totals, then closes the challenge
        // session with true.
        HyperChallengeSystemGeneralManager.current.ClearTemporaryParamsFromCurrentSession();
        HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.Score, mInGameCanvasManager.GetTotalBolts());
        HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.Gates, GameModeManager.current.GetFlagsTakenInThisSession());
        HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.Combo, InGameCommentaryActionSystem.current.MaxComboInThisSession);


        if (mAppStatesManager.gamePageState.CurrentGameMode == GameMode.Endless)
        {
            // EndlessSector carries the current level only in Endless mode and is 0 otherwise;
            // Stars and LevelsCompleted are always sent as 0 here.
            HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.EndlessSector, mInGameCanvasManager.GetCurrentLevel());
        }
        else
        {
            HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.EndlessSector, 0);
        }

        HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.Stars, 0);
        HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.LevelsCompleted, 0);
        HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.TurboMaxCharge, GameSceneController.current.GetMaxChargesInSession());
        HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.TurboRelease, GameSceneController.current.GetEnergyDischargeInSession());

        HyperChallengeSystemGeneralManager.current.GameSessionEnd(true);
    }
}
