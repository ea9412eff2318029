/*
 * Plays the ParkingLot track through its round, car spawner and effects, moving the clock with
 * Game.Wait and reading back the car, the UI and the save. A round opens through Open with
 * ScoreListener. The tests then write the car controller's drift fields or brake input, or set the
 * round's time and score directly, and check the result some seconds later. The default round
 * lasts 180 seconds, while checkpoint mode starts at 60 and adds 10 per checkpoint taken. Save
 * keys that the menu writes, such as "1_POWER", are seeded here to check that the track spawner
 * reads them.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrackTests : Scene
{
    static RCC_CarControllerV3 Car { get { return Find<RCC_CarControllerV3>(); } }

    /// <summary>
    /// Marks the car as drifting at the given speed and angle by writing the controller's fields;
    /// the round reads them as the clock moves.
    /// </summary>
    static void Drift(float speed, float angle)
    {
        Car.driftingNow = true;
        Car.speed = speed;
        Car.driftAngle = angle;
    }

    [Fact]
    public void TheSavedCar_SpawnsWithItsUpgradesPaintAndNightLights()
    {
        // Car 1 with stage 2, power 600, weight stage 3, rim 1, green paint, night and tilt
        // steering; the extra half second lets the spawn finish.
        Open<CarSpawner>("ParkingLot", "CARINDEX", 1, "1_STAGEINDEX", 2, "1_POWER", 600, "1_WEIGHTINDEX", 3, "1_FRONTCAMBER", -4f, "1_REARCAMBER", -2f,
            "1_FRONTOFFSET", 0.05f, "1_SUSPENSIONHEIGHT", 0.15f, "1_RIMINDEX", 1, "1_CARCOLOR_R", 0f, "1_CARCOLOR_G", 0.7f, "1_CARCOLOR_B", 0f, "ISNIGHT", 1, "CONTROL_TYPE", 1);
        Game.Wait(0.5f);

        RCC_CarControllerV3 car = Car;
        Assert.Equal("Coupe (Clone)", car.name);
        Assert.True(car.useTurbo && car.useExhaustFlame && car.lowBeamHeadLightsOn);
        // The saved power of 600 becomes the engine torque, and weight stage 3 gives a mass of 875
        // and the roll cage.
        Assert.Equal(600f, car.engineTorque);
        Assert.Equal(875f, car.GetComponent<Rigidbody>().mass, 2);
        Assert.True(GameObject.Find("rollcage").GetComponent<MeshRenderer>().enabled);
        Assert.Equal(-2f, Wheel("RR").GetComponent<RCC_WheelCollider>().camber);
        // A front offset of 0.05 puts the front-right collider at x 0.85 and moves the brake disc
        // to -0.05.
        Assert.Equal(0.85f, Wheel("FR").transform.position.x, 3);
        Assert.Equal(80000f, Wheel("FL").GetComponent<WheelCollider>().suspensionSpring.spring);
        Assert.Equal(new[] { "BrakeDisc", "Spoke Rim (Clone)" }, Mounted("FL"));
        Assert.Equal(-0.05f, BrakeDisc("FL").localPosition.x, 3);
        Assert.Equal(0.7f, Find<CarAndWheelPainter>().carColors[1].GetColor("_BaseColorInside").g, 3);
        // ISNIGHT 1 turns the headlights on, and CONTROL_TYPE 1 ticks the tilt toggle.
        Assert.True(GameObject.Find("Headlights").activeSelf);
        Assert.True(Find<CarSpawner>().tiltToggle.isOn);
    }

    [Fact]
    public void TiltControl_FlipsTheSavedTypeAndTheCarPackageSetting()
    {
        Open<ScoreListener>("ParkingLot");
        // Each call flips both the saved control type and the steering setting, starting from 0.
        Find<CarSpawner>().TiltControl();
        Assert.Equal(1, PlayerPrefs.GetInt("CONTROL_TYPE"));
        Assert.True(RCC_Settings.Instance.useAccelerometerForSteering);

        Find<CarSpawner>().TiltControl();
        Assert.Equal(0, PlayerPrefs.GetInt("CONTROL_TYPE"));
        Assert.False(RCC_Settings.Instance.useAccelerometerForSteering);
    }

    [Fact]
    public void Drifting_ScoresPoints_AndBanksTheDriftOneSecondAfterItEnds()
    {
        ScoreListener round = Open<ScoreListener>("ParkingLot");
        // Speed 100 is at least 60, so the drift opens with a bonus of 100; after one second the
        // score is 1100, so about 1000 accrues at angle 0.5.
        Drift(100, 0.5f);
        Game.Wait(1f);
        Assert.Equal(1100f, round.tmpScore, 0);

        Car.driftingNow = false;
        // Half a second after the drift ends, the current score shows 1100 but nothing is banked
        // yet; by 1.1 s the overall score holds it.
        Game.Wait(0.5f);
        Assert.Equal("1100", round.currentScore.text);
        Assert.Equal(0f, round.score);
        Game.Wait(0.6f);

        Assert.Equal("1100", round.overallScore.text);
        // The round keeps the largest angle and speed it saw.
        Assert.Equal(0.5f, round.biggestAngle);
        Assert.Equal(100f, round.topDriftSpeed);
    }

    [Theory]
    [InlineData(59f, 0f)]
    [InlineData(60f, 60f)]
    public void TheDriftEntryBonus_IsTheSpeedFrom60Up(float speed, float bonus)
    {
        ScoreListener round = Open<ScoreListener>("ParkingLot");
        // At angle 0 nothing accrues, so after 0.1 s the score is the entry bonus alone: speed 59
        // gives 0 and speed 60 gives 60.
        Drift(speed, 0f);
        Game.Wait(0.1f);
        Assert.Equal(bonus, round.tmpScore);
    }

    [Fact]
    public void TheRound_CountsDownAndEndsInGameOverWithAnAdvertHalfASecondLater()
    {
        ScoreListener round = Open<ScoreListener>("ParkingLot", "MONEY", 100);
        Game.Wait(1f);
        // One second off 180 shows as 2:59.
        Assert.Equal("2:59", round.timer.text);
        // With one second left, the 2 s wait runs past zero into game over, and the following 0.5
        // s brings the advert.
        round.time = 1;
        round.score = 1500.5f;

        string gameOver = Output(() => Game.Wait(2f));
        string advert = Output(() => Game.Wait(0.5f));

        Assert.Equal("0:00", round.timer.text);
        // The money earned is the whole-number score: 100 + 1500 = 1600, and 1500.5 is saved as
        // the high score 1500.
        Assert.Equal(1600, PlayerPrefs.GetInt("MONEY"));
        Assert.Equal(1500, PlayerPrefs.GetInt("ParkingLot_HIGHSCORE"));
        Assert.Equal("1500", round.finalScore.text);
        Assert.True(round.gameOverCanvas.activeSelf);
        Assert.False(round.gameCanvas.GetComponent<Canvas>().enabled);
        // At game over the car loses control and is held on full brake.
        Assert.False(Car.canControl);
        Assert.Equal(1f, Car.brakeInput);
        Assert.Contains("Reported score 1500 to leaderboard ParkingLot_LEADERBOARD", gameOver);
        Assert.DoesNotContain("interstitial", gameOver);
        Assert.Contains("interstitial", advert);
    }

    [Theory]
    [InlineData(125, "2:05")]
    [InlineData(130, "2:10")]
    public void TheTimer_ShowsMinutesAndTwoDigitSeconds(int seconds, string shown)
    {
        ScoreListener round = Open<ScoreListener>("ParkingLot");
        // 125 s is 2 minutes and 5 seconds, shown with the seconds padded to 05.
        round.time = seconds;
        round.UpdateTimer();
        Assert.Equal(shown, round.timer.text);
    }

    [Fact]
    public void AHighScore_IsKeptUntilBeaten()
    {
        // A lower score of 4000 leaves the saved 5000 in place, and the screen shows 5000.
        ScoreListener round = Open<ScoreListener>("ParkingLot", "ParkingLot_HIGHSCORE", 5000);
        round.score = 4000;
        round.GameOver();
        Assert.Equal(5000, PlayerPrefs.GetInt("ParkingLot_HIGHSCORE"));
        Assert.Equal("5000", round.highestScore.text);
    }

    [Fact]
    public void TheRewardedVideo_PaysTheMoneyAgainAndShowsTwiceTheAmount()
    {
        ScoreListener round = Open<ScoreListener>("ParkingLot");
        // No money was seeded, so the 700 earned at game over leaves 700, and the video pays 700
        // more.
        round.score = 700;
        round.GameOver();
        Assert.True(round.doubleMoneyButton.activeSelf);

        string output = Output(round.ShowRewardedVideo);

        Assert.Contains("rewarded video", output);
        Assert.Equal(1400, PlayerPrefs.GetInt("MONEY"));
        Assert.Equal("1400", round.moneyEarned.text);
        Assert.False(round.doubleMoneyButton.activeSelf);
    }

    [Fact]
    public void Pausing_StopsTimeSoundAndTheCountdown_ResumingStartsThem()
    {
        ScoreListener round = Open<ScoreListener>("ParkingLot");
        // A time scale of 0 stops the countdown, so 3 s pass with the time still at 180.
        round.PauseGame();
        Game.Wait(3f);
        Assert.Equal(180, round.time);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(round.pauseCanvas.activeSelf && !round.gameCanvas.activeSelf);

        round.ResumeGame();
        Game.Wait(1f);

        // One second after resuming, the time is 179.
        Assert.Equal(179, round.time);
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(round.gameCanvas.activeSelf && !round.pauseCanvas.activeSelf);
    }

    [Fact]
    public void BackToTheMenu_RestoresTimeAndSound_PutsTheGlowOut_AndReloadsAdverts()
    {
        ScoreListener round = Open<ScoreListener>("ParkingLot");
        // Braking first makes the disc glow; pausing then sets the time scale to 0.
        Car.brakeInput = 1f;
        Game.Wait(0.1f);
        round.FinalAd();
        round.PauseGame();

        // MainMenu restores the time scale and volume, sets the brake glow to black, has a
        // home-screen interstitial ready and loads the menu's load screen.
        string output = Output(() => { round.MainMenu(); Game.Wait(0.1f); });

        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(Color.black, round.tyreSmoke.brakeDisc.GetColor("_EmissionColor"));
        Assert.True(ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.HomeScreen));
        Assert.Contains("Loading scene LoadScreenToMenu", output);
        Assert.Equal("LoadScreenToMenu", Engine.SceneName);
    }

    [Fact]
    public void CheckpointMode_GivesA60SecondRound_AndTheArrowTurnsToTheCheckpoint()
    {
        ScoreListener round = Open<ScoreListener>("ParkingLot", "GAMEMODE", "Checkpoint");
        CheckPoints checkPoints = Find<CheckPoints>();
        Assert.Equal(60, round.time);
        // The first checkpoint sits at 30, 0, 30.
        Assert.Equal(new Vector3(30, 0, 30), checkPoints.spawnedCheckpoint.transform.position);

        Game.Wait(2f);

        Transform arrow = Find<ArrowLookAtCheckpoint>().transform;
        // From near the origin the checkpoint lies 45 degrees round, and a 45-degree yaw is the
        // quaternion y = sin 22.5 = 0.383, w = cos 22.5 = 0.924.
        Assert.Equal(0.383f, arrow.rotation.y, 2);
        Assert.Equal(0.924f, arrow.rotation.w, 2);

        // Seen from above, the arrow tips down to point straight at the checkpoint.
        arrow.position = new Vector3(0, 42.43f, 0);
        // At height 42.43, equal to the level distance of 30 x sqrt 2, the arrow tips down 45
        // degrees, giving forward = (0.5, -0.707, 0.5).
        Game.Wait(2f);
        Vector3 forward = arrow.rotation * new Vector3(0, 0, 1);
        Assert.Equal(0.5f, forward.x, 2);
        Assert.Equal(-0.707f, forward.y, 2);
        Assert.Equal(0.5f, forward.z, 2);
    }

    // A checkpoint within its reach of 5 is taken: 10 seconds more and the next point.
    [Theory]
    [InlineData(4.9f, true)]
    [InlineData(5.1f, false)]
    public void ACheckpointWithinReach_AddsTimeAndSpawnsTheNext(float distance, bool taken)
    {
        ScoreListener round = Open<ScoreListener>("ParkingLot", "GAMEMODE", "Checkpoint");
        CheckPoints checkPoints = Find<CheckPoints>();
        // Places the car the given distance short of the checkpoint along x.
        Car.transform.position = new Vector3(30 - distance, 0, 30);

        Game.Wait(0.02f);

        Assert.Equal(taken ? 70 : 60, round.time);
        // The next checkpoint is at -40, 0, 80.
        Assert.Equal(taken ? new Vector3(-40, 0, 80) : new Vector3(30, 0, 30), checkPoints.spawnedCheckpoint.transform.position);
    }

    [Fact]
    public void TyreSmokeAndBrakeGlow_FollowTheCar()
    {
        Open<ScoreListener>("ParkingLot");
        // A drift at speed 80 with half brake gives a smoke tint of 0.5 grey and a disc glow of
        // 0.5, 0.15, 0.
        Drift(80, 0.5f);
        Car.brakeInput = 0.5f;
        Game.Wait(0.1f);

        DynamicTyreSmoke smoke = Find<DynamicTyreSmoke>();
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), smoke.tyreSmoke.GetColor("_TintColor"));
        Assert.Equal(new Color(0.5f, 0.15f, 0f, 0.5f), smoke.brakeDisc.GetColor("_EmissionColor"));
    }

    [Fact]
    public void TimedDestruction_RemovesTheObjectAfterItsTimeOut_LeavingItsChildren()
    {
        Open<ScoreListener>("ParkingLot");
        // Start Lights still exist 2.9 s after load and are gone by 3.1 s, while Track Name still
        // shows the track.
        Game.Wait(2.8f);
        Assert.NotNull(GameObject.Find("Start Lights"));

        Game.Wait(0.2f);

        Assert.Null(GameObject.Find("Start Lights"));
        Assert.Equal("ParkingLot", GameObject.Find("Track Name").GetComponent<Text>().text);
    }

    [Fact]
    public void ASpoiler_GoesUnderTheCarsAnchor_FromEitherSpawner()
    {
        Open<ScoreListener>("ParkingLot");
        // On the track the spoiler goes under the object named spoiler1.
        Find<CarSpawner>().SpawnSpoiler(Car, Find<RCC_ChangableSpoilers>().cars[0]);
        Assert.Equal("spoiler1", Find<CarSpawner>().spoiler.transform.parent.name);

        // A second Open in the same test loads the menu without a reset.
        Open<Menu>("Menu");
        CarSpawnerMenu spawner = Find<CarSpawnerMenu>();
        spawner.SpawnSpoiler(Car, Find<RCC_ChangableSpoilers>().cars[0]);

        Assert.Equal("Wing Spoiler (Clone)", spawner.spoiler.name);
        Assert.Same(GameObject.Find("Chassis/spoiler1").transform, spawner.spoiler.transform.parent);
        // The menu spawner places its Wing Spoiler under Chassis/spoiler1 at 0, 1.1, -2.
        Assert.Equal(new Vector3(0, 1.1f, -2f), spawner.spoiler.transform.position);
    }
}
