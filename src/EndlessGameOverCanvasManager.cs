/*
 * Shows the end-of-run screen for the Endless and Normal game modes and records the run's results.
 * ShowCanvas is the entry point. It credits the scored bolts and merges or compares the run with
 * the stored high score. It fills the shared result fields and best flags, reports the session's
 * figures to the HyperChallenge system, and then opens either the challenge-completed canvas or
 * the game-over window. ShowGameOverWindow reads those fields to build the stat rows and start the
 * animations: a bolt counter and a looping play-button punch in Endless, and a timed star reveal
 * in Normal. HideCanvas and OnDisable stop what is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class EndlessGameOverCanvasManager : MonoBehaviour
{
    AppStatesManager mAppStatesManager;
    [SerializeField] TextMeshProUGUI GameModeTitle_TMP;
    [SerializeField] TextMeshProUGUI GameModeName_TMP;
    [SerializeField] UnityEngine.UI.Image HeaderBgPanel;

    [SerializeField] TextMeshProUGUI BoltsScore_TMP;
    [SerializeField] TextMeshProUGUI BestScore_TMP;
    [SerializeField] GameObject CanvasContainerGameOver;
    [SerializeField] HyperChallengeCompletedCanvasManager mHyperChallengeCompletedCanvasManager;

    [SerializeField] GameObject ScoreRowContainer;
    [SerializeField] GameObject ScoreRow_GO;
    [SerializeField] GameObject PlayBtn_GO;

    [SerializeField] AudioSource BoltSound;
    /// <summary>
    /// Kept so each new counter tick can kill the previous punch before starting another;
    /// PlayBtn_Tween likewise lets AnimatePlayBtn and OnDisable stop the endless loop.
    /// </summary>
    Tween ScoreBoltTween;
    Tween PlayBtn_Tween;
    /// <summary>
    /// Handle of the Endless bolt-counting coroutine; HideCanvas stops it only when it has been
    /// started.
    /// </summary>
    Coroutine AddingBoltsCoroutine;
    //**//SCORE
    GameMode CurrentGameMode;
    /// <summary>
    /// Copies of the run's figures, kept in fields because the rows and animations are built later,
    /// in ShowGameOverWindow, from these values.
    /// </summary>
    int LevelReached;
    int SectorReached;
    int TotalBolts;
    TimeSpan GameTime;
    int MaxCombo;
    float LevelCompletitionPercentage;
    /// <summary>
    /// Both gate counts start at -1 until ShowCanvas fills them; TotalLevelGates is only read from
    /// GameModeManager in Normal mode, where the Gates row shows it as the total.
    /// </summary>
    int TotalLevelGates = -1;
    int TakenGatesInLevel = -1;
    /// <summary>
    /// The isBest flags are reset to false on every ShowCanvas and set there by comparison with the
    /// stored record; DrawScoreRow and AddingBolts read them to mark rows and announce a new
    /// highscore.
    /// </summary>
    bool isBestScore;
    bool isBestSectors;
    bool isBestCombo;
    bool isBestTime;
    bool isBestGatesTaken;
    bool isLevelCompleted;
    /// <summary>
    /// Ranges from 0 to 3; ShowCanvas chooses it in Normal mode and leaves it at 0 in Endless.
    /// AnimateStars lights that many stars, and the value is also sent as the Stars challenge
    /// parameter.
    /// </summary>
    int StarsToGive;
    /// <summary>
    /// Lit and unlit star colors; AnimateStars switches to the ON color only for earned stars.
    /// </summary>
    [SerializeField] Color Star_ON_Color;
    [SerializeField] Color Star_OFF_Color;
    [SerializeField] AudioSource StarSound;
    [SerializeField] GameObject LevelStarsContainer;
    [SerializeField] TextMeshProUGUI LevelCompletitionPercentageLabel_TMP;
    [SerializeField] TextMeshProUGUI LevelCompletitionLabel_TMP;
    [SerializeField] Color LevelCompleted_Color;
    [SerializeField] Color LevelNOTCompleted_Color;
    [SerializeField] UnityEngine.UI.Image Star_1;
    [SerializeField] UnityEngine.UI.Image Star_2;
    [SerializeField] UnityEngine.UI.Image Star_3;

    [SerializeField] GameObject ScoreSummaryContainer;
    /// <summary>
    /// Visibility of these buttons is set per mode and outcome in ShowCanvas.
    /// </summary>
    [SerializeField] Button Retry_Button;
    [SerializeField] Button PlayNextLevel_Button;
    [SerializeField] Button MiniRetry_Button;
    [SerializeField] Button RewardedResources_Button;




    void Awake()
    {
        // Cached once because ShowCanvas and GoBack_BTN both need the app state; hiding right
        // after keeps the canvas closed until ShowCanvas opens it.
        mAppStatesManager = m_AppController.current.GetComponent<AppStatesManager>();
        HideCanvas();
    }
    void SetCanvasValues()
    {
        // Resets the visible counter so the Endless count-up starts from zero; GameTime is read
        // again here so the Time row shows the timer at the moment the window opens.
        BoltsScore_TMP.text = "0";
        GameTime = GameTimerManager.current.GetTime();
        DrawScoreRow();
    }
    public void ShowCanvas(string GameModeTitle, string GameModeStringID, int ScoredBolts, int currentLevel, int MaxComboInSession)
    {

        // Default button layout; the Normal branch overrides it when a further level is available.
        MiniRetry_Button.gameObject.SetActive(false);
        RewardedResources_Button.gameObject.SetActive(true);
        AdvertisingManager.current.HideADmobBanner();

        Debug.Log("EndlessGameOverCanvasManager ShowCanvas_ :" + ScoredBolts + " currentLevel:" + currentLevel + " MaxCombo:" + MaxComboInSession);
        HeaderBgPanel.color = GameModesDataListManager.current.GetGameModeSO(mAppStatesManager.gamePageState.GameModeIndex).GameModeListingColor;
        CurrentGameMode = mAppStatesManager.gamePageState.CurrentGameMode;
        // A run counts as completed only when the game scene reports it reached the end; this
        // drives the percentage, stars, buttons and the LevelsCompleted parameter.
        isLevelCompleted = GameSceneController.current.hasReachedTheEndPrefab;
        TotalBolts = ScoredBolts;
        // The bolts are credited and saved before any mode check, so both modes keep them whether
        // or not a record is beaten.
        MyDataManager.playerResources.UpdateResource_0(ScoredBolts);
        MyDataManager.current.SavePlayerResources();
        LevelReached = currentLevel;
        // In Endless the level index doubles as the number of sectors reached.
        SectorReached = currentLevel;
        StarsToGive = 0;
        MaxCombo = MaxComboInSession;
        GameModeTitle_TMP.text = GameModeTitle;
        // The stored record for this mode ID and level may be null on a first play; both mode
        // branches handle that case.
        ActualScore previousHighScore = ArcadeScoreManager.current.GetHighScore(GameModeStringID, CurrentGameMode, currentLevel);
        BestScore_TMP.gameObject.SetActive(false);

        ActualScore currentScore = new ActualScore();
        currentScore.ScoreGroupStringID = GameModeStringID;
        currentScore.gameMode = CurrentGameMode;

        isBestScore = false;
        isBestSectors = false;
        isBestCombo = false;
        isBestTime = false;
        isBestGatesTaken = false;

        LevelStarsContainer.SetActive(false);
        ScoreSummaryContainer.SetActive(false);

        Retry_Button.gameObject.SetActive(false);
        PlayNextLevel_Button.gameObject.SetActive(false);
        // Gates taken in this session feed the percentage, the Gates rows and the Gates challenge
        // parameter in both modes.
        TakenGatesInLevel = GameModeManager.current.GetFlagsTakenInThisSession();

        if (CurrentGameMode == GameMode.Endless)
        {
            ScoreSummaryContainer.SetActive(true);
            Retry_Button.gameObject.SetActive(true);
            GameModeName_TMP.text = "ENDLESS";
            currentScore.percentComplete = 100;

            // Each field of the saved Endless record becomes the larger of the stored and current
            // value, so the record can improve in one stat without the others. For example, with a
            // stored 50 bolts and 8 sectors and a run of 40 bolts and 10 sectors, the score stays
            // 50, sectors becomes 10, and only isBestSectors is set.
            if (previousHighScore != null)
            {
                if (previousHighScore.score < ScoredBolts)
                {
                    currentScore.score = ScoredBolts;
                    isBestScore = true;
                }
                else
                {
                    currentScore.score = previousHighScore.score;
                }

                if (previousHighScore.EndlessSectors < currentLevel)
                {
                    currentScore.EndlessSectors = currentLevel;
                    isBestSectors = true;
                }
                else
                {
                    currentScore.EndlessSectors = previousHighScore.EndlessSectors;
                }

                if (previousHighScore.MaxCombo < MaxComboInSession)
                {
                    currentScore.MaxCombo = MaxComboInSession;
                    isBestCombo = true;
                }
                else
                {
                    currentScore.MaxCombo = previousHighScore.MaxCombo;
                }

                // In Endless a longer survival time counts as the better time.
                if (previousHighScore.levelTime < GameTimerManager.current.GetTime())
                {
                    currentScore.levelTime = GameTimerManager.current.GetTime();
                    isBestTime = true;
                }
                else
                {
                    currentScore.levelTime = previousHighScore.levelTime;
                }

                // The merged record goes to IsHighScore when the bolt score was beaten and to
                // ForceUpdateHighScore otherwise.
                if (isBestScore == true)
                {
                    ArcadeScoreManager.current.IsHighScore(currentScore);
                }
                else
                {
                    ArcadeScoreManager.current.ForceUpdateHighScore(currentScore);
                }
            }
            else
            {
                // With no stored record, this run's values become the record as they are, without
                // setting any best flag.
                currentScore.score = ScoredBolts;
                currentScore.EndlessSectors = currentLevel;
                currentScore.MaxCombo = MaxComboInSession;
                currentScore.levelTime = GameTimerManager.current.GetTime();
                ArcadeScoreManager.current.IsHighScore(currentScore);
            }
            // Shows the merged best; AddingBolts later replaces it with NEW HIGHSCORE! when
            // isBestScore is set.
            BestScore_TMP.text = "HIGHSCORE: " + currentScore.score;
        }
        else if (CurrentGameMode == GameMode.Normal)
        {
            TotalLevelGates = GameModeManager.current.GetCurrentLevelTotalFlags();

            // A completed level is always 100%; otherwise the value is the share of gates taken,
            // so 7 of 10 gates gives 70, shown as "70%" by the F0 format.
            if (isLevelCompleted)
            {
                LevelCompletitionPercentage = 100;
            }
            else
            {
                LevelCompletitionPercentage = ((float)TakenGatesInLevel / TotalLevelGates) * 100;
            }

            // All stars start off so AnimateStars only lights the ones earned.
            Star_1.color = Star_OFF_Color;
            Star_2.color = Star_OFF_Color;
            Star_3.color = Star_OFF_Color;

            if (isLevelCompleted)
            {
                LevelCompletitionPercentageLabel_TMP.text = "100%";
                LevelCompletitionLabel_TMP.color = LevelCompleted_Color;
                LevelCompletitionLabel_TMP.text = "COMPLETED";
            }
            else
            {
                LevelCompletitionPercentageLabel_TMP.text = LevelCompletitionPercentage.ToString("F0") + "%";
                LevelCompletitionLabel_TMP.color = LevelNOTCompleted_Color;
                LevelCompletitionLabel_TMP.text = "COMPLETED";
            }

            // Stars need a completed level; then the gate share decides. For example, 10 of 10
            // gives 3, 7 of 10 (70) gives 2, and 6 of 10 (60) gives 1.
            if (isLevelCompleted == false)
            {
                StarsToGive = 0;
            }
            else if (((float)TakenGatesInLevel / TotalLevelGates) * 100 >= 100)
            {
                StarsToGive = 3;
            }
            else if (((float)TakenGatesInLevel / TotalLevelGates) * 100 < 70)
            {
                StarsToGive = 1;
            }
            else
            {
                StarsToGive = 2;
            }

            LevelStarsContainer.SetActive(true);


            // Levels are zero-based. With 5 easy levels, a completed level at index 3 is below 4
            // and offers Play Next with the mini retry, while index 4 is the last and falls back
            // to Retry.
            if (isLevelCompleted == false)
            {
                Retry_Button.gameObject.SetActive(true);
                PlayNextLevel_Button.gameObject.SetActive(false);
            }
            else if (isLevelCompleted == true && currentLevel < (GameModeManager.current.CurrentGameMode_SO.Levels_EASY_LevelsList.Count - 1))
            {
                Retry_Button.gameObject.SetActive(false);
                PlayNextLevel_Button.gameObject.SetActive(true);
                MiniRetry_Button.gameObject.SetActive(true);
                RewardedResources_Button.gameObject.SetActive(false);
            }
            else if (isLevelCompleted == true && currentLevel >= (GameModeManager.current.CurrentGameMode_SO.Levels_EASY_LevelsList.Count - 1))
            {
                Retry_Button.gameObject.SetActive(true);
                PlayNextLevel_Button.gameObject.SetActive(false);
            }


            // Adds one to the zero-based index for display.
            GameModeName_TMP.text = "LEVEL " + (currentLevel + 1).ToString();

            // Unlike Endless, the Normal record holds this run's own values; the stored one is
            // only compared to set the best flags.
            currentScore.score = ScoredBolts;
            currentScore.LevelNumber = currentLevel;
            currentScore.levelStars = StarsToGive;
            currentScore.MaxCombo = MaxComboInSession;
            currentScore.levelTime = GameTimerManager.current.GetTime();
            currentScore.percentComplete = LevelCompletitionPercentage;


            if (previousHighScore != null)
            {
                Debug.Log("LEVEL previousHighScore.score:" + previousHighScore.score + " isLevelCompleted" + isLevelCompleted);

                if (previousHighScore.score < currentScore.score)
                {
                    isBestScore = true;
                }

                if (previousHighScore.percentComplete < currentScore.percentComplete)
                {
                    isBestGatesTaken = true;
                }

                if (previousHighScore.MaxCombo < currentScore.MaxCombo)
                {
                    isBestCombo = true;
                }

                // In Normal a shorter level time counts as the better time, the reverse of
                // Endless.
                if (previousHighScore.levelTime > currentScore.levelTime)
                {
                    isBestTime = true;
                }

                ArcadeScoreManager.current.IsHighScore(currentScore);
            }
            else
            {
                Debug.Log("LEVEL previousHighScore.score: NULL isLevelCompleted" + isLevelCompleted);
                ArcadeScoreManager.current.IsHighScore(currentScore);
            }
        }


        // Challenge parameters are cleared before this session's values are added, and
        // GameSessionEnd is called before the challenge status is read, so the completed check
        // sees this run.
        HyperChallengeSystemGeneralManager.current.ClearTemporaryParamsFromCurrentSession();

        HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.Score, ScoredBolts);
        HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.Gates, TakenGatesInLevel);
        HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.Combo, MaxComboInSession);

        if (CurrentGameMode == GameMode.Endless)
        {
            HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.EndlessSector, currentLevel);
        }
        else
        {
            // Outside Endless the sector parameter is sent as 0.
            HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.EndlessSector, 0);
        }


        HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.Stars, StarsToGive);

        // LevelsCompleted is 1 or 0 for this single run.
        if (isLevelCompleted)
        {
            HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.LevelsCompleted, 1);
        }
        else
        {
            HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.LevelsCompleted, 0);
        }
        HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.TurboMaxCharge, GameSceneController.current.GetMaxChargesInSession());
        HyperChallengeSystemGeneralManager.current.AddTrackedParamToSession(HyperChallengeTrackedParameter.TurboRelease, GameSceneController.current.GetEnergyDischargeInSession());

        HyperChallengeSystemGeneralManager.current.GameSessionEnd(false);
        Debug.LogWarning("EndlessGameOver GameSessionEnd");
        HyperChallengeInfo tmpInfoAfterSessionEnd = HyperChallengeSystemGeneralManager.current.GetChallengeStatusInfo();
        // A completed challenge opens its own canvas instead of the game-over window;
        // ShowGameOverWindow is public, so it can be opened separately.
        if (tmpInfoAfterSessionEnd != null && tmpInfoAfterSessionEnd.isCompleted)
        {
            ShowChallengeCompletedWindow();
        }
        else
        {
            ShowGameOverWindow();
        }
    }
    /// <summary>
    /// Builds the stat rows and starts the mode's animations before making the container visible,
    /// relying on the fields ShowCanvas filled. Any other mode only shows the container.
    /// </summary>
    public void ShowGameOverWindow()
    {
        switch (CurrentGameMode)
        {
            case GameMode.Endless:
                {
                    SetCanvasValues();
                    AddingBoltsCoroutine = StartCoroutine(AddingBolts());
                    AnimatePlayBtn();
                    break;
                }
            case GameMode.Normal:
                {
                    // The star coroutine waits 0.35 s before its first step, so the rows drawn
                    // just after are in place before any star lights.
                    StartCoroutine(AnimateStars());
                    SetCanvasValues();
                    break;
                }
        }

        CanvasContainerGameOver.SetActive(true);
    }
    void ShowChallengeCompletedWindow()
    {
        mHyperChallengeCompletedCanvasManager.OpenCanvas();
    }
    /// <summary>
    /// Stops the bolt counter if one was started and closes both this window and the
    /// challenge-completed canvas.
    /// </summary>
    public void HideCanvas()
    {
        if (AddingBoltsCoroutine != null)
        {
            StopCoroutine(AddingBoltsCoroutine);
        }
        CanvasContainerGameOver.SetActive(false);
        mHyperChallengeCompletedCanvasManager.CloseCanvas();
    }
    /// <summary>
    /// Rebuilds the row list from scratch on each show, four rows per mode. Endless gets Sectors,
    /// Gates, MaxCombo and Time; Normal gets Gates as taken/total, MaxCombo, Time and Score, and
    /// the Score row passes an extra true to InitMe.
    /// </summary>
    void DrawScoreRow()
    {
        ClearScoreRow();
        GameObject tempGameobject;
        ScoreRowPrefabManager tempPrefab;
        if (CurrentGameMode == GameMode.Endless)
        {
            tempGameobject = Instantiate(ScoreRow_GO, ScoreRowContainer.transform);
            tempPrefab = tempGameobject.GetComponent<ScoreRowPrefabManager>();
            tempPrefab.InitMe("Sectors", SectorReached.ToString(), isBestSectors);

            tempGameobject = Instantiate(ScoreRow_GO, ScoreRowContainer.transform);
            tempPrefab = tempGameobject.GetComponent<ScoreRowPrefabManager>();
            tempPrefab.InitMe("Gates", TakenGatesInLevel.ToString(), isBestGatesTaken);

            tempGameobject = Instantiate(ScoreRow_GO, ScoreRowContainer.transform);
            tempPrefab = tempGameobject.GetComponent<ScoreRowPrefabManager>();
            tempPrefab.InitMe("MaxCombo", MaxCombo.ToString(), isBestCombo);

            tempGameobject = Instantiate(ScoreRow_GO, ScoreRowContainer.transform);
            tempPrefab = tempGameobject.GetComponent<ScoreRowPrefabManager>();
            // For a span under one day the default TimeSpan text starts with hh:mm:ss, so the five
            // characters from index 3 give minutes and seconds; 00:02:35.1234567 becomes 02:35.
            tempPrefab.InitMe("Time", GameTime.ToString().Substring(3,5), isBestTime);
        }
        else if(CurrentGameMode == GameMode.Normal)
        {
            tempGameobject = Instantiate(ScoreRow_GO, ScoreRowContainer.transform);
            tempPrefab = tempGameobject.GetComponent<ScoreRowPrefabManager>();
            tempPrefab.InitMe("Gates", TakenGatesInLevel.ToString() + "/" + TotalLevelGates.ToString(), isBestGatesTaken);

            tempGameobject = Instantiate(ScoreRow_GO, ScoreRowContainer.transform);
            tempPrefab = tempGameobject.GetComponent<ScoreRowPrefabManager>();
            tempPrefab.InitMe("MaxCombo", MaxCombo.ToString(), isBestCombo);

            tempGameobject = Instantiate(ScoreRow_GO, ScoreRowContainer.transform);
            tempPrefab = tempGameobject.GetComponent<ScoreRowPrefabManager>();
            tempPrefab.InitMe("Time", GameTime.ToString().Substring(3,5), isBestTime);

            tempGameobject = Instantiate(ScoreRow_GO, ScoreRowContainer.transform);
            tempPrefab = tempGameobject.GetComponent<ScoreRowPrefabManager>();
            tempPrefab.InitMe("Score", TotalBolts.ToString(), isBestScore, true);
        }
    }
    void ClearScoreRow()
    {
        // Destroy takes effect at the end of the frame, so the old rows are only removed after the
        // new ones have been added in the same frame.
        foreach (Transform child in ScoreRowContainer.transform)
        {
            Destroy(child.gameObject);
        }
    }
    void AnimatePlayBtn()
    {
        // Killing the old loop and resetting the scale keep repeated shows from stacking loops or
        // starting from a scale left mid-punch.
        PlayBtn_Tween.Kill();
        PlayBtn_GO.transform.localScale = new Vector3(1f, 1f, 1f);

        // Loops forever (-1), restarting each cycle, until killed here or in OnDisable.
        PlayBtn_Tween = PlayBtn_GO.transform.DOPunchScale(new Vector3(0.031f, 0.031f, 0f), 6.7f, 3).SetLoops(-1, LoopType.Restart);
    }
    /// <summary>
    /// Counts the on-screen bolts up to TotalBolts with a sound and a punch per tick; the step size
    /// and delay change with how many remain.
    /// </summary>
    IEnumerator AddingBolts()
    {
        float timeToWait = 0.1f;
        int boltsToAddStep = 1;
        int BoltsToAdd = TotalBolts;
        int BoltsToFill = 0;

        yield return new WaitForSeconds(.2f);

        while (BoltsToAdd > 0)
        {
            // Over 200 remaining adds 100, 21 to 200 adds 10, 5 to 20 adds 2, and under 5 adds 1.
            // No step exceeds what remains, so the counter ends exactly on the total; 27 shows 10,
            // 12, 14 … 24, 25, 26, 27.
            if (BoltsToAdd >= 5 && BoltsToAdd <= 20)
            {
                boltsToAddStep = 2;
                timeToWait = 0.05f;
            }
            else if (BoltsToAdd < 5)
            {
                boltsToAddStep = 1;
                timeToWait = 0.07f;
            }
            else if (BoltsToAdd > 200)
            {
                boltsToAddStep = 100;
                timeToWait = 0.001f;
            }
            else
            {
                boltsToAddStep = 10;
                timeToWait = 0.025f;
            }

            // Each tick restarts the punch from normal scale so overlapping punches do not
            // accumulate.
            ScoreBoltTween.Kill();
            BoltsScore_TMP.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            ScoreBoltTween = BoltsScore_TMP.gameObject.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.46f, 3)
                .SetEase(Ease.OutBounce);

            BoltsToFill += boltsToAddStep;
            BoltsToAdd -= boltsToAddStep;

            BoltsScore_TMP.text = BoltsToFill.ToString();

            // A random pitch between 1 and 1.25 varies the repeated bolt sound.
            BoltSound.pitch = UnityEngine.Random.Range(1, 1.25f);
            BoltSound.Play();
            yield return new WaitForSeconds(timeToWait);
        }
        // Runs once the count finishes, or at once if TotalBolts is 0 or less; the label keeps the
        // HIGHSCORE text from ShowCanvas unless isBestScore is set.
        BestScore_TMP.gameObject.SetActive(true);
        if (isBestScore == true)
        {
            mSoundsManager.current.PlayAppSound("Coin1");
            BestScore_TMP.text = "NEW HIGHSCORE!";
            BestScore_TMP.gameObject.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.76f, 3)
                .SetEase(Ease.OutBounce);
        }
        yield return null;
    }
    /// <summary>
    /// Lights StarsToGive stars one after another, 0.25 s apart, with each star's sound pitch range
    /// higher than the last.
    /// </summary>
    IEnumerator AnimateStars()
    {
        yield return new WaitForSeconds(0.35f);
        switch (StarsToGive)
        {
            case 0:
                {
                    //NO STAR TO GIVE
                    Star_1.color = Star_OFF_Color;
                    Star_2.color = Star_OFF_Color;
                    Star_3.color = Star_OFF_Color;
                    break;
                }
            case 1:
                {
                    //PLAY SOUND 1
                    Star_1.color = Star_ON_Color;
                    Star_1.gameObject.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.76f, 3)
                        .SetEase(Ease.OutBounce);

                    StarSound.pitch = UnityEngine.Random.Range(0.65f, 0.75f);
                    StarSound.Play();
                    break;
                }
            case 2:
                {
                    //PLAY SOUND 1
                    Star_1.color = Star_ON_Color;
                    Star_1.gameObject.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.76f, 3)
                        .SetEase(Ease.OutBounce);

                    StarSound.pitch = UnityEngine.Random.Range(0.65f, 0.75f);
                    StarSound.Play();
                    yield return new WaitForSeconds(0.25f);
                    //PLAY SOUND 2
                    Star_2.color = Star_ON_Color;
                    Star_2.gameObject.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.76f, 3)
                        .SetEase(Ease.OutBounce);

                    StarSound.pitch = UnityEngine.Random.Range(0.8f, 0.9f);
                    StarSound.Play();

                    break;
                }
            case 3:
                {
                    //PLAY SOUND 1
                    Star_1.color = Star_ON_Color;
                    Star_1.gameObject.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.76f, 3)
                        .SetEase(Ease.OutBounce);

                    StarSound.pitch = UnityEngine.Random.Range(0.65f, 0.75f);
                    StarSound.Play();
                    yield return new WaitForSeconds(0.25f);
                    //**//PLAY SOUND 2
                    Star_2.color = Star_ON_Color;
                    Star_2.gameObject.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.76f, 3)
                        .SetEase(Ease.OutBounce);

                    StarSound.pitch = UnityEngine.Random.Range(0.8f, 0.9f);
                    StarSound.Play();
                    yield return new WaitForSeconds(0.25f);
                    //**//PLAY SOUND 3
                    Star_3.color = Star_ON_Color;
                    Star_3.gameObject.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.76f, 3)
                        .SetEase(Ease.OutBounce);

                    StarSound.pitch = UnityEngine.Random.Range(0.95f, 1f);
                    StarSound.Play();
                    break;
                }
        }
        yield return null;
    }
    /// <summary>
    /// Returns to the previous app state through the cached AppStatesManager.
    /// </summary>
    public void GoBack_BTN()
    {
        Debug.Log("ENDLESS GAME OVER:::::GO BACK BTN");
        mAppStatesManager.GoToBackState();
    }
    public void ShowLeaderboards_BTN()
    {
        Debug.Log("ENDLESS GAME OVER:::::SHOW LEADERBOARDS BTN");
        CrossPlatformNativesManager.current.ShowLeaderboardsUI();

    }


    /// <summary>
    /// Stops the looping play-button punch and any counting or star coroutine when the object is
    /// disabled.
    /// </summary>
    private void OnDisable()
    {
        PlayBtn_Tween.Kill();
        StopAllCoroutines();
    }
}
