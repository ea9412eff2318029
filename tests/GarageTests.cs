/*
 * Drives the main menu's garage through its public button handlers and checks both what is shown
 * and what is saved. Each test starts from the cleared engine and save that Scene gives it, seeds
 * PlayerPrefs through Open, then calls the menu in the order the buttons would be pressed. Where a
 * car or wheel must respawn before it is inspected, the test waits briefly first. Save keys carry
 * a car-index prefix, such as "1_RIMINDEX", and rim colours add the rim index, such as
 * "1_2_RIMCOLOR_R". Each purchase is checked on screen and in the save.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : Scene
{
    /// <summary>
    /// Looked up again on every read, so it returns whichever menu spawner exists after the latest
    /// scene load.
    /// </summary>
    static CarSpawnerMenu Spawner { get { return Find<CarSpawnerMenu>(); } }
    /// <summary>
    /// Reads the balance from the save rather than the money text; an unset key reads as 0.
    /// </summary>
    static int Money { get { return PlayerPrefs.GetInt("MONEY"); } }

    [Fact]
    public void OpeningTheGarage_ShowsTheSavedCarParkedWithItsPaintRimsAndTuning()
    {
        // Car 1 is saved as owned, with rim 2 bought and its own paint and tuning; the 5000 money
        // only feeds the money text check.
        Menu menu = Open<Menu>("Menu", "MONEY", 5000, "CARINDEX", 1, "1_CARPURCHASED", 1, "1_CARCOLOR_R", 0.2f, "1_CARCOLOR_G", 0.4f, "1_CARCOLOR_B", 0.6f,
            "1_RIMINDEX", 2, "1_2_RIMPURCHASED", 1, "1_SUSPENSIONHEIGHT", 0.15f, "1_FRONTCAMBER", -5f, "1_FRONTOFFSET", 0.05f);

        Assert.Equal("Coupe (Clone)", Spawner.spawnedCar.name);
        AssertColor(0.2f, 0.4f, 0.6f, Spawner.cars[1].carColor.GetColor("_BaseColorInside"));
        // For this car, rim 2 is the Deep Dish Rim mounted under each wheel model.
        Assert.Contains("Deep Dish Rim (Clone)", Mounted("FL"));
        Assert.Equal(0.15f, Wheel("RR").GetComponent<WheelCollider>().suspensionDistance, 3);
        Assert.Equal(-5f, Wheel("FR").GetComponent<RCC_WheelCollider>().camber);
        // A front offset of 0.05 puts the front-left collider at x -0.85; the track test expects
        // the mirror value 0.85 on the front right for the same save.
        Assert.Equal(-0.85f, Wheel("FL").transform.position.x, 3);
        RCC_CarControllerV3 car = Find<RCC_CarControllerV3>();
        // In the garage the car is only on display: no control, no running engine, no engine sound
        // and no driver model.
        Assert.False(car.canControl || car.engineRunning);
        Assert.Equal(0f, car.maxEngineSoundVolume);
        Assert.Null(GameObject.Find("Driver"));
        Assert.Equal("$5000", menu.moneyText.text);
        // No rim colour was seeded, yet opening saves 0.6 for this car and rim, the same grey the
        // paint test finds as the default rim colour.
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("1_2_RIMCOLOR_R"), 3);
    }

    [Fact]
    public void EveryThirdGarageOpening_ShowsAnInterstitialHalfASecondIn()
    {
        // Loads the menu three times in one test; each load waits 0.6 s so an advert due half a
        // second in has had time to print.
        string[] openings = Enumerable.Range(0, 3).Select(i => Output(() => { Game.Load("Menu"); Game.Wait(0.6f); })).ToArray();

        // Only the third opening prints anything, so the count of openings carries across loads
        // within one test.
        Assert.Equal("", openings[0] + openings[1]);
        Assert.Contains("interstitial", openings[2]);
    }

    [Fact]
    public void BrowsingCars_ShowsPriceAndArrows_AndBuyingChargesAndSelects()
    {
        // Starting from car 0 with 100000, one NextCar shows car 1 at $40000, and a second reaches
        // the last car and hides the next arrow.
        Menu menu = Open<Menu>("Menu", "MONEY", 100000);
        menu.ToGarage();
        menu.NextCar();
        Assert.Equal("$40000", menu.carPrice.text);
        Assert.True(menu.purchaseCarButton.activeSelf && menu.previousCar.activeSelf);
        menu.NextCar();
        Assert.False(menu.nextCar.activeSelf);
        menu.PreviousCar();
        // PreviousCar respawns car 1; the short wait lets that spawn finish before buying.
        Game.Wait(0.1f);

        menu.BuyCar();

        // 100000 - 40000 = 60000; the bought car becomes the saved car and its buy button hides.
        Assert.Equal(60000, Money);
        Assert.Equal(1, PlayerPrefs.GetInt("CARINDEX"));
        Assert.False(menu.purchaseCarButton.activeSelf);
        Assert.Equal("Coupe (Clone)", Spawner.spawnedCar.name);
    }

    [Fact]
    public void LeavingOnAnUnboughtCar_BringsBackTheSavedCarWithItsOwnRimAndHeight()
    {
        // The saved car 0 has rim 1 bought and a height of 0.1; NextCar only previews car 1, which
        // is never bought here.
        Menu menu = Open<Menu>("Menu", "0_RIMINDEX", 1, "0_1_RIMPURCHASED", 1, "0_SUSPENSIONHEIGHT", 0.1f);
        menu.ToGarage();
        menu.NextCar();
        Game.Wait(0.1f);

        // Leaving respawns the saved Hatchback with its Spoke Rim and height, while car 1's
        // material keeps its own colour of 0.1, 0.3, 0.8.
        menu.BackFromGarage();
        Game.Wait(0.1f);

        Assert.Equal("Hatchback (Clone)", Spawner.spawnedCar.name);
        Assert.Contains("Spoke Rim (Clone)", Mounted("RL"));
        Assert.Equal(0.1f, Wheel("FL").GetComponent<WheelCollider>().suspensionDistance, 3);
        AssertColor(0.1f, 0.3f, 0.8f, Spawner.cars[1].carColor.GetColor("_BaseColorInside"));
    }

    [Fact]
    public void BrowsingRims_SwapsAllFourWheelsAndMovesTheDiscs_BuyingSavesAndLeavingReverts()
    {
        Menu menu = Open<Menu>("Menu", "MONEY", 50000);
        menu.ToGarage();
        menu.ToRimSelect();
        // With no rim saved, NextRim previews the Mesh Rim on all four wheels, next to each brake
        // disc.
        menu.NextRim();
        Game.Wait(0.1f);
        Assert.All(new[] { "FL", "FR", "RL", "RR" }, w => Assert.Equal(new[] { "BrakeDisc", "Mesh Rim (Clone)" }, Mounted(w)));
        // For the new rim the discs move sideways, left and right wheels in opposite directions:
        // -0.02 on the front left and 0.02 on the rear right.
        Assert.Equal(-0.02f, BrakeDisc("FL").localPosition.x, 3);
        Assert.Equal(0.02f, BrakeDisc("RR").localPosition.x, 3);
        Assert.True(GameObject.Find("Wheel Camera").activeSelf);

        // Buying costs 20000 (50000 to 30000) and saves the Mesh Rim as index 0; the next NextRim
        // is only a preview, which BackFromRims drops.
        menu.BuyRim();
        menu.NextRim();
        menu.BackFromRims();
        Game.Wait(0.1f);

        Assert.Equal(30000, Money);
        Assert.Equal(0, PlayerPrefs.GetInt("0_RIMINDEX"));
        Assert.Equal(0, Spawner.wheelIndex);
        Assert.Equal(new[] { "BrakeDisc", "Mesh Rim (Clone)" }, Mounted("FR"));
    }

    [Fact]
    public void Painting_PreviewsOnTheCar_BuyingSavesPerCarAndRim_LeavingRestores()
    {
        Menu menu = Open<Menu>("Menu");
        // Car 0's body material, whose default colour is 0.8, 0.1, 0.1.
        Material paint = Spawner.cars[0].carColor;
        menu.ToGarage();
        menu.ToPaint();
        // Only red moves, so the preview is a 0.1 grey; the other sliders already held the car's
        // 0.1 green and blue.
        menu.r.value = 0.1f;
        menu.SetTmpColor();
        AssertColor(0.1f, 0.1f, 0.1f, paint.GetColor("_BaseColorInside"));
        Assert.Equal(0.1f, menu.colorSample.color.r, 3);

        // Leaving without buying puts the saved 0.8 red back on the material.
        menu.BackFromPaint();
        AssertColor(0.8f, 0.1f, 0.1f, paint.GetColor("_BaseColorInside"));

        menu.ToPaint();
        // After one switch the label reads "Car" while purchases go to the rim material, and the
        // green slider starts at the rim's 0.6.
        menu.SwitchPaintTarget();
        Assert.Equal("Car", menu.paintTargetText.text);
        Assert.Equal(0.6f, menu.g.value, 3);
        menu.b.value = 0.9f;
        menu.SetTmpColor();
        menu.BuyPaint();
        AssertColor(0.6f, 0.6f, 0.9f, Spawner.cars[0].rimColor.GetColor("_BaseColorInside"));
        // With no rim saved, the rim index in the key is -1.
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("0_-1_RIMCOLOR_B"), 3);

        // Switching again paints the body, which is saved under the car-only key.
        menu.SwitchPaintTarget();
        menu.g.value = 0.5f;
        menu.SetTmpColor();
        menu.BuyPaint();
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("0_CARCOLOR_G"), 3);
    }

    [Fact]
    public void Suspension_SlidersStartFromTheSave_AndSettingAppliesAndSaves()
    {
        Menu menu = Open<Menu>("Menu");
        menu.ToGarage();
        menu.ToSuspension();
        // The sliders start at the car's saved height, which is 0.2 when nothing was seeded.
        Assert.Equal(0.2f, menu.height.value, 3);

        menu.height.value = 0.1f;
        menu.frontCamber.value = -9f;
        menu.rearCamber.value = -3f;
        // One offset slider sets both axles: 0.06 puts the front-left collider at x -0.8 and the
        // rear-right at 0.84, and saves 0.04 as the rear offset.
        menu.offset.value = 0.06f;
        menu.SetSuspension();

        Assert.Equal(0.1f, Wheel("RL").GetComponent<WheelCollider>().suspensionDistance, 3);
        Assert.Equal(-9f, Wheel("FR").GetComponent<RCC_WheelCollider>().camber);
        Assert.Equal(-3f, Wheel("RL").GetComponent<RCC_WheelCollider>().camber);
        Assert.Equal(-0.8f, Wheel("FL").transform.position.x, 3);
        Assert.Equal(0.84f, Wheel("RR").transform.position.x, 3);
        Assert.Equal(0.04f, PlayerPrefs.GetFloat("0_REAROFFSET"), 3);
        Assert.Equal(-9f, PlayerPrefs.GetFloat("0_FRONTCAMBER"));
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("0_SUSPENSIONHEIGHT"), 3);
    }

    [Fact]
    public void EngineStages_ShowPowerAndPrice_BuyingSaves_LeavingDropsAPreview()
    {
        Menu menu = Open<Menu>("Menu", "MONEY", 100000, "CARINDEX", 1, "1_CARPURCHASED", 1);
        menu.ToGarage();
        menu.ToEngine();
        // Stage 2 on car 1 shows 71 HP and 80 NM and costs 80000.
        menu.SetStage(2);
        Assert.Equal("71 HP", menu.carPower.text);
        Assert.Equal("80 NM", menu.carTorque.text);
        Assert.Equal("$80000", menu.stagePrice.text);

        // 100000 - 80000 = 20000; the stage is saved with a power value of 600, which the track
        // test reads back as engine torque.
        menu.BuyEngineStage();
        Assert.Equal(20000, Money);
        Assert.Equal(2, PlayerPrefs.GetInt("1_STAGEINDEX"));
        Assert.Equal(600, PlayerPrefs.GetInt("1_POWER"));

        // Stage 3 is only previewed, so leaving drops back to the bought stage 2.
        menu.SetStage(3);
        menu.BackFromEngine();
        Assert.Equal(2, menu.stageIndex);

        // Each car's own saved stage comes up after browsing to another car and back.
        menu.ToGarage();
        // Car 0 never bought a stage, so it shows Stock.
        menu.PreviousCar();
        menu.ToEngine();
        Assert.Equal("Stock", menu.stage.text);
        menu.ToGarage();
        menu.NextCar();
        menu.ToEngine();
        Assert.Equal("Stage 2", menu.stage.text);
        Assert.Equal(2, PlayerPrefs.GetInt("1_STAGEINDEX"));
    }

    [Fact]
    public void WeightStages_ShowWeightAndCage_BuyingSaves_LeavingDropsAPreview()
    {
        Menu menu = Open<Menu>("Menu", "MONEY", 10000, "CARINDEX", 1, "1_CARPURCHASED", 1);
        menu.ToGarage();
        menu.ToWeight();
        // Stage 2 shows 1062 KG and costs 4000; from 10000 that leaves 6000.
        menu.SetWeightStage(2);
        Assert.Equal("1062 KG", menu.weight.text);
        Assert.Equal("$4000", menu.weightPrice.text);

        menu.BuyWeightStage();
        // Stage 3 previews the roll cage; leaving hides it again and returns to stage 2.
        menu.SetWeightStage(3);
        Assert.True(GameObject.Find("rollcage").GetComponent<MeshRenderer>().enabled);
        menu.BackFromWeight();

        Assert.Equal(6000, Money);
        Assert.Equal(2, PlayerPrefs.GetInt("1_WEIGHTINDEX"));
        Assert.Equal(2, menu.weightIndex);
        Assert.False(GameObject.Find("rollcage").GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void GarageRooms_ChangeTheTexture_BuyingCosts100000_LeavingRevertsAnUnboughtRoom()
    {
        Menu menu = Open<Menu>("Menu", "MONEY", 150000);
        menu.ToGarage();
        menu.ToGaragePurchase();
        // Room 1 uses the Garage Brick texture and costs 100000 (150000 to 50000).
        menu.NextGarage();
        Assert.Equal("Garage Brick", menu.garageMaterial.GetTexture("_MainTex").name);
        Assert.True(menu.purchaseGarageButton.activeSelf);

        menu.BuyGarage();
        // Room 2 is the last room, so the next arrow hides; leaving reverts this unbought room to
        // the bought brick room.
        menu.NextGarage();
        Assert.False(menu.nextGarage.activeSelf);
        menu.BackFromGaragePurchase();

        Assert.Equal(50000, Money);
        Assert.Equal(1, PlayerPrefs.GetInt("GARAGEINDEX"));
        Assert.Equal("Garage Brick", menu.garageMaterial.GetTexture("_MainTex").name);
    }

    [Fact]
    public void TrackSelect_UnlocksBy30000_IgnoresLockedTracks_AndStartsTheNightRound()
    {
        // A high score of 30000 for ParkingLot makes button 1 playable, while 29999 for Docks
        // leaves button 2 unplayable.
        Menu menu = Open<Menu>("Menu", "ParkingLot_HIGHSCORE", 30000, "Docks_HIGHSCORE", 29999);
        Assert.True(menu.sceneButtons[1].isPlayable);
        Assert.False(menu.sceneButtons[2].isPlayable);
        // Index 5 is clamped down to 3.
        menu.SetSceneIndex(5);
        Assert.Equal(3, menu.sceneIndex);
        menu.SetSceneIndex(4);
        // Button 1 is drawn white and button 0 grey, and the locked button 2 gets the unavailable
        // colour.
        menu.PaintLevelSelectButtons();
        Assert.Equal(Color.white, menu.sceneButtons[1].button.GetComponent<Image>().color);
        Assert.Equal(Color.grey, menu.sceneButtons[0].button.GetComponent<Image>().color);
        Assert.Equal(menu.unavaliableSceneColor, menu.sceneButtons[2].button.GetComponent<Image>().color);

        menu.ToggleNight();
        // StartGame saves the scene and the night choice, then loads the load screen rather than
        // the track itself.
        string output = Output(() => { menu.StartGame(); Game.Wait(0.02f); });

        Assert.Equal(9, PlayerPrefs.GetInt("SELECTEDSCENE"));
        Assert.Equal(1, PlayerPrefs.GetInt("ISNIGHT"));
        Assert.Contains("Loading scene LoadScreen", output);
        Assert.Equal("LoadScreen", Engine.SceneName);
    }

    [Fact]
    public void Graphics_ChangingSetsAndSavesTheLevel_AndHighlightsIt()
    {
        Menu menu = Open<Menu>("Menu");
        Assert.Equal(Color.white, menu.highButton.GetComponent<Text>().color);

        // The level takes effect and is saved after SetGraphics; the high button, white at start,
        // turns grey and the low button turns white.
        menu.ChangeGraphics(0);
        menu.SetGraphics();

        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(0, PlayerPrefs.GetInt("GRAPHICS"));
        Assert.Equal(Color.white, menu.lowButton.GetComponent<Text>().color);
        Assert.Equal(Color.grey, menu.highButton.GetComponent<Text>().color);
    }

    [Fact]
    public void SocialLinks_OpenTheirLink_AndPay10000Once()
    {
        Menu menu = Open<Menu>("Menu", "MONEY", 500);
        // Both links print an open message, yet from 500 the balance gains 10000 once in total,
        // not per link, and the reward notice hides.
        string output = Output(() => { menu.ToObrezaRacing(); menu.ToAllaRoGames(); });

        Assert.Contains("Opened link https://racingteam.example/", output);
        Assert.Contains("Opened link https://gamestudio.example/", output);
        Assert.Equal(10500, Money);
        Assert.Equal("$10500", menu.moneyText.text);
        Assert.False(menu.facebookRewardText.activeSelf);
    }

    [Fact]
    public void Screens_OpenAndClose()
    {
        Menu menu = Open<Menu>("Menu");
        // Each screen call shows its canvas and hides the one before; backing out of the social or
        // money screen returns to the main canvas.
        menu.ToSceneSelect();
        Assert.True(menu.playCanvas.activeSelf && !menu.mainCanvas.activeSelf);
        menu.ToSettings();
        Assert.True(menu.settingsCanvas.activeSelf && !menu.playCanvas.activeSelf);
        menu.ToFacebook();
        Assert.True(menu.facebookCanvas.activeSelf && !menu.settingsCanvas.activeSelf);
        menu.BackFromFacebook();
        Assert.True(menu.mainCanvas.activeSelf && !menu.facebookCanvas.activeSelf);
        menu.ToGarage();
        menu.MoreMoney();
        Assert.True(menu.moreMoneyCanvas.activeSelf && !menu.garageCanvas.activeSelf);
        menu.BackFromMoreMoney();
        Assert.True(menu.mainCanvas.activeSelf && !menu.moreMoneyCanvas.activeSelf);
    }

    [Fact]
    public void MenuSounds_PlayWithoutCuttingAPlayingSound()
    {
        Menu menu = Open<Menu>("Menu");
        AudioSource source = menu.GetComponent<AudioSource>();
        // The click starts playing, and a repair sound asked for at once does not replace it.
        menu.PlayAudio(menu.click1);
        menu.PlayRandomRepair();
        Assert.Same(menu.click1, source.clip);
        Assert.True(source.isPlaying);

        // After 0.3 s the repair sound gets through, and the paint sound asked for right after it
        // does not cut it off.
        Game.Wait(0.3f);
        menu.PlayRandomRepair();
        menu.PlayRandomPaint();

        Assert.Contains(source.clip, menu.repairSounds);
    }

    [Fact]
    public void Leaderboards_ListTheScoresThatGameOverReported()
    {
        // GameOver on ParkingLot reports 1234.4 as the whole number 1234; the save survives
        // loading the menu, which then lists it.
        Open<ScoreListener>("ParkingLot");
        Find<ScoreListener>().score = 1234.4f;
        Find<ScoreListener>().GameOver();
        Menu menu = Open<Menu>("Menu");

        string output = Output(menu.ShowLeaderboards);

        Assert.Contains("ParkingLot_LEADERBOARD: 1234", output);
    }

    // Cars and rims need money left over; stages and rooms may spend it all.
    [Theory]
    [InlineData("BuyCar", 90000, false)]
    [InlineData("BuyCar", 90001, true)]
    [InlineData("BuyRim", 20000, false)]
    [InlineData("BuyRim", 20001, true)]
    [InlineData("BuyEngineStage", 79999, false)]
    [InlineData("BuyEngineStage", 80000, true)]
    [InlineData("BuyWeightStage", 5999, false)]
    [InlineData("BuyWeightStage", 6000, true)]
    [InlineData("BuyGarage", 99999, false)]
    [InlineData("BuyGarage", 100000, true)]
    public void Purchases_ChargeWhenMoneySuffices_ElseOpenTheMoreMoneyScreen(string purchase, int money, bool bought)
    {
        // Every case owns car 1, so NextCar moves to car 2 at 90000.
        Menu menu = Open<Menu>("Menu", "MONEY", money, "CARINDEX", 1, "1_CARPURCHASED", 1);
        menu.ToGarage();
        if (purchase == "BuyCar") menu.NextCar();
        if (purchase == "BuyRim") { menu.ToRimSelect(); menu.NextRim(); }
        if (purchase == "BuyEngineStage") { menu.ToEngine(); menu.SetStage(2); }
        if (purchase == "BuyWeightStage") { menu.ToWeight(); menu.SetWeightStage(3); }
        if (purchase == "BuyGarage") { menu.ToGaragePurchase(); menu.NextGarage(); }
        // These are the prices of what the setup chose: car 2 90000, rim 20000, stage 2 80000,
        // weight stage 3 6000 and room 100000.
        int price = purchase == "BuyCar" ? 90000 : purchase == "BuyRim" ? 20000 : purchase == "BuyEngineStage" ? 80000 : purchase == "BuyWeightStage" ? 6000 : 100000;

        // Calls the purchase by name, so each name must match a public Menu method.
        typeof(Menu).GetMethod(purchase).Invoke(menu, null);

        // When money is short the balance is untouched and the money screen opens instead.
        Assert.Equal(bought ? money - price : money, Money);
        Assert.Equal(!bought, menu.moreMoneyCanvas.activeSelf);
    }
}
