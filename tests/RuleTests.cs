/*
 * Checks game rules on a started app. Each test drives the game's own components directly, or
 * through a GameConsole's text commands, or through Pilot.Fly, which steers a run frame by frame.
 * Private fields are read with Game.Get and written with SceneBuilder.Set, and screen state is
 * checked by searching the text that console.Show() returns. Waits and EngineHost.Step let frames
 * run between an action and its asserts. Dispose asserts after every test that no game script
 * threw, so a test can fail there even when all its own asserts passed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the jobs rest on, driven through the game's own objects on a started app.
/// </summary>
public class RuleTests : IDisposable
{
    // No script of the game may throw during a test.
    public void Dispose()
    {
        // xUnit makes a new instance for each test and disposes it afterwards, so this check runs
        // once per test.
        Assert.Equal(0, EngineHost.ExceptionCount);
    }

    // endless.json: 10 settings, restart at 5; CLASSIC: chunk step 2
    [Fact]
    public void EndlessWindowsClimbWidenAndEndOnTheRestartTail()
    {
        Game.Start();
        EndlessDifficultyLogicSystem logic = new GameObject().AddComponent<EndlessDifficultyLogicSystem>();
        // A bare component on a new GameObject: outside a run, only this call sets up its window
        // state before the picks.
        logic.InitGameSession(10, 5, 2);

        List<string> windows = new List<string>();
        List<int> ranks = new List<int>();
        int last = -1;
        // 140 picks leave room for the tail check: GetRange(tail, 101) and ranks[tail + 101] need
        // tail to be at most 38.
        for (int pick = 0; pick < 140; pick++)
        {
            // The window is read before the pick, so each recorded window is the one that pick
            // must fall in.
            int start = Game.Get<int>(logic, "StartOffset");
            int length = Game.Get<int>(logic, "RangeLenght");
            windows.Add(start + "+" + length);
            ranks.Add(Game.Get<int>(logic, "SessionRank"));
            int index = logic.GetNextGenerativeSettingsIndex();
            // Two picks in a row never return the same index.
            Assert.NotEqual(last, index);
            // An empty window skips the range check.
            if (length > 0)
            {
                Assert.InRange(index, start, start + length - 1);
            }
            last = index;
        }

        // Three picks a window: up by the chunk, then a pass one wider from lower down
        Assert.Equal(new string[] { "1+2", "1+2", "1+2", "3+2", "3+2", "3+2", "5+2", "5+2", "5+2", "7+2" }, windows.GetRange(0, 10).ToArray());
        // At three picks a window, window 5 (picks 15 to 17) and window 6 (picks 18 to 20) are the
        // second and third of the width-3 pass, and pick 21 opens the width-4 pass.
        Assert.Equal("4+3", windows[15]);
        Assert.Equal("7+3", windows[18]);
        Assert.Equal("5+4", windows[21]);
        // Once a window is wider than half the list: the tail from the restart index, 101 picks long
        int tail = windows.IndexOf("5+5");
        Assert.True(tail > 21);
        Assert.True(windows.GetRange(tail, 101).TrueForAll(window => window == "5+5"));
        // The rank holds through the 101 tail picks and goes up by one on the pick after them.
        Assert.Equal(ranks[tail], ranks[tail + 100]);
        Assert.Equal(ranks[tail] + 1, ranks[tail + 101]);
    }

    [Fact]
    public void EnergyClampsAndReleasesByStrength()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");
        // The drag gets the run past the ready screen, and the wait lets frames run before the HUD
        // is read.
        console.Run("drag 0 0");
        console.Run("wait 0.3");
        InGameCanvasManager hud = Game.Hud;
        Image energy = Game.Get<Image>(hud, "EnergySliderImage");

        // Charges add to what is held: 0 + 60 clamps to 50, then 50 - 80 clamps to 0.
        hud.UpdateEnergySlider(60);
        Assert.Equal(50f, Game.Get<float>(hud, "EnergyCharge"));
        hud.UpdateEnergySlider(-80);
        Assert.Equal(0f, Game.Get<float>(hud, "EnergyCharge"));
        // At 6 the meter shows the charging colour, and a release does nothing: the charge stays
        // at 6 and no discharge is counted.
        hud.UpdateEnergySlider(6);
        Assert.Equal(Game.Get<Color>(hud, "EnergySliderChargingColor"), energy.color);
        hud.ReleaseEnergy();
        Assert.Equal(6f, Game.Get<float>(hud, "EnergyCharge"));
        Assert.Equal(0, GameSceneController.current.GetEnergyDischargeInSession());
        // 6 + 1 = 7 shows the ready colour, so the meter turns ready between 6 and 7.
        hud.UpdateEnergySlider(1);
        Assert.Equal(Game.Get<Color>(hud, "EnergySliderReadyColor"), energy.color);

        // charge / 5, then +1 from 3 to 9 and +3 from 10; the speed boost is 2.5 a point up to 14
        int[][] cases = { new int[] { 14, 2, 5 }, new int[] { 34, 7, 14 }, new int[] { 50, 13, 14 } };
        // Worked cases: 14 / 5 = 2, below 3, so strength 2 and boost 5; 34 / 5 = 6, + 1 = 7, and 7
        // × 2.5 = 17.5 caps at 14; 50 / 5 = 10, + 3 = 13, boost 14.
        foreach (int[] release in cases)
        {
            // Charges add, so the meter is emptied first for each case to start from exactly
            // release[0].
            hud.UpdateEnergySlider(-50);
            hud.UpdateEnergySlider(release[0]);
            hud.ReleaseEnergy();
            Assert.Equal(0f, Game.Get<float>(hud, "EnergyCharge"));
            Assert.Equal(release[1], Game.Get<int>(EnergyDischargeManager.current, "ImpulseStrenght"));
            Assert.Equal(release[2], MainCylinderController.current.EnergyDischargeImpulseSpeed);
            // For strength 13 the duration is 0.1 + 0.91 = 1.01, compared to four decimal places.
            Assert.Equal(0.1f + release[1] * 0.07f, Game.Get<float>(EnergyDischargeManager.current, "impulseDuration"), 4);
        }
        // Only the three releases in the loop count; the refused release at 6 added none.
        Assert.Equal(3, GameSceneController.current.GetEnergyDischargeInSession());

        // Charged again while a release drains the meter: the meter shows the new charge
        hud.UpdateEnergySlider(10);
        hud.ReleaseEnergy();
        hud.UpdateEnergySlider(5);
        console.Run("wait 0.5");
        // Fill is charge over the maximum of 50: the 5 added during the drain shows as 0.1.
        Assert.Equal(0.1f, energy.fillAmount);
        // Empties the meter so the checks below start from zero.
        hud.UpdateEnergySlider(-50);

        // A charge at the minimum is not the maximum, even with the minimum above a third of it
        int maxCharges = GameSceneController.current.GetMaxChargesInSession();
        // A charge equal to the minimum passed to InitMe must not count as reaching the maximum,
        // so the session's count of max charges is unchanged.
        AvatarEnergyChargeController.current.InitMe(21, 7);
        AvatarEnergyChargeController.current.UpdateCharge(7);
        Assert.Equal(maxCharges, GameSceneController.current.GetMaxChargesInSession());

        // A hit halves the charge
        while (GameSceneController.current.isInvulnerableToCollision)
        {
            // Steps frames until the invulnerability flag is false, so that the hit below is made
            // only once it is cleared.
            EngineHost.Step();
        }
        Assert.False(GameSceneController.current.isGamePaused);
        hud.UpdateEnergySlider(30);
        MainCylinderController.current.CollidedOnWall();
        // Half of 30.
        Assert.Equal(15f, Game.Get<float>(hud, "EnergyCharge"));
    }

    [Fact]
    public void CombosComeEveryFiveGatesAndAMissClearsThem()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");
        console.Run("drag 0 0");
        console.Run("wait 0.3");
        InGameCommentaryActionSystem commentary = InGameCommentaryActionSystem.current;
        TMPro.TextMeshProUGUI morale = Game.Get<TMPro.TextMeshProUGUI>(commentary, "MoraleText_TMP");

        // Worked: at gate 7 the combo index is 7 / 5 = 1, and the longest combo so far equals the
        // gates taken.
        for (int gate = 1; gate <= 20; gate++)
        {
            GameSceneController.current.FlagTaken();
            Assert.Equal(gate / 5, commentary.ComboIndex);
            Assert.Equal(gate, commentary.MaxComboInThisSession);
            if (gate % 10 == 0)
            {
                // morale 10 shows the first label, 20 the second
                Assert.Equal(gate == 10 ? "NICE" : "GOOD", morale.text);
            }
        }
        // 20 gates and the bonuses 1 + 2 + 3 + 4, in bolts and in energy
        Assert.Equal(30, Game.Hud.GetTotalBolts());
        Assert.Equal(30f, Game.Get<float>(Game.Hud, "EnergyCharge"));

        // A miss zeroes the index and hides the combo text, but the session's longest combo stays
        // at 20.
        GameSceneController.current.FlagMissed();
        Assert.Equal(0, commentary.ComboIndex);
        Assert.False(Game.Get<GameObject>(commentary, "ComboTextContainer").activeSelf);
        Assert.Equal(20, commentary.MaxComboInThisSession);
        for (int gate = 1; gate <= 5; gate++)
        {
            GameSceneController.current.FlagTaken();
        }
        Assert.Equal(1, commentary.ComboIndex);
        // 30 before, 5 gates, and a bonus of 1 for reaching index 1 again.
        Assert.Equal(30 + 5 + 1, Game.Hud.GetTotalBolts());
        Assert.Equal("NICE", morale.text);
        Assert.Equal(20, commentary.MaxComboInThisSession);
    }

    [Fact]
    public void BoltsCountUpInStepsThatGrowWithTheBacklog()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");
        console.Run("drag 0 0");
        console.Run("press PauseButton");
        TMPro.TextMeshProUGUI label = Game.Get<TMPro.TextMeshProUGUI>(Game.Hud, "BoltScore_TMP");

        // A backlog of 3 counts up by one a frame; a backlog of 12 goes 2, 2, 2, 2, then 1 four
        // times, which adds up to 12.
        Assert.Equal(new int[] { 1, 1, 1 }, Steps(3, label));
        Assert.Equal(new int[] { 2, 2, 2, 2, 1, 1, 1, 1 }, Steps(12, label));
        List<int> steps = new List<int> { 100 };
        steps.AddRange(new int[] { 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 });
        steps.AddRange(new int[] { 2, 2, 2, 2, 2, 2, 2, 2, 1, 1, 1, 1 });
        // 100 + 13 × 10 + 8 × 2 + 4 × 1 = 250: the first step is large and the steps shrink as the
        // backlog runs down.
        Assert.Equal(steps.ToArray(), Steps(250, label));
        // The label started at 0: 3 + 12 + 250 = 265.
        Assert.Equal("265", label.text);

        // A retry drops what is still counted, on the screen of the run and on the results
        EndlessGameOverCanvasManager results = Game.Get<EndlessGameOverCanvasManager>(GameSceneController.current, "mEndlessGameOverCanvasManager");
        TMPro.TextMeshProUGUI resultsLabel = Game.Get<TMPro.TextMeshProUGUI>(results, "BoltsScore_TMP");
        // Opens the results with 250 bolts still counting there, while 250 more are added on the
        // HUD.
        results.ShowCanvas("CLASSIC", "CLASSIC", 250, 0, 1);
        Game.Hud.AddBolt(250, false);
        console.Run("wait 0.3");
        console.Run("press Retry_Button");
        // Whatever the results label shows right after the retry must stay unchanged for the next
        // second, which shows that counting stopped.
        string counted = resultsLabel.text;
        Assert.Equal(0, Game.Hud.GetTotalBolts());
        console.Run("drag 0 0");
        console.Run("wait 1");
        Assert.Equal(counted, resultsLabel.text);
        Assert.Equal("0", label.text);
    }

    // Adds bolts at once and tells the steps by which the counter goes up, frame by frame.
    private static int[] Steps(int bolts, TMPro.TextMeshProUGUI label)
    {
        // Precondition: the label text parses as an integer.
        List<int> steps = new List<int>();
        int shown = int.Parse(label.text);
        Game.Hud.AddBolt(bolts, false);
        // 300 frames give the counter room to settle; frames without a change add no step.
        for (int frame = 0; frame < 300; frame++)
        {
            EngineHost.Step();
            int now = int.Parse(label.text);
            if (now != shown)
            {
                steps.Add(now - shown);
                shown = now;
            }
        }
        return steps.ToArray();
    }

    [Fact]
    public void ReviveIsOfferedAfterFiveSecondsWhileLivesLast()
    {
        GameConsole console = Game.Start();
        // Five revives are in stock; three get used, which leaves the 2 asserted at the end.
        MyDataManager.playerResources.Revive = 5;
        console.Run("press PlayEndless");

        // Before SecondForRevive (5 s): straight to the results
        Pilot.Fly(console, 10, Aim.Gates, () => Game.Seconds > 4.7);
        MainCylinderController.current.CollidedOnWall();
        console.Run("wait 2");
        Assert.DoesNotContain("[ReviveCanvas]", console.Show());
        Assert.Contains("[GameOverCanvas]", console.Show());

        // After it: three revives, the lives going out one by one, then the results
        console.Run("press Retry_Button");
        // A life shows green while it is still left.
        string[] lives = { "Life1: #33CC4C", "Life2: #33CC4C", "Life3: #33CC4C" };
        // Each pass crashes 3 s later than the one before it: at 5.3, 8.3, 11.3 and 14.3 s. The
        // fourth pass, with revive at 0, gets no revive dialog.
        for (int revive = 3; revive >= 0; revive--)
        {
            Pilot.Fly(console, 10, Aim.Gates, () => Game.Seconds > 5.3 + 3 * (3 - revive));
            MainCylinderController.current.CollidedOnWall();
            console.Run("wait 2");
            string screen = console.Show();
            Assert.Equal(revive > 0, screen.Contains("[ReviveCanvas]"));
            if (revive > 0)
            {
                for (int life = 0; life < 3; life++)
                {
                    // With revive at 2, only the first two lives show green.
                    Assert.Equal(life < revive, screen.Contains(lives[life]));
                }
                Assert.Contains("ReviveWithLife_Button: button", screen);
                console.Run("press ReviveWithLife_Button");
                console.Run("wait 2");
            }
        }
        Assert.True(GameSceneController.current.isGameOver);
        Assert.Equal(2, MyDataManager.playerResources.Revive);
    }

    [Fact]
    public void DecliningOrLettingTheCountdownRunOutEndsTheRun()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");
        for (int run = 0; run < 2; run++)
        {
            // Crashing at 5.3 s, past the revive mark, opens the revive dialog with its countdown
            // at 5.
            Pilot.Fly(console, 10, Aim.Gates, () => Game.Seconds > 5.3);
            MainCylinderController.current.CollidedOnWall();
            console.Run("wait 2");
            Assert.Contains("CountDownTime_TMP: \"5\"", console.Show());
            if (run == 0)
            {
                // the countdown goes 5 to 0, then the dialog closes by itself
                List<string> counted = new List<string>();
                // 900 frames bound the loop if the dialog never closes.
                for (int frame = 0; frame < 900 && console.Show().Contains("[ReviveCanvas]"); frame++)
                {
                    // Captures the single digit that the countdown label shows.
                    string count = Regex.Match(console.Show(), "CountDownTime_TMP: \"(\\d)\"").Groups[1].Value;
                    // Records a digit only when it differs from the last one recorded, so each
                    // count appears once.
                    if (counted.Count == 0 || counted[counted.Count - 1] != count)
                    {
                        counted.Add(count);
                    }
                    EngineHost.Step();
                }
                Assert.Equal("5 4 3 2 1 0", string.Join(" ", counted));
                console.Run("wait 2");
            }
            else
            {
                console.Run("press Close_Button");
                console.Run("wait 2");
            }
            Assert.DoesNotContain("[ReviveCanvas]", console.Show());
            Assert.Contains("Retry_Button: button", console.Show());
            Assert.True(GameSceneController.current.isGameOver);
            console.Run("press Retry_Button");
        }
    }

    [Fact]
    public void EndlessBestsAreKeptOneByOne()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");
        EndlessGameOverCanvasManager results = Game.Get<EndlessGameOverCanvasManager>(GameSceneController.current, "mEndlessGameOverCanvasManager");
        ActualScore old = new ActualScore();
        old.ScoreGroupStringID = "CLASSIC";
        old.gameMode = GameMode.Endless;
        old.score = 10;
        old.EndlessSectors = 1;
        old.MaxCombo = 9;
        old.levelTime = TimeSpan.FromSeconds(60);
        // Seeds the previous best: score 10, 1 sector, combo 9, 60 seconds.
        ArcadeScoreManager.current.ForceUpdateHighScore(old);
        string nl = Environment.NewLine;

        // A lower score with more sectors keeps the old score and takes the sectors
        results.ShowCanvas("CLASSIC", "CLASSIC", 5, 3, 2);
        console.Run("wait 1");
        ActualScore kept = ArcadeScoreManager.current.GetHighScore("CLASSIC", GameMode.Endless, -1);
        Assert.Equal(new object[] { 10, 3, 9, 60.0 }, new object[] { kept.score, kept.EndlessSectors, kept.MaxCombo, kept.levelTime.TotalSeconds });
        string screen = console.Show();
        Assert.Contains("Label_TMP: \"Sectors\"" + nl + "Value_TMP: \"3\"" + nl + "Best: \"BEST\"", screen);
        // The combo value is followed directly by the next label with no Best line, so combo 2 is
        // not marked as a best over 9.
        Assert.Contains("Label_TMP: \"MaxCombo\"" + nl + "Value_TMP: \"2\"" + nl + "Label_TMP", screen);
        Assert.Contains("BestScore_TMP: \"HIGHSCORE: 10\"", screen);

        // A higher score is kept with the bests of before
        results.ShowCanvas("CLASSIC", "CLASSIC", 12, 0, 1);
        console.Run("wait 1");
        kept = ArcadeScoreManager.current.GetHighScore("CLASSIC", GameMode.Endless, -1);
        Assert.Equal(new object[] { 12, 3, 9, 60.0 }, new object[] { kept.score, kept.EndlessSectors, kept.MaxCombo, kept.levelTime.TotalSeconds });
        Assert.Contains("BestScore_TMP: \"NEW HIGHSCORE!\"", console.Show());
        // Matches 5 + 12, the scores of the two results shown.
        Assert.Equal(17, MyDataManager.playerResources.GetResource_0());
    }

    [Fact]
    public void LevelStarsFollowTheShareOfGatesTaken()
    {
        GameConsole console = Game.Start();
        console.Run("press Level_1");
        EndlessGameOverCanvasManager results = Game.Get<EndlessGameOverCanvasManager>(GameSceneController.current, "mEndlessGameOverCanvasManager");

        // level 1 has 8 gates; each try is better than the last, so each is kept
        object[][] tries =
        {
            new object[] { 4, false, 0, "50%", 50f },
            new object[] { 4, true, 1, "100%", 100f },
            new object[] { 6, true, 2, "100%", 100f },
            new object[] { 8, true, 3, "100%", 100f }
        };
        foreach (object[] attempt in tries)
        {
            // Sets the private count of gates taken directly, without playing.
            SceneBuilder.Set(GameModeManager.current, "FlagsTakenInThisSession", attempt[0]);
            GameSceneController.current.hasReachedTheEndPrefab = (bool)attempt[1];
            results.ShowCanvas("CLASSIC", "CLASSIC", 10, 0, 3);
            console.Run("wait 1.2");
            string screen = console.Show();
            // Counts the stars shown in gold.
            Assert.Equal((int)attempt[2], Regex.Matches(screen, "Star_.: #FFCC00").Count);
            Assert.Contains("LevelCompletitionPercentageLabel_TMP: \"" + attempt[3] + "\"", screen);
            ActualScore kept = ArcadeScoreManager.current.GetHighScore("CLASSIC", GameMode.Normal, 0);
            Assert.Equal((int)attempt[2], kept.levelStars);
            Assert.Equal((float)attempt[4], kept.percentComplete);
        }
    }

    [Fact]
    public void NextLevelStopsAtTheLastLevel()
    {
        GameConsole console = Game.Start();
        // Starts level 1 of the easy group; the single wait lets the page state settle.
        GameModeLevelSelectCanvasManager.current.PlayLevel(1, LevelsDifficultyGroup.Easy);
        console.Run("wait 0.1");
        GamePageState page = m_AppController.current.GetComponent<AppStatesManager>().gamePageState;

        GameSceneController.current.PlayNextLevel_BTN();
        Assert.Equal(2, page.ActualLevelNumber);
        // Number 2 is already the last here: it goes with the settings named level3 and the label
        // LEVEL: 3.
        GameSceneController.current.PlayNextLevel_BTN();
        Assert.Equal(2, page.ActualLevelNumber);
        Assert.Equal("level3", GameModeManager.current.GenerativeSettingsList.name);
        console.Run("drag 0 0");
        Assert.Contains("SectorLabel_TMP: \"LEVEL: 3\"", console.Show());
    }

    [Fact]
    public void AnAdFinishedAfterTwoTriesRevivesOnce()
    {
        GameConsole console = Game.Start();
        // The ad finish is raised here: no handler left from an earlier test's page may get it.
        AdvertisingManager.NotifyRewardedVideoFinish = null;
        console.Run("press PlayEndless");
        Pilot.Fly(console, 10, Aim.Gates, () => Game.Seconds > 5.3);
        MainCylinderController.current.CollidedOnWall();
        console.Run("wait 1.5");
        // The first press and the 5-second wait come before the press that the finish is raised
        // for.
        console.Run("press ReviveWithAds_Button");
        console.Run("wait 5");
        console.Run("press ReviveWithAds_Button");
        // Raises the ad finish by hand, once, as a finished video.
        AdvertisingManager.NotifyRewardedVideoFinish(true);
        console.Run("wait 2");
        Assert.Contains("SlideToPlay: \"SLIDE TO PLAY\"", console.Show());
        // 2 lives are left after this one revive.
        Assert.Equal(2, Game.Get<int>(GameSceneController.current, "ReviveLives"));
    }

    [Fact]
    public void SettingsCountingDrawnFlagsMoveOnFlagsShownOnly()
    {
        foreach (string play in new string[] { "press PlayEndless", "press Level_1" })
        {
            Game.Start().Run(play);
            GameModeManager modes = GameModeManager.current;
            // Turns on the mode in which settings move with flags drawn.
            modes.GenerativeSettingsList.isLevelGenerationBasedOnFlagsDrawn = true;
            GenerativeModelSettings_SO first = modes.CurrentGenerativeSetting;
            for (int flag = 0; flag < first.FlagsForNextSettings; flag++)
            {
                // Taking flags alone must not move the settings.
                modes.NewFlagTakenInThisSession();
            }
            Assert.Same(first, modes.CurrentGenerativeSetting);
            for (int flag = 0; flag < first.FlagsForNextSettings; flag++)
            {
                // Showing as many flags as FlagsForNextSettings moves to a new setting.
                modes.GenModeFlagShowed();
            }
            Assert.NotSame(first, modes.CurrentGenerativeSetting);
        }
    }

    [Fact]
    public void SnappedStepsWrapAroundTheTube()
    {
        GameConsole console = Game.Start();
        console.Run("press NextGameMode");
        console.Run("press PlayEndless");
        float start = MainCylinderController.current.GetRotation();

        // HARDCORE is inverted: a slide to the right steps the tube back by 22.5°
        for (int step = 1; step <= 17; step++)
        {
            console.Run("touch 540 960");
            console.Run("move 640 960");
            console.Run("release");
            // 17 × 22.5 = 382.5 goes past a full turn; DeltaAngle compares the angles modulo 360,
            // to two places.
            Assert.Equal(0f, Mathf.DeltaAngle(start - 22.5f * step, Game.Get<float>(MainCylinderController.current, "AngleToSnapTo")), 2);
        }
        // After 17 steps back, the snap index reads -15, not -17.
        Assert.Equal(-15, Game.Get<int>(TouchPanelManager.current, "CurrentSnapIndex"));
        console.Run("wait 0.1");
        // The wait lets the tube turn to the snapped angle, checked to one place.
        Assert.Equal(0f, Mathf.DeltaAngle(start - 22.5f * 17, MainCylinderController.current.GetRotation()), 1);
    }

    [Fact]
    public void ChallengeCompletesOnceOnAFinalSessionEnd()
    {
        Game.Start();
        HyperChallengeSystemGeneralManager challenge = HyperChallengeSystemGeneralManager.current;

        challenge.GameSessionStart("CLASSIC", GameMode.Endless, 0);
        challenge.AddTrackedParamToSession(HyperChallengeTrackedParameter.Gates, 11);
        // 11 gates in a session that ends with false do not complete the challenge.
        challenge.GameSessionEnd(false);
        Assert.False(challenge.GetChallengeStatusInfo().isCompleted);

        challenge.GameSessionStart("CLASSIC", GameMode.Endless, 0);
        challenge.AddTrackedParamToSession(HyperChallengeTrackedParameter.Score, 12);
        challenge.AddTrackedParamToSession(HyperChallengeTrackedParameter.Gates, 12);
        // An end with true leaves the 12-gate session open, and the end with false that follows
        // completes it.
        challenge.GameSessionEnd(true);
        Assert.False(challenge.GetChallengeStatusInfo().isCompleted);
        challenge.GameSessionEnd(false);
        Assert.True(challenge.GetChallengeStatusInfo().isCompleted);

        challenge.GameSessionStart("CLASSIC", GameMode.Endless, 0);
        challenge.AddTrackedParamToSession(HyperChallengeTrackedParameter.Gates, 20);
        // Completion does not carry over to a new session, even with 20 gates.
        challenge.GameSessionEnd(false);
        Assert.False(challenge.GetChallengeStatusInfo().isCompleted);
    }

    [Fact]
    public void SavedBoltsAndScoresAreReadBackAfterARestart()
    {
        // A fresh temp folder for each run, so both starts read only this test's save.
        string save = Path.Combine(Path.GetTempPath(), "helix-tests", Guid.NewGuid().ToString("N"));
        GameConsole console = Game.Start(1, save);
        console.Run("press PlayEndless");
        // Flies until 3 gates are taken, then crashes, so 3 bolts and a best score of 3 are saved.
        Pilot.Fly(console, 20, Aim.Gates, () => Game.Gates == 3);
        Game.Crash(console);
        ActualScore level = new ActualScore();
        level.ScoreGroupStringID = "CLASSIC";
        level.gameMode = GameMode.Normal;
        level.levelStars = 2;
        // Records 2 stars for the level, which the second start shows on the main screen.
        ArcadeScoreManager.current.IsHighScore(level);

        console = Game.Start(2, save);
        Assert.Equal(3, MyDataManager.playerResources.GetResource_0());
        Assert.Equal(3, ArcadeScoreManager.current.GetHighScore("CLASSIC", GameMode.Endless, -1).score);
        string main = console.Show();
        Assert.Contains("StarsContainerImage: Stars_2", main);
        // Level 2 shows as a playable button after the restart.
        Assert.Contains("Level_2: button #33E5FF", main);
    }

    [Fact]
    public void EveryMusicClipGetsPlayed()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");
        console.Run("drag 0 0");
        HashSet<string> clips = new HashSet<string>();
        // Twenty starts; the set keeps each clip name only once.
        for (int start = 0; start < 20; start++)
        {
            InGameMusicManager.current.StartMusic();
            foreach (AudioSource source in InGameMusicManager.current.audioSourceArray)
            {
                clips.Add(source.clip.name);
            }
        }
        // Every clip in the array showed up on some source at least once.
        Assert.Equal(InGameMusicManager.current.audioClipArray.Length, clips.Count);
    }

    [Fact]
    public void MusicStaysOneClipAtATimeAfterALongPause()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");
        Pilot.Fly(console, 3, Aim.Gates);
        console.Run("press PauseButton");
        // Stays paused for 40 seconds before resuming.
        console.Run("wait 40");
        console.Run("press PauseButton");
        AudioSource[] music = InGameMusicManager.current.audioSourceArray;
        // The check runs on every frame of the 30 seconds and never ends the flight early: at most
        // one source may play at a time.
        Pilot.Fly(console, 30, Aim.Gates, () =>
        {
            Assert.True(Array.FindAll(music, source => source.isPlaying).Length <= 1);
            return false;
        });
    }
}
