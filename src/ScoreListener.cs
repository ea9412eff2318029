/*
 * Scores drifting for one play session and runs its countdown, pause and game-over flow. Awake
 * reads the stored game mode. Start sets the timer, using 60 seconds in checkpoint mode, and
 * begins a once-per-second countdown. Update polls the car controller each frame to grow a pending
 * drift chain, which is banked into the total once drifting has stopped for a full second, or at
 * game over. GameOver turns the total into money and a per-scene high score, then shows results
 * and an ad.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScoreListener : MonoBehaviour {

    enum Gamemode {
        Regular,
        Checkpoint
    };

    Gamemode myGameMode;

    RCC_CarControllerV3 carcontroller;
    CarSpawner carSpawner;
    CheckPoints checkpoints;
    public DynamicTyreSmoke tyreSmoke;
    Ads ads;

    public float speed, driftEntrySpeed, driftAngle;

    public int driftAngleInt;
    /// <summary>
    /// driftingStarted and driftEntryBonusAdded stay true for a whole drift chain and are cleared
    /// only when CheckIfDrifting banks it; checking marks a pending CheckIfDrifting call.
    /// </summary>
    public bool driftingNow, driftingStarted, driftEntryBonusAdded, checking;

    [Header("Score Values")]
    public float tmpScore;
    public float score;

    [Header("UI Texts")]
    public Text currentScore;
    public Text overallScore, finalScore, moneyEarned, bestScore,
    biggestAngle_, highestDriftSpeed_, biggestDrift_, specialEventBonus_, highestScore;
    int currentScoreSize;

    [Header("Canvases")]
    public GameObject gameCanvas;
    public GameObject gameOverCanvas, pauseCanvas;

    //Colors
    Color scoreColor;
    public Color tmpColor;
    public Text timer;

    /// <summary>
    /// time is the remaining session time in whole seconds, so 180 shows as 3:00.
    /// </summary>
    public int money, time = 180, specialEventBonus = 1;
    public float scoreMultiplier = 4f;


    [Header("Leaderboard")]
    public string leaderboardId;
    public string sceneName;

    public bool adShown = false;

    public GameObject doubleMoneyButton;

    public GameObject _camera;
    public Vector3 cameraPosition, cameraRotation;

    public AudioSource[] allSounds;

    public float[] soundVolumes;

    public float biggestDrift, biggestAngle, topDriftSpeed;


    #region Game loop, flags for game modes and score

    void Awake()
    {
        //Auto-assign all components
        carcontroller = FindObjectOfType(typeof(RCC_CarControllerV3)) as RCC_CarControllerV3;
        checkpoints = FindObjectOfType(typeof(CheckPoints)) as CheckPoints;
        carSpawner = FindObjectOfType(typeof(CarSpawner)) as CarSpawner;
        tyreSmoke = FindObjectOfType(typeof(DynamicTyreSmoke)) as DynamicTyreSmoke;

        ads = FindObjectOfType(typeof(Ads)) as Ads;

        //Reads and defines game mode 
        GameModeDecider();
        ads.adShown = false;
    }

    void GameModeDecider() {
        // A missing key or any unknown value falls back to Regular mode.
        switch (PlayerPrefs.GetString("GAMEMODE") )
        {
            case "Regular":
                myGameMode = Gamemode.Regular;
                break;
            case "Checkpoint":
                myGameMode = Gamemode.Checkpoint;
                break;
            default:
                myGameMode = Gamemode.Regular;
                break;
        }
    }

    void Start () {
        ads.FindScoreListener();
        if (myGameMode == Gamemode.Checkpoint) {
            time = 60;
            checkpoints.SpawnCheckpoint();
        }

        ads.RequestInterstitial();
        ads.CacheInterstitial();
        ads.CacheRewardedVideo();

        // Invoke timers run on scaled time, so the countdown stops while PauseGame holds
        // Time.timeScale at 0.
        InvokeRepeating("ReduceTime", 1f, 1f);
    }
    #endregion

    #region Timer counting 

    void ReduceTime() {

        // The tick that finds 0 ends the game; CancelInvoke with no argument also drops any
        // pending CheckIfDrifting.
        if (time >= 1) time--;
        else {
            GameOver();
            CancelInvoke();
        }
        UpdateTimer();
    }

    public void AddTime(int time) {
        this.time += time;
        UpdateTimer();
    }

    public void UpdateTimer() {
		// Pads seconds to two digits: 65 gives 1:05 and 130 gives 2:10.
		if (time % 60 < 10)timer.text = (time / 60).ToString() + ":0" + (time % 60).ToString();
		else if (time % 60 == 0)timer.text = (time / 60).ToString() + ":00";
		else if (time % 60 > 9)timer.text = (time / 60).ToString() + ":" + (time % 60).ToString();
	}
    #endregion

    #region Pause and GameOver
    public void PauseGame()
    {
        gameCanvas.SetActive(false);
        pauseCanvas.SetActive(true);
		AudioListener.volume = 0;
		// A zero timeScale also makes Time.deltaTime zero, so no drift score accumulates while
		// paused.
		Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        gameCanvas.SetActive(true);
        pauseCanvas.SetActive(false);
		Time.timeScale = 1;
		AudioListener.volume = 1f;
	}

    
    public void AddMoney()
    {
        AddMoney(money); 
    }

    public void GameOver() {

        #region MoneyCalculation
        // Banks any unfinished chain so it counts toward the final score and money.
        score += tmpScore;
        tmpScore = 0f;

        money = Mathf.RoundToInt(score);
        AddMoney();

		#endregion
		finalScore.text = Mathf.RoundToInt(score).ToString();
		biggestDrift_.text = Mathf.RoundToInt(biggestDrift).ToString();
		// Angles are stored as fractions of 90 degrees, so 0.5 shows as 45°.
		biggestAngle_.text = Mathf.RoundToInt(biggestAngle * 90).ToString() + "°";
		highestDriftSpeed_.text = Mathf.RoundToInt(topDriftSpeed).ToString() + " km/h";
		moneyEarned.text = money.ToString();

        gameCanvas.GetComponent<Canvas>().enabled = false;
        gameOverCanvas.SetActive(true);


        // Removes player control and holds full brake behind the results screen.
        carcontroller.canControl = false;
        carcontroller.gasInput = 0f;
        carcontroller.brakeInput = 1f;


        // Keyed per scene; a missing key reads as 0, so the first positive score is saved.
        if (score > PlayerPrefs.GetInt(sceneName + "_HIGHSCORE")) {
            PlayerPrefs.SetInt(sceneName + "_HIGHSCORE", Mathf.RoundToInt(score));
            PlayerPrefs.Save();
        }
        highestScore.text = PlayerPrefs.GetInt(sceneName + "_HIGHSCORE").ToString();
        Social.ReportScore(Mathf.RoundToInt(score), leaderboardId, success => { });

		if (ads.HasRewardedVideo()) doubleMoneyButton.SetActive(true);
		else doubleMoneyButton.SetActive(false);

        StartCoroutine(ShowAd());
    }

    IEnumerator ShowAd() {
        yield return new WaitForSeconds(0.5f);
        FinalAd();
    }

    public void FinalAd() {
        ads.ShowInterstitials();
    }

    public void ShowRewardedVideo() {
        ads.ShowRewardedVideo();
    }

    public void AddMoney(int money)
    {
        // Adds to the stored MONEY total rather than replacing it, and saves at once.
        PlayerPrefs.SetInt("MONEY", PlayerPrefs.GetInt("MONEY") + money);
        PlayerPrefs.Save();
    }
    #endregion

    #region Score calculation
    void ShowCurrentScore() {
        if (tmpScore > 1f) {
            currentScore.text = Mathf.Round(tmpScore).ToString();
        } else {
            currentScore.text = string.Empty;
        }
    }

    public void UpdateOverall() {
        overallScore.text = Mathf.Round(score).ToString();
    }

    void CheckIfDrifting()
    {
        // Runs one second after drifting stopped; if it has not resumed, the chain is banked and
        // the flags reset so the next drift can earn an entry bonus.
        if (!driftingNow)
        {
            score += tmpScore;
            tmpScore = 0f;

            UpdateOverall();
            driftingStarted = false;
            driftEntryBonusAdded = false;
        }
        checking = false;
    }

    void DriftEntryBonus()
    {
        // Pays the entry speed as points, e.g. 80 adds 80, at most once per chain and only from 60
        // up.
        if (speed>=60f)
        {
            if (!driftEntryBonusAdded)
            {
                 tmpScore += speed;
                 driftEntryBonusAdded = true;
            }
        }
    }
    #endregion


    void Update() {

        ShowCurrentScore();

        // Retries the search every frame until a car controller exists; the score text still
        // refreshes meanwhile.
        if (carcontroller == null) {
            carcontroller = FindObjectOfType(typeof(RCC_CarControllerV3)) as RCC_CarControllerV3;
        } else {

        #region If player is drifting then updates score and controls flags

        driftAngle = Mathf.Abs(carcontroller.driftAngle);
        driftAngleInt = (int)(driftAngle * 90f);

        driftingNow = carcontroller.driftingNow;
        speed = carcontroller.speed;

        if (driftingNow) {

                // At speed 100, angle 0.5, a 0.02 s frame and multiplier 4 this adds 10000/50 ×
                // 1.25 × 0.02 × 4 = 20 points.
                tmpScore += (speed * speed) / 50f * (driftAngle * driftAngle * 5f) * Time.deltaTime * scoreMultiplier;

                // Drifting again cancels a pending check, so gaps shorter than one second keep the
                // chain alive.
                CancelInvoke("CheckIfDrifting");

                #region Drift records
                if (Mathf.Abs(driftAngle) > biggestAngle) biggestAngle = Mathf.Abs(driftAngle);

                if (tmpScore > biggestDrift) biggestDrift = tmpScore;

                if (speed > topDriftSpeed) topDriftSpeed = speed;

                #endregion
                if (!driftingStarted)
                {
                    driftEntrySpeed = speed;
                    driftingStarted = true;
                    DriftEntryBonus();
                }

            checking = false;
            }
            else if (!checking)
            //if not drifting — setup for a bit until doesn't start drifting
            {
                    checking = true;
                    // checking stops a new check being scheduled every frame while not drifting.
                    Invoke("CheckIfDrifting", 1f);
            }

        #endregion
        }
    }

    public void MainMenu()
    {
        ads.CacheInterstitial();
        ads.RequestInterstitial();
        tyreSmoke.BrakeDiscEmissionZero();
        // timeScale and listener volume are global and survive scene loads, so any pause is undone
        // first.
        Time.timeScale = 1f;
        AudioListener.volume = 1f;

        SceneManager.LoadScene("LoadScreenToMenu");
    }

}
