/*
 * Plays each of the game's features from a freshly started app and checks what a player would see.
 * Each test calls Game.Start, which resets the engine, seeds Random with 1 unless told otherwise
 * and gives the app its own save folder. The test then drives the app with console commands
 * (press, touch, move, drag, release, wait) and with Pilot.Fly, which steers toward gates or walls
 * until its condition holds or its limit runs out, and returns whether the condition was met.
 * Checks read the text console.Show renders, compare console.Look before and after to tell whether
 * the view moved, and read private fields of the game's singletons by name through Game.Get.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// One test per job of the game, each played from the start of the app as a player plays it.
/// </summary>
public class JobTests : IDisposable
{
    // No script of the game may throw during a test.
    public void Dispose()
    {
        // xUnit builds a new instance for each test and disposes it afterwards, so this runs once
        // per test. Game.Start zeroes the count, so only exceptions after the test's last start
        // are counted.
        Assert.Equal(0, EngineHost.ExceptionCount);
    }

    [Fact]
    public void StartShowsTheModeLevelsRulesAndAvatars()
    {
        // The colours are the hex the console prints: 33E5FF marks a playable level, 666666 a
        // locked level, an inactive rule or a locked avatar, 33CC4C an active rule, and FFCC00 the
        // chosen avatar.
        GameConsole console = Game.Start();
        string screen = console.Show();
        string nl = Environment.NewLine;

        Assert.Contains("GameModeName_TMP: \"CLASSIC\"", screen);
        Assert.Contains("Level_1: button #33E5FF" + nl + "  LevelNumberLabel_TMP: \"1\"", screen);
        Assert.Contains("Level_2: button #666666" + nl + "  Locker: \"LOCKED\"", screen);
        Assert.Contains("Rule_0_image: MissGates #33CC4C", screen);
        Assert.Contains("Rule_1_image: SnappedSteering #666666", screen);
        Assert.Contains("Bolt: button #FFCC00", screen);
        Assert.Contains("Nova: button #666666" + nl + "  AvatarIcon: QuestionMark", screen);

        // HARDCORE swaps which rule is lit, and its own Level_3 is still locked.
        console.Run("press NextGameMode");
        screen = console.Show();
        Assert.Contains("GameModeName_TMP: \"HARDCORE\"", screen);
        Assert.Contains("Rule_0_image: MissGates #666666", screen);
        Assert.Contains("Rule_1_image: SnappedSteering #33CC4C", screen);
        Assert.Contains("Level_3: button #666666", screen);
    }

    [Fact]
    public void ChosenAvatarIsMarkedAndPlaysTheNextRun()
    {
        GameConsole console = Game.Start();

        // Nova is locked, so pressing it after Spark leaves Spark chosen, and Bolt loses its
        // coloured button line.
        console.Run("press Spark");
        console.Run("press Nova");
        string screen = console.Show();

        Assert.Contains("Spark: button #FFCC00", screen);
        Assert.DoesNotContain("Bolt: button #", screen);
        Assert.Contains("Nova: button #666666", screen);
        console.Run("press PlayEndless");
        // The run's avatar is a clone of Spark's model, with Spark's texture.
        Assert.Contains("avatar Model_Spark(Clone) (Spark_TextureA)", console.Show());
    }

    [Fact]
    public void FirstSlideStartsTheRunAndTheTimerStartsAtStart()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");

        // Speed 0.00 shows that the run has not started while the ready screen waits for a slide.
        string ready = console.Show();
        Assert.Contains("SlideToPlay: \"SLIDE TO PLAY\"", ready);
        Assert.Contains("speed 0.00", ready);
        Assert.Contains("playing: SlideToPlayLoop", ready);
        // Something on the ready screen switches its hidden state within 0.35 s, so the flag read
        // before the wait and the flag read after it must differ.
        bool hidden = ready.Contains(") hidden,");
        console.Run("wait 0.35");
        Assert.NotEqual(hidden, console.Show().Contains(") hidden,"));

        string look = console.Look();
        // A drag of zero length is the first slide. It starts the run without turning the tube.
        console.Run("drag 0 0");
        string started = console.Show();
        Assert.DoesNotContain("SLIDE TO PLAY", started);
        Assert.Contains("BoltScore_TMP: \"0\"", started);
        // Once started, the run goes at 1.60 and the timer is still at zero.
        Assert.Contains("speed 1.60", started);
        Assert.Contains("time 00:00.0", started);
        Assert.NotEqual(look, console.Look());
        console.Run("wait 1");
        // The pattern needs a music source name followed by its track clip.
        Assert.Matches("playing: Music. \\(Track", console.Show());
        // The START section was 0.6 up: about 0.3 s of the run went by before it.
        Assert.InRange(Game.Seconds, 0.7, 0.95);
    }

    [Fact]
    public void SlidesTurnTheTubeAndTheAvatar()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");
        // The start angle is read once and used again after the HARDCORE restart below, so those
        // checks rely on a fresh start with seed 1 giving the same angle.
        float start = MainCylinderController.current.GetRotation();

        // CLASSIC: free steering with ski controls, by finger and by mouse
        console.Run("touch 540 960");
        console.Run("move 648 960");
        // 108 px on a 1080 px wide screen, at 380° for each screen width: 108 × 380 / 1080 = 38°.
        AssertTurned(start + 108f * 380f / 1080f);
        string turning = console.Show();
        // While a finger is down the avatar tilts and the speed drops from 1.60 to 1.00. Half a
        // second after the finger lifts, both are back.
        Assert.Contains("tilt -40°", turning);
        Assert.Contains("speed 1.00", turning);
        console.Run("release");
        console.Run("wait 0.5");
        Assert.Contains("tilt +0°", console.Show());
        Assert.Contains("speed 1.60", console.Show());
        console.Run("drag -216 0");
        // −216 px is −76°, so the tube ends at 38 − 76 = −38° from the start.
        AssertTurned(start + 108f * 380f / 1080f - 216f * 380f / 1080f);

        // A finger held fills the turbo (0.3 a second); lifting it adds the turbo to the speed
        Pilot.Fly(console, 3, Aim.Gates);
        console.Run("release");
        console.Run("wait 0.1");
        // At 0.3 a second, the accepted 0.5 to 0.7 of turbo is about 1.7 to 2.3 s of holding. The
        // value is read 0.1 s after the lift.
        Assert.InRange(Game.Get<float>(MainCylinderController.current, "TurboSpeedToAdd"), 0.5f, 0.7f);

        // HARDCORE: snapped and inverted, one 22.5° step a touch whatever its length, yaw instead of tilt
        console = Game.Start();
        console.Run("press NextGameMode");
        console.Run("press PlayEndless");
        // The drag goes right, yet the check expects −22.5°: steering is inverted, and each touch
        // is one step.
        console.Run("drag 100 0");
        console.Run("wait 0.1");
        AssertTurned(start - 22.5f);
        console.Run("drag 400 0");
        // During the long drag the avatar yaws instead of tilting. The step shows in the tube
        // after the 0.1 s wait, and it is still one step, not four.
        Assert.Matches("yaw \\+[1-9]\\d*°, tilt \\+0°", console.Show());
        console.Run("wait 0.1");
        AssertTurned(start - 45f);
        console.Run("drag -100 0");
        console.Run("wait 0.1");
        // A leftward touch steps back by +22.5°, which is −22.5° overall.
        AssertTurned(start - 22.5f);
    }

    [Fact]
    public void GateTakenCountsAndGateMissedCosts()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");
        // Fly stops on the frame the first gate counts. The pop-up, slider and energy bar are read
        // 0.1 s later.
        Pilot.Fly(console, 10, Aim.Gates, () => Game.Gates == 1);
        console.Run("wait 0.1");
        string taken = console.Show();
        Assert.Contains("BoltScore_TMP: \"1\"", taken);
        Assert.Contains("pop-ups +1", taken);
        // 1/4 is one gate of the four that make up a sector.
        Assert.Contains("LevelCompletitionSlider: 1/4", taken);
        // The asserted fills fit a bar that holds 50 charge: a charge of 7 shows 0.14 further
        // down.
        Assert.Contains("EnergySliderImage: fill 0.02", taken);
        // Each gate adds 0.01 to the speed, compared to 3 decimals.
        Assert.Equal(0.01f, Game.Get<float>(MainCylinderController.current, "FlagAddedSpeed"), 3);

        Pilot.Fly(console, 10, Aim.MissGates, () => console.Show().Contains("MISSED GATE"));
        string missed = console.Show();
        // In CLASSIC a miss empties the energy, ends the combo and slows the run, but the score
        // stays and the run goes on.
        Assert.Contains("vignette on", missed);
        Assert.Contains("EnergySliderImage: fill 0.00", missed);
        Assert.DoesNotContain("ComboChainNumberText_TMP", missed);
        Assert.Equal(0.7f, Game.Get<float>(MainCylinderController.current, "penaltySpeed"), 1);
        Assert.Contains("BoltScore_TMP: \"1\"", missed);
        Assert.False(GameSceneController.current.isGameOver);

        // HARDCORE can't miss gates: on a seed whose first gate comes after the start's invulnerable
        // second, steps turn that gate out of the way
        Pilot.Item gate = new Pilot.Item();
        // Tries seeds 1 to 49. The search takes the first item, in Pilot.Ahead's order, that is a
        // gate or lies more than 2 up, and stops when that item is a gate beyond 2.5. If no seed
        // fits, the last one is kept.
        for (int seed = 1; seed < 50 && !(gate.IsGate && gate.Up > 2.5f); seed++)
        {
            console = Game.Start(seed);
            console.Run("press NextGameMode");
            console.Run("press PlayEndless");
            gate = Pilot.Ahead(console).Find(item => item.IsGate || item.Up > 2f);
        }
        // Each 100 px drag is one 22.5° step. The loop stops once the gate's angle is more than
        // half its opening plus 3° away, or after 8 steps (180°).
        for (int step = 0; step < 8 && Mathf.Abs(gate.Angle) < gate.Opening / 2f + 3f; step++)
        {
            console.Run("drag 100 0");
            console.Run("wait 0.05");
            gate = Pilot.Ahead(console).Find(item => item.IsGate);
        }
        console.Run("drag 0 0");
        // Steps single frames, at most 300, until the miss pauses the game. In HARDCORE the miss
        // ends the run, and the results follow a second later.
        for (int frame = 0; frame < 300 && !GameSceneController.current.isGamePaused; frame++)
        {
            EngineHost.Step();
        }
        Assert.Contains("MISSED GATE", console.Show());
        Assert.True(GameSceneController.current.isGameOver);
        console.Run("wait 1");
        Assert.Contains("[GameOverCanvas]", console.Show());
    }

    [Fact]
    public void EveryFifthGateInARowGivesACombo()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");

        // Fly stops at exactly 10 gates. The 0.3 s wait lets the second combo's pop-up appear.
        Pilot.Fly(console, 20, Aim.Gates, () => Game.Gates == 10);
        console.Run("wait 0.3");

        // 10 gates, then the bonus of combo 1 and of combo 2
        string screen = console.Show();
        // 13 = 10 gates + 1 for the combo at gate 5 + 2 for the combo at gate 10.
        Assert.Contains("BoltScore_TMP: \"13\"", screen);
        Assert.Contains("ComboChainNumberText_TMP: \"10\"", screen);
        Assert.Contains("MoraleText_TMP: \"NICE\"", screen);
        Assert.Matches("pop-ups .*\\+2", screen);
        // Two combos have been reached, and the longest chain in this session is all 10 gates.
        Assert.Equal(2, InGameCommentaryActionSystem.current.ComboIndex);
        Assert.Equal(10, InGameCommentaryActionSystem.current.MaxComboInThisSession);
    }

    [Fact]
    public void NearMissSlowsTimeAndWallEndsTheRun()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");

        float energy = 0f;
        // The condition runs every frame. Until time slows to exactly 0.35, it keeps the latest
        // EnergyCharge, so energy holds the charge from the frame before the near miss.
        Assert.True(Pilot.Fly(console, 30, Aim.GrazeWalls, () =>
        {
            bool nearMissed = Time.timeScale == 0.35f;
            energy = nearMissed ? energy : Game.Get<float>(Game.Hud, "EnergyCharge");
            return nearMissed;
        }));
        string nearMiss = console.Show();
        Assert.Matches("GeneralHazardText_TMP: \"(CLOSE ONE!|WHOA!|NEAR MISS!)\"", nearMiss);
        // The near miss adds exactly 2 charge.
        Assert.Equal(energy + 2f, Game.Get<float>(Game.Hud, "EnergyCharge"));
        Assert.Matches("effects .*HitParticle", nearMiss);
        console.Run("wait 0.5");
        // Half a second later, time runs at full speed again.
        Assert.Equal(1f, Time.timeScale);

        Pilot.Fly(console, 60, Aim.Walls);
        // Flying into the walls leaves the game paused on the crash.
        Assert.True(GameSceneController.current.isGamePaused);
        Camera camera = Game.Get<Camera>(GameSceneController.current, "mMainCamera");
        // The camera's position is read before the wait, and after 0.1 s the crash must have moved
        // it.
        Vector3 cameraAt = camera.transform.localPosition;
        console.Run("wait 0.1");
        string crash = console.Show();
        Assert.Contains(") hidden,", crash);
        Assert.Contains("ExplosionSound", crash);
        Assert.Matches("effects .*ExplosionParticle", crash);
        Assert.Contains("PauseButton: button (disabled)", crash);
        Assert.NotEqual(cameraAt, camera.transform.localPosition);
    }

    [Fact]
    public void ShockWaveClearsTheWayAhead()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");

        // A charge of 7 arms the shock wave: 0.14 is 7 of 50, and the bar turns #FFCC00.
        Pilot.Fly(console, 20, Aim.Gates, () => Game.Get<float>(Game.Hud, "EnergyCharge") >= 7f);
        string ready = console.Show();
        Assert.Contains("ShockwaveText_TMP: \"SHOCK WAVE READY\"", ready);
        Assert.Contains("EnergyCharge_A", ready);
        Assert.Contains("EnergySliderImage: fill 0.14 #FFCC00", ready);

        // Fly stops once a gate is between 0.5 and 1.5 ahead, so the wave fired on release has a
        // gate to clear.
        Assert.True(Pilot.Fly(console, 5, Aim.Gates, () => Pilot.Ahead(console).Exists(item => item.IsGate && item.Up > 0.5f && item.Up < 1.5f)));
        int gates = Game.Gates;
        int bolts = Game.Hud.GetTotalBolts();
        float speed = MainCylinderController.current.GetCylinderSpeed();
        // Lifting the held finger fires the shock wave: the charge icon goes and the speed jumps
        // by more than 1.
        console.Run("release");
        console.Run("wait 0.1");
        string released = console.Show();
        Assert.DoesNotContain("EnergyCharge_A", released);
        Assert.True(MainCylinderController.current.GetCylinderSpeed() > speed + 1f);
        // Nothing ahead is left between 0 and 1.5 up. Each gate the wave took counts, and each
        // adds one bolt: bolts + (gates now − gates before).
        Assert.True(Pilot.Ahead(console).TrueForAll(item => item.Up < 0f || item.Up > 1.5f));
        Assert.True(Game.Gates > gates);
        Assert.Equal(bolts + Game.Gates - gates, Game.Hud.GetTotalBolts());
        console.Run("wait 1.5");
        // After another 1.5 s the impulse from the wave has dropped back to 0.
        Assert.Equal(0f, MainCylinderController.current.EnergyDischargeImpulseSpeed);
    }

    [Fact]
    public void GatesMoveTheRunToItsNextSettings()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");
        Pilot.Fly(console, 20, Aim.Gates, () => Game.Gates == 4);

        // Endless: the difficulty system picks from its first window, 1..2
        int index = Game.Get<int>(GameModeManager.current, "GenerativeSettingsListCurrentIndex");
        // The index is a private field, read by name.
        Assert.InRange(index, 1, 2);
        GenerativeModelSettings_SO settings = GameModeManager.current.GenerativeSettingsList.GenerativeSettingsList[index];
        // Same, not Equal: the current setting must be that very list entry.
        Assert.Same(settings, GameModeManager.current.CurrentGenerativeSetting);
        Assert.Contains("SectorLabel_TMP: \"SECTOR: 1\"", console.Show());
        // 2.1 s covers the longest tween, the wire colour's 2 s. After it, speed, colour and bend
        // equal the setting's values.
        Pilot.Fly(console, 2.1f, Aim.Gates);
        Assert.Equal(settings.AvatarDefaultSpeed, Game.Get<float>(MainCylinderController.current, "normalSpeed"), 3);
        Material helix = Game.Get<Material>(HelixColorManager.current, "CylinderSectionMaterial");
        Assert.Equal(settings.HelixColors.WireColor, helix.GetColor("_V_WIRE_Color"));
        Assert.Contains("bend " + settings.bend_x.ToString("F2") + "/" + settings.bend_y.ToString("F2"), console.Show());

        // Normal: the level's settings in order
        console = Game.Start();
        console.Run("press Level_1");
        Pilot.Fly(console, 20, Aim.Gates, () => Game.Gates == 4);
        // In a level, the fourth gate moves to entry 1, the next one in order.
        Assert.Same(GameModeManager.current.GenerativeSettingsList.GenerativeSettingsList[1], GameModeManager.current.CurrentGenerativeSetting);
        string level = console.Show();
        Assert.Contains("SectorLabel_TMP: \"LEVEL: 1\"", level);
        Assert.Contains("LevelCompletitionSlider: 4/9", level);
    }

    [Fact]
    public void PauseFreezesTheRunUntilPressedAgain()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");
        Pilot.Fly(console, 3, Aim.Gates);
        // Release lifts any finger Fly left down before the pause is pressed.
        console.Run("release");

        console.Run("press PauseButton");
        string paused = console.Show();
        Assert.Contains("Paused: \"PAUSED\"", paused);
        Assert.Matches("Music. \\(Track.\\) paused", paused);
        string look = console.Look();
        double seconds = Game.Seconds;
        // While paused, the touch panel is off the screen. The drag is refused with this reply and
        // does not turn the tube.
        Assert.Equal("the touch panel is not on the screen", console.Run("drag 200 0"));
        console.Run("wait 1");
        // After a second of pause, the view and the timer must be exactly unchanged.
        Assert.Equal(look, console.Look());
        Assert.Equal(seconds, Game.Seconds);

        console.Run("press PauseButton");
        console.Run("wait 0.5");
        string resumed = console.Show();
        Assert.DoesNotContain("PAUSED", resumed);
        // A comma or the end of the text must follow the clip name directly, so the "paused" mark
        // is gone.
        Assert.Matches("Music. \\(Track.\\)(,|$)", resumed);
        Assert.NotEqual(look, console.Look());
        Assert.True(Game.Seconds > seconds);

        console.Run("press PauseButton");
        // Pause, then Home, leads back to the main menu, which is on CLASSIC.
        console.Run("press Home");
        Assert.Contains("GameModeName_TMP: \"CLASSIC\"", console.Show());
    }

    [Fact]
    public void ReviveWithBoltsRewindsToTheReadyScreen()
    {
        GameConsole console = Game.Start();
        // 350 bolts: the revive costs 300 (the offer shows it), which leaves 50.
        MyDataManager.playerResources.UpdateResource_0(350);
        console.Run("press PlayEndless");
        Pilot.Fly(console, 20, Aim.Gates, () => Game.Seconds > 5.5);
        Pilot.Fly(console, 60, Aim.Walls);
        console.Run("release");
        Assert.True(GameSceneController.current.isGamePaused);
        // After the crash the game is paused, with time slowed below 1.
        Assert.True(Time.timeScale < 1f);
        // The first item ahead at the crash is kept, with its height, to find it again after the
        // rewind.
        float wallUp = Pilot.Ahead(console)[0].Up;
        double seconds = Game.Seconds;

        console.Run("wait 2");
        string offer = console.Show();
        // Two seconds after the crash, the offer counts down from 5 and shows the third life as
        // green.
        Assert.Contains("CountDownTime_TMP: \"5\"", offer);
        Assert.Contains("Life3: #33CC4C", offer);
        Assert.Contains("ReviveWithBolt_Button: button", offer);
        Assert.Contains("ReviveWithBoltValueText_TMP: \"300\"", offer);
        console.Run("press ReviveWithAds_Button");
        Assert.Contains("ReviveWithAds_Button: button (disabled)", console.Show());
        console.Run("wait 5");
        // The ad button is disabled on press and is back after 5 s. The pattern wants "button"
        // followed directly by the line end, with no "(disabled)".
        Assert.Matches("ReviveWithAds_Button: button\\r?\\n", console.Show());

        console.Run("press ReviveWithBolt_Button");
        Assert.Equal(50, MyDataManager.playerResources.GetResource_0());
        // The 50 is also in PlayerResources.json, in this app's own save folder, read back through
        // JsonUtility.
        Assert.Equal(50, JsonUtility.FromJson<PlayerResources>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerResources.json"))).GetResource_0());
        console.Run("wait 2");
        string ready = console.Show();
        Assert.DoesNotContain("[ReviveCanvas]", ready);
        Assert.Contains("SlideToPlay: \"SLIDE TO PLAY\"", ready);
        // Items that were behind come back up too: the wall is the first one above where it was.
        Assert.Equal(wallUp + 2f, Pilot.Ahead(console).Find(item => !item.IsGate && item.Up > wallUp + 1.5f).Up, 1);

        console.Run("drag 0 0");
        console.Run("wait 0.5");
        // After the first slide from the revived ready screen, the timer runs again from where it
        // stopped, and the run moves faster than 1.
        Assert.True(Game.Seconds > seconds);
        Assert.True(MainCylinderController.current.GetCylinderSpeed() > 1f);
    }

    [Fact]
    public void EndlessResultsCountUpSaveAndLeadOn()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");
        Pilot.Fly(console, 20, Aim.Gates, () => Game.Gates == 6);
        // Game.Crash stops on the frame the results come up, so the counted score still reads 0.
        Game.Crash(console);

        // 6 gates and the first combo's bonus, counted up from 0
        Assert.Contains("BoltsScore_TMP: \"0\"", console.Show());
        int shown = 0;
        int changes = 0;
        // 120 waits of 0.0167 s, about 2 s. The shown score may never fall, and it must change
        // more than twice, so it is counted up, not set in one jump.
        for (int frame = 0; frame < 120; frame++)
        {
            console.Run("wait 0.0167");
            int now = int.Parse(System.Text.RegularExpressions.Regex.Match(console.Show(), "BoltsScore_TMP: \"(\\d+)\"").Groups[1].Value);
            Assert.True(now >= shown);
            changes += now > shown ? 1 : 0;
            shown = now;
        }
        // 7 = 6 gates + 1. It is also the first high score, and the saved bolt total, since the
        // app started with none.
        Assert.Equal(7, shown);
        Assert.True(changes > 2);
        string results = console.Show();
        string nl = Environment.NewLine;
        Assert.Contains("BestScore_TMP: \"HIGHSCORE: 7\"", results);
        Assert.Contains("Label_TMP: \"Sectors\"" + nl + "Value_TMP: \"1\"", results);
        Assert.Contains("Label_TMP: \"Gates\"" + nl + "Value_TMP: \"6\"", results);
        Assert.Contains("Label_TMP: \"MaxCombo\"" + nl + "Value_TMP: \"6\"", results);
        Assert.Contains("Label_TMP: \"Time\"" + nl + "Value_TMP: \"" + GameTimerManager.current.GetTime().ToString("mm\\:ss") + "\"", results);
        Assert.DoesNotContain("BEST", results);
        Assert.Equal(7, ArcadeScoreManager.current.GetHighScore("CLASSIC", GameMode.Endless, -1).score);
        Assert.Equal(7, MyDataManager.playerResources.GetResource_0());

        // An empty reply means the press went through, yet the results screen stays exactly as it
        // was.
        Assert.Equal("", console.Run("press Leaderboards"));
        Assert.Equal(results, console.Show());
        console.Run("press Retry_Button");
        Assert.Contains("SlideToPlay: \"SLIDE TO PLAY\"", console.Show());
        // Retry begins a new run on the ready screen, with the bolts back at 0.
        Assert.Equal(0, Game.Hud.GetTotalBolts());
        Game.Crash(console);
        console.Run("press Back");
        Assert.Contains("GameModeName_TMP: \"CLASSIC\"", console.Show());
    }

    [Fact]
    public void LevelEndGivesStarsSavesAndLeadsToTheNextLevel()
    {
        GameConsole console = Game.Start();
        console.Run("press Level_1");
        // Flies with a limit of 60 until the level's end is reached.
        Assert.True(Pilot.Fly(console, 60, Aim.Gates, () => GameSceneController.current.hasReachedTheEndPrefab));
        console.Run("release");
        string end = console.Show();
        Assert.Contains("LevelCompletedFX", end);
        Assert.Contains("ConfettiSound", end);

        // The run's gates also complete the challenge: its window comes first.
        console.Run("wait 1.1");
        // After 1.1 s, Continue closes the challenge window that came first.
        console.Run("press Continue");
        console.Run("wait 1");
        string results = console.Show();
        string nl = Environment.NewLine;
        Assert.Contains("GameModeName_TMP: \"LEVEL 1\"", results);
        Assert.Contains("Star_3: #FFCC00", results);
        Assert.Contains("LevelCompletitionPercentageLabel_TMP: \"100%\"", results);
        Assert.Contains("LevelCompletitionLabel_TMP: \"COMPLETED\"", results);
        // The level's gates show as taken / 8.
        Assert.Contains("Label_TMP: \"Gates\"" + nl + "Value_TMP: \"" + Game.Gates + "/8\"", results);
        Assert.Contains("Label_TMP: \"Score\"", results);
        // Level index 0 is Level_1, and its saved record holds three stars.
        Assert.Equal(3, ArcadeScoreManager.current.GetHighScore("CLASSIC", GameMode.Normal, 0).levelStars);

        console.Run("press PlayNextLevel_Button");
        console.Run("drag 0 0");
        Assert.Contains("SectorLabel_TMP: \"LEVEL: 2\"", console.Show());
        console.Run("press PauseButton");
        console.Run("press Home");
        string main = console.Show();
        // Back at the menu, Level_1 is green with three stars, Level_2 is open and Level_3 is
        // still grey.
        Assert.Contains("Level_1: button #33CC4C" + nl + "  LevelNumberLabel_TMP: \"1\"" + nl + "  StarsContainerImage: Stars_3", main);
        Assert.Contains("Level_2: button #33E5FF", main);
        Assert.Contains("Level_3: button #666666", main);

        // Played again and finished faster: the level's own record is read, so the time is a best.
        double firstSeconds = ArcadeScoreManager.current.GetHighScore("CLASSIC", GameMode.Normal, 0).levelTime.TotalSeconds;
        // firstSeconds is the saved time of the first run. The replay must beat it, and the
        // results then mark the time with "BEST".
        console.Run("press Level_1");
        Assert.True(Pilot.Fly(console, 60, Aim.Gates, () => GameSceneController.current.hasReachedTheEndPrefab));
        console.Run("release");
        console.Run("wait 1");
        Assert.True(Game.Seconds < firstSeconds);
        Assert.Matches("Label_TMP: \"Time\"" + nl + "Value_TMP: \"[0-9:]+\"" + nl + "Best: \"BEST\"", console.Show());
    }

    [Fact]
    public void ChallengeGetsTheRunAndShowsWhenCompleted()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");
        // The dictionary is fetched once. The checks after 12 gates read this same object.
        Dictionary<HyperChallengeTrackedParameter, int> tracked = Game.Get<Dictionary<HyperChallengeTrackedParameter, int>>(HyperChallengeSystemGeneralManager.current, "SessionTrackedParams");
        Assert.Equal(0, tracked[HyperChallengeTrackedParameter.Gates]);

        Pilot.Fly(console, 30, Aim.Gates, () => Game.Gates == 12);
        console.Run("press PauseButton");
        Assert.Equal(12, tracked[HyperChallengeTrackedParameter.Gates]);
        // The tracked score equals the bolts on the HUD, and the tracked combo is the full 12-gate
        // chain.
        Assert.Equal(Game.Hud.GetTotalBolts(), tracked[HyperChallengeTrackedParameter.Score]);
        Assert.Equal(12, tracked[HyperChallengeTrackedParameter.Combo]);
        // With 12 gates taken, the challenge is not yet complete. After the crash, its window
        // shows it completed.
        Assert.False(HyperChallengeSystemGeneralManager.current.GetChallengeStatusInfo().isCompleted);
        console.Run("press PauseButton");

        Game.Crash(console);
        string challenge = console.Show();
        Assert.Contains("Title: \"CHALLENGE COMPLETED\"", challenge);
        Assert.Contains("ChallengeDescription_TMP: \"Take 12 gates in one run\"", challenge);
        // The challenge window replaces the results. They appear only after Continue.
        Assert.DoesNotContain("BoltsScore_TMP", challenge);
        console.Run("press Continue");
        console.Run("wait 2");
        string results = console.Show();
        Assert.DoesNotContain("CHALLENGE COMPLETED", results);
        Assert.Contains("BoltsScore_TMP: \"" + Game.Hud.GetTotalBolts() + "\"", results);
    }

    [Fact]
    public void FirstLevelTipsPauseTheRunUntilClosed()
    {
        GameConsole console = Game.Start();
        console.Run("press Level_1");
        // Restarted on the ready screen, as after a lost run: only one tip check may go on.
        GameSceneController.current.RE_StartGame_BTN();

        // Fly stops when a tip shows. The first tip comes between 2.0 and 3.1 s of run time.
        Assert.True(Pilot.Fly(console, 10, Aim.Gates, Pilot.TipShown));
        console.Run("release");
        Assert.InRange(Game.Seconds, 2.0, 3.1);
        string tip = console.Show();
        Assert.Contains("TipDescription_TMP: \"Slide left and right to turn the tube\"", tip);
        // The close button starts disabled and the view is frozen. Pressing the button is refused
        // with this reply.
        Assert.Contains("CloseTipBTN: button (disabled)", tip);
        string look = console.Look();
        console.Run("wait 0.2");
        Assert.Equal(look, console.Look());
        Assert.Equal("CloseTipBTN is disabled", console.Run("press CloseTipBTN"));
        // The log is captured for the next second, and it must not mention CheckForTipCycle.
        StringWriter log = new StringWriter();
        EngineHost.LogWriter = log;
        console.Run("wait 1");
        Assert.DoesNotContain("CheckForTipCycle", log.ToString());
        // After 1.2 s the button works: an empty reply, the tip is gone, and 0.2 s later the view
        // moves again.
        Assert.Equal("", console.Run("press CloseTipBTN"));
        Assert.False(Pilot.TipShown());
        console.Run("wait 0.2");
        Assert.NotEqual(look, console.Look());

        Assert.True(Pilot.Fly(console, 10, Aim.Gates, Pilot.TipShown));
        // The second tip comes between 7.0 and 8.1 s.
        Assert.InRange(Game.Seconds, 7.0, 8.1);
        Assert.Contains("TipDescription_TMP: \"Go through the openings of the gates\"", console.Show());
    }

    [Fact]
    public void MusicPlaysClipsBackToBackAndFollowsTheGame()
    {
        GameConsole console = Game.Start();
        console.Run("press PlayEndless");
        AudioSource[] music = InGameMusicManager.current.audioSourceArray;

        // Clips of 24 to 30 s: one plays at a time, the next one starts as the first one ends.
        AudioSource playing = null;
        int silentFrames = 0;
        // Checked every frame: never two sources playing at once, and at most one silent frame
        // between clips. The condition is met on the frame a different source starts.
        bool next = Pilot.Fly(console, 40, Aim.Gates, () =>
        {
            AudioSource now = Array.Find(music, source => source.isPlaying);
            Assert.True(Array.FindAll(music, source => source.isPlaying).Length <= 1);
            silentFrames = now == null && playing != null ? silentFrames + 1 : 0;
            Assert.True(silentFrames <= 1);
            bool changed = now != null && playing != null && now != playing;
            playing = now ?? playing;
            return changed;
        });
        Assert.True(next);
        // The first switch comes 23 to 31 s into the timer.
        Assert.InRange(Game.Seconds, 23.0, 31.0);

        console.Run("press PauseButton");
        float time = playing.time;
        console.Run("wait 1");
        // A paused source keeps its play position. It moves on once the game resumes.
        Assert.Equal(time, playing.time);
        Assert.Contains(playing.gameObject.name + " (" + playing.clip.name + ") paused", console.Show());
        console.Run("press PauseButton");
        console.Run("wait 0.5");
        Assert.True(playing.time > time);

        Game.Crash(console);
        // After the crash, no music source plays.
        Assert.False(Array.Exists(music, source => source.isPlaying));
    }

    [Fact]
    public void SceneVisualsFitTheScreenAndFollowTheRun()
    {
        GameConsole console = Game.Start();
        // The 720×1280 screen holds only while PlayEndless builds the run. The finally block puts
        // 1080×1920 back even if the press throws.
        EngineHost.SetScreen(720, 1280);
        try
        {
            console.Run("press PlayEndless");
        }
        finally
        {
            EngineHost.SetScreen(1080, 1920);
        }
        Camera camera = Game.Get<Camera>(GameSceneController.current, "mMainCamera");
        // The target texture is three quarters of the screen: 720 × 0.75 = 540 and 1280 × 0.75 =
        // 960.
        Assert.Equal(540, camera.targetTexture.width);
        Assert.Equal(960, camera.targetTexture.height);
        Transform quad = EngineHost.RootObjects().Find(root => root.name == "GamePage").GetComponentsInChildren<BackgroundQuadFillManager>()[0].transform;
        // The background quad sits 0.01 inside the far clip plane, on the view axis. Its height is
        // the view's height there, 2·tan(fov/2)·distance, and its width is that height times
        // 720/1280.
        float distance = camera.farClipPlane - 0.01f;
        float height = 2f * Mathf.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2f) * distance;
        Assert.True((camera.transform.position + camera.transform.forward * distance - quad.position).magnitude < 0.01f);
        Assert.Equal(height, quad.localScale.y, 2);
        Assert.Equal(height * 720f / 1280f, quad.localScale.x, 2);

        // The colours (2 s for the wire) and the bend (1 s) tween to the next settings, and stop while paused.
        Material helix = Game.Get<Material>(HelixColorManager.current, "CylinderSectionMaterial");
        VacuumShaders.CurvedWorld.CurvedWorld_Controller bend = Game.Get<VacuumShaders.CurvedWorld.CurvedWorld_Controller>(CurvedWorldAnimationGeneralManager.current, "mCurvedWorld_Controller");
        Color wire = helix.GetColor("_V_WIRE_Color");
        Pilot.Fly(console, 20, Aim.Gates, () => Game.Gates == 4);
        HelixColorObject colors = GameModeManager.current.CurrentGenerativeSetting.HelixColors;
        float bendTo = GameModeManager.current.CurrentGenerativeSetting.bend_x;
        // Half a second in, the wire colour is neither the old nor the new value. The bend's size
        // is at least 0.2 away from 0 and from the target's size.
        Pilot.Fly(console, 0.5f, Aim.Gates);
        console.Run("press PauseButton");
        Color wireNow = helix.GetColor("_V_WIRE_Color");
        float bendNow = bend._V_CW_Bend_X;
        Assert.NotEqual(wire, wireNow);
        Assert.NotEqual(colors.WireColor, wireNow);
        Assert.InRange(Mathf.Abs(bendNow), 0.2f, Mathf.Abs(bendTo) - 0.2f);
        // A second of pause leaves both values exactly where they were.
        console.Run("wait 1");
        Assert.Equal(wireNow, helix.GetColor("_V_WIRE_Color"));
        Assert.Equal(bendNow, bend._V_CW_Bend_X);
        console.Run("press PauseButton");
        // Two more seconds finish both tweens, so the values equal the settings exactly.
        Pilot.Fly(console, 2, Aim.Gates);
        Assert.Equal(colors.WireColor, helix.GetColor("_V_WIRE_Color"));
        Assert.Equal(colors.SolidColor, helix.GetColor("_Color"));
        Assert.Equal(bendTo, bend._V_CW_Bend_X);

        // The vignette flashes on a miss, then goes off.
        Pilot.Fly(console, 10, Aim.MissGates, () => console.Show().Contains("vignette on"));
        // 0.3 s after the vignette came on, it is off again.
        console.Run("wait 0.3");
        Assert.Contains("vignette off", console.Show());
    }

    private static void AssertTurned(float degrees)
    {
        // Mathf.DeltaAngle gives the shortest signed difference, so angles a full turn apart
        // match. The comparison is to one decimal.
        Assert.Equal(0f, Mathf.DeltaAngle(degrees, MainCylinderController.current.GetRotation()), 1);
    }
}
