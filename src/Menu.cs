/*
 * Drives a car game's main menu: it switches UI canvases, lets the player browse and buy cars,
 * rims, garages, engine and weight stages, paint and suspension settings, and starts a race.
 * Money, ownership flags and the chosen items are kept in PlayerPrefs, with most keys prefixed by
 * the current car index. Browsing changes indices on the car spawner at once as a preview, and the
 * BackFrom methods later put back the stored choice if the previewed item was never bought. Every
 * To method runs the BackFrom methods of the other panels first, so only one panel's preview is
 * live at a time. Awake must find the spawner and the camera script before Start and every button
 * handler can use them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Its audio methods call GetComponent&lt;AudioSource&gt;() on this object, so the GameObject needs
/// an AudioSource beside this script, or those calls fail with a null reference.
/// </summary>
public class Menu : MonoBehaviour
{
    #region Enums
    /// <summary>
    /// Chooses which material the shared RGB, smoothness, metallic and pearl sliders edit: the car
    /// body or the rims of the current car.
    /// </summary>
    private enum PaintTarget
    {
        Car,
        Rim
    }
    /// <summary>
    /// Set to Car in Start and changed only by SwitchPaintTarget. SetSlidersToMatchColor,
    /// SetTmpColor and BuyPaint all branch on it.
    /// </summary>
    private PaintTarget paintTarget;
    #endregion
    #region Variables
    #region Canvases and Panels
    public GameObject mainCanvas;
    public GameObject garageCanvas;
    public GameObject carSelectCanvas;
    public GameObject wheelSelectCanvas;
    public GameObject paintCanvas;
    public GameObject suspensionCanvas;
    public GameObject garageSelectCanvas;
    public GameObject engineCanvas;
    public GameObject weightCanvas;
    public GameObject facebookCanvas;
    public GameObject playCanvas;
    public GameObject moreMoneyCanvas;
    public GameObject settingsCanvas;
    #endregion
    #region Arrows
    public GameObject previousCar;
    public GameObject nextCar;
    public GameObject nextRim;
    public GameObject previousRim;
    public GameObject nextGarage;
    public GameObject previousGarage;
    #endregion
    #region Other Scrips
    private CarSpawnerMenu carSpawner;
    private CarCameras carCameras;
    #endregion
    #region Paint Stuff
    public Slider r;
    public Slider g;
    public Slider b;
    public Slider smootnessSlider;
    public Slider metalicSlider;
    public Slider pearlSlider;
    /// <summary>
    /// Paint values being previewed and not yet saved. SetTmpCar and SetTmpRim fill them from the
    /// sliders, and BuyPaint writes them to PlayerPrefs and to the spawner.
    /// </summary>
    public Color tmpColor;
    /// <summary>
    /// Scratch colour shared by PaintPrimaryColor and PaintRimColor. Only its RGB is overwritten
    /// from the pearl value, so its alpha is whatever the inspector set.
    /// </summary>
    public Color secondaryColor;
    public float tmpSmoothness;
    public float tmpMetalic;
    public float tmpPearl;
    public Image colorSample;
    #endregion
    #region Suspension Stuff
    public Slider height;
    public Slider frontCamber;
    public Slider rearCamber;
    public Slider offset;
    #endregion
    #region Rim Stuff
    public Text purchaseRimText;
    #endregion
    #region Garage Stuff
    public GameObject garagePrice;
    public Texture[] garageTextures;
    public Material garageMaterial;
    #endregion
    #region Purchase Buttons
    public GameObject purchaseRimButton;
    public GameObject purchasePaintButton;
    public GameObject purchaseCarButton;
    public GameObject purchaseGarageButton;
    public GameObject purchaseStageButton;
    public GameObject purchaseWeightButton;
    #endregion
    #region Texts
    public Text moneyText;
    public Text carPrice;
    public Text rimPrice;
    public Text paintTargetText;
    public Text carPower;
    public Text carTorque;
    public Text stage;
    public Text stagePrice;
    public Text weight;
    public Text weightPrice;
    public Text weightStage;
    public GameObject facebookRewardText;
    #endregion
    /// <summary>
    /// Holds a scene number that is 3 above the matching sceneButtons index, so the default of 3
    /// selects button 0. PaintLevelSelectButtons and SetSceneIndex both subtract 3.
    /// </summary>
    public int sceneIndex = 3;
    /// <summary>
    /// Index into garageTextures. While the player browses it may point at a garage that is not
    /// owned; BackFromGaragePurchase reloads it from GARAGEINDEX.
    /// </summary>
    public int garageIndex;
    /// <summary>
    /// Engine stage shown in the engine panel, from 0 (stock) to 3. RefreshCarPower's switch has no
    /// case for other values.
    /// </summary>
    public int stageIndex;
    /// <summary>
    /// Weight stage shown in the weight panel, from 0 (stock) to 3. Only stage 3 shows the
    /// rollcage.
    /// </summary>
    public int weightIndex;
    /// <summary>
    /// Weight in kilograms worked out by the last RefreshWeight call. It is written to "_WEIGHT"
    /// once the stage is owned.
    /// </summary>
    public float weightKG;
    /// <summary>
    /// When true, StartGame shifts the saved scene index by the number of scene buttons and stores
    /// ISNIGHT as 1.
    /// </summary>
    public bool isNight;
    #region SelectButtons
    public Button carSelectButton;
    public Button wheelSelectButton;
    public Button paintSelectButton;
    public Button suspensionSelectButton;
    public Button engineSelectButton;
    public Button weightSelectButton;
    public Button garageSelectButton;
    #endregion
    #region Audio
    public AudioClip click1;
    public AudioClip click2;
    public AudioClip click3;
    public AudioClip click4;
    public AudioClip denySound;
    public AudioClip[] repairSounds;
    public AudioClip[] paintSounds;
    #endregion
    public AudioSource audioSource;

    #region SceneButtons
    /// <summary>
    /// Inspector-editable entry for one track button. isPlayable gates SetSceneIndex and sets the
    /// button colour in PaintLevelSelectButtons.
    /// </summary>
    [System.Serializable]
    public struct Scene
    {
        public GameObject button;
        public int highScore;
        public Text highScoreText;
        public bool isPlayable;
    }

    public Scene[] sceneButtons;

    public Color unavaliableSceneColor;

    #endregion

    #region GraphicsButtons

    public GameObject lowButton;
    public GameObject mediumButton;
    public GameObject highButton;

    #endregion

    #endregion

    /// <summary>
    /// Flips isNight. Nothing changes on screen here; the flag is read only when StartGame runs.
    /// </summary>
    public void ToggleNight()
    {
        if (!isNight)
        {
            isNight = true;
        }
        else
        {
            isNight = false;
        }
    }

    public void ShowLeaderboards()
    {
        // Opens the leaderboard UI of the platform's Social API. What it shows depends on which
        // social platform is active.
        Social.ShowLeaderboardUI();
    }

    #region Audio Stuff
    /// <summary>
    /// Refetches the AudioSource on every call. A clip that is still playing is never cut off: the
    /// new request is dropped. For example, after a failed purchase plays denySound, the
    /// PlayRandomRepair call that follows finds the source busy and stays silent.
    /// </summary>
    public void PlayAudio(AudioClip clip)
    {
        audioSource = GetComponent<AudioSource>();
        if (!audioSource.isPlaying)
        {
            audioSource.clip = clip;
            audioSource.Play();
        }
    }

    public void PlayRandomRepair()
    {
        audioSource = GetComponent<AudioSource>();
        if (!audioSource.isPlaying)
        {
            // The integer overload of Random.RandomRange excludes its maximum, so the index runs
            // from 0 to Length - 1 and stays inside the array.
            audioSource.clip = repairSounds[Random.RandomRange(0, repairSounds.Length)];
            audioSource.Play();
        }
    }

    public void PlayRandomPaint()
    {
        audioSource = GetComponent<AudioSource>();
        if (!audioSource.isPlaying)
        {
            audioSource.clip = paintSounds[Random.RandomRange(0, paintSounds.Length)];
            audioSource.Play();
        }
    }
    #endregion
    #region Scene Select Stuff

    /// <summary>
    /// Unlocks track buttons 1 to 4 from stored high scores. GetInt returns 0 for a missing key, so
    /// a track with no saved score stays locked. Button 0 is not touched here and keeps its
    /// playable state from the inspector.
    /// </summary>
    public void AvailableTracks()
    {
        // parking
        if (PlayerPrefs.GetInt("ParkingLot_HIGHSCORE") >= 30000)
        {
            sceneButtons[1].isPlayable = true;
            // Hides the high-score text on an unlocked button. A locked button keeps its text
            // visible.
            sceneButtons[1].highScoreText.enabled = false;
        }
        // docks
        if (PlayerPrefs.GetInt("Docks_HIGHSCORE") >= 30000)
        {
            sceneButtons[2].isPlayable = true;
            sceneButtons[2].highScoreText.enabled = false;
        }
        // factory
        if (PlayerPrefs.GetInt("Factory_HIGHSCORE") >= 30000)
        {
            sceneButtons[3].isPlayable = true;
            sceneButtons[3].highScoreText.enabled = false;
        }
        // Tokol
        if (PlayerPrefs.GetInt("Tokol_HIGHSCORE") >= 30000)
        {
            sceneButtons[4].isPlayable = true;
            sceneButtons[4].highScoreText.enabled = false;
        }
    }

    /// <summary>
    /// Shows each button as grey if playable or as unavaliableSceneColor if locked, then marks the
    /// selected scene white. For example, sceneIndex 5 whitens sceneButtons[2]. The white tint is
    /// applied last so that it overrides the loop.
    /// </summary>
    public void PaintLevelSelectButtons()
    {
        for (int i = 0; i < sceneButtons.Length; i++)
        {
            if (sceneButtons[i].isPlayable)
            {
                sceneButtons[i].button.GetComponent<Image>().color = Color.grey;
            }
            else
            {
                sceneButtons[i].button.GetComponent<Image>().color = unavaliableSceneColor;
            }
        }

        sceneButtons[sceneIndex - 3].button.GetComponent<Image>().color = Color.white;
    }

    #endregion
    void Awake()
    {
        // Both lookups happen in Awake, so every Start, and every button handler after it, can use
        // carSpawner and carCameras.
        carSpawner = FindObjectOfType(typeof(CarSpawnerMenu)) as CarSpawnerMenu;
        carCameras = FindObjectOfType(typeof(CarCameras)) as CarCameras;
        sceneIndex = 3;
        // Hides the garage-select canvas and applies the stored garage texture to garageMaterial
        // at load. The call does not touch carSpawner.
        BackFromGaragePurchase();
    }

    /// <summary>
    /// Reached from the buy methods when money is short, and from a UI button. It hides the play,
    /// main and garage canvases so that only the money panel shows.
    /// </summary>
    public void MoreMoney()
    {
        moreMoneyCanvas.SetActive(true);
        playCanvas.SetActive(false);
        mainCanvas.SetActive(false);
        garageCanvas.SetActive(false);
    }
    /// <summary>
    /// Returns to the main menu. It puts back any unbought car or rim preview and resets the camera
    /// to view 0.
    /// </summary>
    public void BackFromMoreMoney()
    {
        moreMoneyCanvas.SetActive(false);
        playCanvas.SetActive(false);
        mainCanvas.SetActive(true);
        carCameras.cameraIndex = 0;
        BackFromCars();
        BackFromRims();
    }

    /// <summary>
    /// Takes a scene number, not a button index: i = 4 checks sceneButtons[1]. A locked track
    /// leaves sceneIndex unchanged.
    /// </summary>
    public void SetSceneIndex(int i)
    {
        if (sceneButtons[i - 3].isPlayable)
        {
            sceneIndex = i;
        }
    }

    /// <summary>
    /// The weight key uses carSpawner.carIndex, so the spawner must have set its index during its
    /// own Awake or earlier. RefreshWeight then updates the weight texts and the rollcage for that
    /// car.
    /// </summary>
    void Start()
    {
        paintTarget = PaintTarget.Car;
        RefreshMoney();

        garageIndex = PlayerPrefs.GetInt("GARAGEINDEX");
        weightIndex = PlayerPrefs.GetInt(carSpawner.carIndex + "_WEIGHTINDEX");
        RefreshWeight();

        CheckIfFacebookRewarded();

        AvailableTracks();
        SetGraphics();
    }

    /// <summary>
    /// The reward text stays visible until FACEBOOKREWARDED exists in PlayerPrefs. Only the key's
    /// presence is checked, not its value.
    /// </summary>
    public void CheckIfFacebookRewarded()
    {
        if (PlayerPrefs.HasKey("FACEBOOKREWARDED"))
        {
            facebookRewardText.SetActive(false);
        }
        else
        {
            facebookRewardText.SetActive(true);
        }
    }

    #region RefreshMenuTextes

    /// <summary>
    /// Car 0 is treated as always owned. Any other car shows its price and the buy button until its
    /// "_CARPURCHASED" flag exists. The first check uses HasKey and the second uses the stored
    /// value 1; BuyCar always writes 1, so both give the same answer.
    /// </summary>
    public void RefreshCarPrice()
    {
        if (carSpawner.carIndex == 0 || PlayerPrefs.HasKey(carSpawner.carIndex + "_CARPURCHASED"))
        {
            carPrice.text = string.Empty;
        }
        else
        {
            carPrice.text = "$" + carSpawner.cars[carSpawner.carIndex].price.ToString();
        }

        if (PlayerPrefs.GetInt(carSpawner.carIndex + "_CARPURCHASED") == 1 || carSpawner.carIndex == 0)
        {
            purchaseCarButton.SetActive(false);
        }
        else { purchaseCarButton.SetActive(true); }
    }

    /// <summary>
    /// Reads MONEY fresh each time. A missing key shows as "$0".
    /// </summary>
    public void RefreshMoney()
    {
        moneyText.text = "$" + PlayerPrefs.GetInt("MONEY").ToString();
    }

    #endregion

    #region Scene Navigation Stuff
    public void ToSceneSelect()
    {
        playCanvas.SetActive(true);
        mainCanvas.SetActive(false);
    }
    public void BackFromSceneSelect()
    {
        playCanvas.SetActive(false);
        mainCanvas.SetActive(true);
    }

    public void ToFacebook()
    {
        mainCanvas.SetActive(false);
        settingsCanvas.SetActive(false);
        facebookCanvas.SetActive(true);
    }

    public void ToSettings()
    {
        mainCanvas.SetActive(false);
        facebookCanvas.SetActive(false);
        settingsCanvas.SetActive(true);
        playCanvas.SetActive(false);
        garageCanvas.SetActive(false);
    }

    public void BackFromSettings()
    {
        mainCanvas.SetActive(true);
        settingsCanvas.SetActive(false);
    }

    public void BackFromFacebook()
    {
        mainCanvas.SetActive(true);
        facebookCanvas.SetActive(false);
    }

    #endregion

    #region Graphics Settings

    /// <summary>
    /// Passing true to SetQualityLevel also applies the costly changes, such as anti-aliasing. The
    /// level is saved so that SetGraphics can highlight it on the next launch.
    /// </summary>
    public void ChangeGraphics(int i)
    {
        QualitySettings.SetQualityLevel(i, true);
        PlayerPrefs.SetInt("GRAPHICS", i);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only recolours the three quality buttons; it does not call SetQualityLevel. With no saved
    /// value, or any value other than 0 to 2, the High button is highlighted.
    /// </summary>
    public void SetGraphics()
    {
        int i;
        if (PlayerPrefs.HasKey("GRAPHICS"))
        {
            i = PlayerPrefs.GetInt("GRAPHICS");
        }
        else
        {
            i = 2;
        }

        // All three buttons are greyed first, so the switch below leaves exactly one white.
        lowButton.GetComponent<Text>().color = Color.grey;
        mediumButton.GetComponent<Text>().color = Color.grey;
        highButton.GetComponent<Text>().color = Color.grey;
        switch (i)
        {

            case 0:
                lowButton.GetComponent<Text>().color = Color.white;
                break;
            case 1:
                mediumButton.GetComponent<Text>().color = Color.white;
                break;
            case 2:
                highButton.GetComponent<Text>().color = Color.white;
                break;
            default:
                highButton.GetComponent<Text>().color = Color.white;
                break;
        }
    }







    #endregion

    #region Facebook Buttons

    /// <summary>
    /// Grants 10000 money once. The FACEBOOKREWARDED key is written in the same save as the money,
    /// so later calls skip the grant.
    /// </summary>
    public void CheckToPayFacebookReward()
    {
        if (!PlayerPrefs.HasKey("FACEBOOKREWARDED"))
        {
            PlayerPrefs.SetInt("MONEY", PlayerPrefs.GetInt("MONEY") + 10000);
            PlayerPrefs.SetInt("FACEBOOKREWARDED", 1);
            PlayerPrefs.Save();
            RefreshMoney();
            CheckIfFacebookRewarded();
        }
    }

    /// <summary>
    /// Pays the one-time reward before opening the browser, so the grant is saved even if the app
    /// is sent to the background.
    /// </summary>
    public void ToObrezaRacing()
    {
        CheckToPayFacebookReward();
        Application.OpenURL("https://racingteam.example/");
    }
    public void ToAllaRoGames()
    {
        CheckToPayFacebookReward();
        Application.OpenURL("https://gamestudio.example/");
    }

    #endregion

    /// <summary>
    /// Resets all seven tab buttons to white. Each To method then greys its own tab to mark it
    /// active.
    /// </summary>
    public void WhiteOutEverySelectButton()
    {
        carSelectButton.image.color = Color.white;
        wheelSelectButton.image.color = Color.white;
        paintSelectButton.image.color = Color.white;
        suspensionSelectButton.image.color = Color.white;
        engineSelectButton.image.color = Color.white;
        weightSelectButton.image.color = Color.white;
        garageSelectButton.image.color = Color.white;
    }

    #region Main navigation
    /// <summary>
    /// Entry point of the garage tabs. It reverts unbought previews from the other panels, sets the
    /// arrow states and price for the current car, and points the camera at view 0.
    /// </summary>
    public void ToCarSelect()
    {
        carSelectCanvas.SetActive(true);
        wheelSelectCanvas.SetActive(false);
        CheckCarSelectArrows();
        carCameras.cameraIndex = 0;
        BackFromRims();
        BackFromPaint();
        BackFromGaragePurchase();
        BackFromEngine();
        BackFromWeight();
        suspensionCanvas.SetActive(false);
        RefreshCarPrice();
        WhiteOutEverySelectButton();
        carSelectButton.image.color = Color.grey;
    }
    /// <summary>
    /// Switches the camera to view 1 and reverts unbought previews from the other tabs. Then
    /// PaintRimsWhenChange repaints the rims that are now fitted.
    /// </summary>
    public void ToRimSelect()
    {
        carSelectCanvas.SetActive(false);
        wheelSelectCanvas.SetActive(true);
        suspensionCanvas.SetActive(false);
        paintCanvas.SetActive(false);
        CheckRimSelectArrows();
        CheckRimPurchasedOrOwned();
        carCameras.cameraIndex = 1;
        BackFromCars();
        BackFromPaint();
        BackFromSuspension();
        BackFromGaragePurchase();
        BackFromEngine();
        BackFromWeight();
        carSpawner.PaintRimsWhenChange();
        WhiteOutEverySelectButton();
        wheelSelectButton.image.color = Color.grey;
    }

    /// <summary>
    /// Fills the sliders from the spawner's committed body colour. The buy button stays hidden
    /// until a slider change calls SetTmpColor.
    /// </summary>
    public void ToPaint()
    {
        mainCanvas.SetActive(false);
        carSelectCanvas.SetActive(false);
        wheelSelectCanvas.SetActive(false);
        suspensionCanvas.SetActive(false);
        BackFromCars();
        BackFromRims();
        BackFromSuspension();
        BackFromGaragePurchase();
        BackFromEngine();
        BackFromWeight();
        paintCanvas.SetActive(true);
        SetSlidersToMatchColor(carSpawner.spawnedCarColor);
        purchasePaintButton.SetActive(false);
        WhiteOutEverySelectButton();
        paintSelectButton.image.color = Color.grey;
    }

    /// <summary>
    /// carSpawner.InitializeValues runs before the sliders are read, so SetSlidersToMatchSuspension
    /// copies the spawner's freshly set suspension fields.
    /// </summary>
    public void ToSuspension()
    {
        mainCanvas.SetActive(false);
        carSelectCanvas.SetActive(false);
        wheelSelectCanvas.SetActive(false);
        paintCanvas.SetActive(false);
        BackFromCars();
        BackFromPaint();
        BackFromRims();
        BackFromGaragePurchase();
        BackFromEngine();
        BackFromWeight();
        suspensionCanvas.SetActive(true);
        carSpawner.InitializeValues();
        SetSlidersToMatchSuspension();
        WhiteOutEverySelectButton();
        suspensionSelectButton.image.color = Color.grey;
    }

    /// <summary>
    /// Leaves garageIndex as it is; BackFromGaragePurchase, run by the other tabs, has already
    /// reloaded it from GARAGEINDEX. The arrows and the buy button are then set for that garage.
    /// </summary>
    public void ToGaragePurchase()
    {
        mainCanvas.SetActive(false);
        carSelectCanvas.SetActive(false);
        wheelSelectCanvas.SetActive(false);
        paintCanvas.SetActive(false);
        BackFromCars();
        BackFromPaint();
        BackFromRims();
        BackFromEngine();
        BackFromWeight();
        garageSelectCanvas.SetActive(true);
        CheckGarageSelectArrows();
        CheckGaragePurchaseButton();
        WhiteOutEverySelectButton();
        garageSelectButton.image.color = Color.grey;
    }

    /// <summary>
    /// Loads the saved engine stage for the current car before RefreshCarPower, so the panel opens
    /// on the stage already owned.
    /// </summary>
    public void ToEngine()
    {
        mainCanvas.SetActive(false);
        carSelectCanvas.SetActive(false);
        wheelSelectCanvas.SetActive(false);
        paintCanvas.SetActive(false);
        suspensionCanvas.SetActive(false);
        BackFromCars();
        BackFromPaint();
        BackFromRims();
        BackFromGaragePurchase();
        BackFromWeight();
        engineCanvas.SetActive(true);
        stageIndex = PlayerPrefs.GetInt(carSpawner.carIndex + "_STAGEINDEX");
        RefreshCarPower();
        WhiteOutEverySelectButton();
        engineSelectButton.image.color = Color.grey;
    }

    /// <summary>
    /// Loads the saved weight stage for this car. RefreshWeight then fixes the weight text, the
    /// price and the rollcage.
    /// </summary>
    public void ToWeight()
    {
        mainCanvas.SetActive(false);
        carSelectCanvas.SetActive(false);
        wheelSelectCanvas.SetActive(false);
        paintCanvas.SetActive(false);
        suspensionCanvas.SetActive(false);
        BackFromCars();
        BackFromPaint();
        BackFromRims();
        BackFromGaragePurchase();
        BackFromEngine();
        weightCanvas.SetActive(true);
        weightIndex = PlayerPrefs.GetInt(carSpawner.carIndex + "_WEIGHTINDEX");
        RefreshWeight();
        WhiteOutEverySelectButton();
        weightSelectButton.image.color = Color.grey;
    }
    #endregion

    #region Back Buttons
    /// <summary>
    /// Reverts to the saved stage when the viewed weight stage was not bought. The rollcage is
    /// hidden unless the resulting stage is 3. RefreshWeight then shows it again for stage 3 and
    /// writes the owned stage back to PlayerPrefs.
    /// </summary>
    public void BackFromWeight()
    {
        weightCanvas.SetActive(false);
        if (!PlayerPrefs.HasKey(carSpawner.carIndex + "_WEIGHTINDEX_" + weightIndex + "_PURCHASED"))
        {
            weightIndex = PlayerPrefs.GetInt(carSpawner.carIndex + "_WEIGHTINDEX");
        }
        if (weightIndex != 3)
        {
            carSpawner.ShowRollcage(false);
        }
        RefreshWeight();
    }
    #endregion

    #region RefreshStageAndWeightTexts
    /// <summary>
    /// Works out the weight from the spawner's base weight: ×0.9, ×0.85 and ×0.8 for stages 1 to 3.
    /// For example, 1200 kg at stage 2 gives 1020 KG, and a price of 50000 gives an upgrade cost of
    /// 50000 / 20 × 2 = $5000. The price is an integer, so /20 truncates.
    /// </summary>
    public void RefreshWeight()
    {
        switch (weightIndex)
        {
            case 3:
                weight.text = Mathf.RoundToInt(carSpawner.weight * 0.8f) + " KG";
                weightKG = carSpawner.weight * 0.8f;
                weightStage.text = "Stage 3";
                weightPrice.text = "$" + (carSpawner.cars[carSpawner.carIndex].price / 20 * weightIndex);
                carSpawner.ShowRollcage(true);
                break;
            case 2:
                weight.text = Mathf.RoundToInt(carSpawner.weight * 0.85f) + " KG";
                weightKG = carSpawner.weight * 0.85f;
                weightStage.text = "Stage 2";
                weightPrice.text = "$" + (carSpawner.cars[carSpawner.carIndex].price / 20 * weightIndex);
                carSpawner.ShowRollcage(false);
                break;
            case 1:
                weight.text = Mathf.RoundToInt(carSpawner.weight * 0.9f) + " KG";
                weightKG = carSpawner.weight * 0.9f;
                weightStage.text = "Stage 1";
                weightPrice.text = "$" + (carSpawner.cars[carSpawner.carIndex].price / 20 * weightIndex);
                carSpawner.ShowRollcage(false);
                break;
            case 0:
                weight.text = Mathf.RoundToInt(carSpawner.weight) + " KG";
                weightKG = carSpawner.weight;
                weightStage.text = "Stock";
                weightPrice.text = string.Empty;
                carSpawner.ShowRollcage(false);
                break;
        }
        // The purchase flag is keyed "_WEIGHTINDEX_", which is what BuyWeightStage writes.
        if (PlayerPrefs.HasKey(carSpawner.carIndex + "_WEIGHTINDEX_" + weightIndex + "_PURCHASED") || weightIndex == 0)
        {
            // Persisting here means that just viewing an owned stage makes it the car's active
            // stage, with no separate confirm step. Stage 0 is always free, so selecting it resets
            // the stored weight to stock.
            purchaseWeightButton.SetActive(false);
            weightPrice.text = string.Empty;
            PlayerPrefs.SetInt(carSpawner.carIndex + "_WEIGHT", Mathf.RoundToInt(weightKG));
            PlayerPrefs.SetInt(carSpawner.carIndex + "_WEIGHTINDEX", weightIndex);
            PlayerPrefs.Save();
        }
        else
        {
            purchaseWeightButton.SetActive(true);
        }
    }


    /// <summary>
    /// Used by the stage buttons. It only previews: PlayerPrefs changes only if the stage is owned
    /// or 0.
    /// </summary>
    public void SetWeightStage(int stage)
    {
        weightIndex = stage;
        RefreshWeight();
    }

    /// <summary>
    /// Works out the shown figures from the spawner's power, adding stockPower/20 for each stage.
    /// For example, power 2590, stockPower 2000 and stage 1 give 2590/12.95 + 100 = 300 HP and 259
    /// + 100 = 359 NM.
    /// </summary>
    public void RefreshCarPower()
    {
        carPower.text = Mathf.RoundToInt(carSpawner.power / 12.95f + (carSpawner.stockPower / 20f) * stageIndex) + " HP";
        carTorque.text = Mathf.RoundToInt(carSpawner.power / 10f + (carSpawner.stockPower / 20f) * stageIndex) + " NM";

        switch (stageIndex)
        {
            case 3:
                stage.text = "Stage 3";
                if (PlayerPrefs.HasKey(carSpawner.carIndex + "_ENGINESTAGE_" + stageIndex + "_PURCHASED"))
                {
                    stagePrice.text = string.Empty;
                }
                else
                {
                    // The engine price is the stage number times the car price. For example, stage
                    // 2 on a 50000 car costs $100000.
                    stagePrice.text = "$" + Mathf.Round(stageIndex * carSpawner.cars[carSpawner.carIndex].price).ToString();
                }
                break;
            case 2:
                stage.text = "Stage 2";
                if (PlayerPrefs.HasKey(carSpawner.carIndex + "_ENGINESTAGE_" + stageIndex + "_PURCHASED"))
                {
                    stagePrice.text = string.Empty;
                }
                else
                {
                    stagePrice.text = "$" + Mathf.Round(stageIndex * carSpawner.cars[carSpawner.carIndex].price).ToString();
                }
                break;
            case 1:
                stage.text = "Stage 1";
                if (PlayerPrefs.HasKey(carSpawner.carIndex + "_ENGINESTAGE_" + stageIndex + "_PURCHASED"))
                {
                    stagePrice.text = string.Empty;
                }
                else
                {
                    stagePrice.text = "$" + Mathf.Round(stageIndex * carSpawner.cars[carSpawner.carIndex].price).ToString();
                }
                break;
            case 0:
                stage.text = "Stock";
                stagePrice.text = string.Empty;
                break;
        }

        // For an owned stage, or stock, it saves power + stockPower/4 × stage and the stage index.
        // For example, 2590 + 500 × 1 = 3090 at stage 1.
        if (PlayerPrefs.HasKey(carSpawner.carIndex + "_ENGINESTAGE_" + stageIndex + "_PURCHASED") || stageIndex == 0)
        {
            purchaseStageButton.SetActive(false);
            PlayerPrefs.SetInt(carSpawner.carIndex + "_POWER", Mathf.RoundToInt(carSpawner.power + carSpawner.stockPower / 4f * stageIndex));
            PlayerPrefs.SetInt(carSpawner.carIndex + "_STAGEINDEX", stageIndex);
            PlayerPrefs.Save();
        }
        else
        {
            purchaseStageButton.SetActive(true);
        }
    }

    public void SetStage(int stage)
    {
        stageIndex = stage;
        RefreshCarPower();
    }

    /// <summary>
    /// The cost must not be more than the current money; an exact balance is accepted. On success
    /// it saves the ownership flag and the stage, then refreshes so that RefreshCarPower stores the
    /// new power.
    /// </summary>
    public void BuyEngineStage()
    {
        if (PlayerPrefs.GetInt("MONEY") - Mathf.Round(stageIndex * carSpawner.cars[carSpawner.carIndex].price) >= 0)
        {
            PlayerPrefs.SetInt("MONEY", Mathf.RoundToInt(PlayerPrefs.GetInt("MONEY") - (Mathf.Round(stageIndex * carSpawner.cars[carSpawner.carIndex].price))));
            PlayerPrefs.SetInt(carSpawner.carIndex + "_ENGINESTAGE_" + stageIndex + "_PURCHASED", 1);
            PlayerPrefs.SetInt(carSpawner.carIndex + "_ENGINESTAGE", stageIndex);
            PlayerPrefs.Save();
            RefreshCarPower();
            RefreshMoney();
        }
        else
        {
            MoreMoney();
            PlayAudio(denySound);
        }
        // Runs after both branches. On the failure branch denySound is usually still playing, so
        // PlayAudio's busy check drops this sound.
        PlayRandomRepair();
    }
    /// <summary>
    /// Uses Mathf.Round(weightIndex × price / 20). For example, stage 3 on a 50000 car costs 7500.
    /// </summary>
    public void BuyWeightStage()
    {
        if (PlayerPrefs.GetInt("MONEY") - Mathf.Round(weightIndex * carSpawner.cars[carSpawner.carIndex].price / 20) >= 0)
        {
            PlayerPrefs.SetInt("MONEY", Mathf.RoundToInt(PlayerPrefs.GetInt("MONEY") - Mathf.Round(weightIndex * carSpawner.cars[carSpawner.carIndex].price / 20)));
            PlayerPrefs.SetInt(carSpawner.carIndex + "_WEIGHTINDEX_" + weightIndex + "_PURCHASED", 1);
            PlayerPrefs.SetInt(carSpawner.carIndex + "_WEIGHTINDEX", weightIndex);
            PlayerPrefs.SetInt(carSpawner.carIndex + "_WEIGHT", Mathf.RoundToInt(weightKG));
            PlayerPrefs.Save();
            // The "_WEIGHTINDEX_…_PURCHASED" flag is already written, so this refresh takes the
            // owned branch and hides the buy button.
            RefreshWeight();
            RefreshMoney();
        }
        else
        {
            MoreMoney();
            PlayAudio(denySound);

        }
        PlayRandomRepair();

    }

    /// <summary>
    /// Drops any unbought engine preview by reloading the saved stage for the current car.
    /// </summary>
    public void BackFromEngine()
    {
        engineCanvas.SetActive(false);

        stageIndex = PlayerPrefs.GetInt(carSpawner.carIndex + "_STAGEINDEX");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Also called from Awake. It applies garageTextures[GARAGEINDEX] to the shared material; a
    /// stored index outside the array would throw here.
    /// </summary>
    public void BackFromGaragePurchase()
    {
        garageSelectCanvas.SetActive(false);
        garageIndex = PlayerPrefs.GetInt("GARAGEINDEX");
        garageMaterial.SetTexture("_MainTex", garageTextures[garageIndex]);
    }

    #endregion

    #region Secondary Navigation Stuff (To Garage)
    /// <summary>
    /// Calling ToCarSelect also makes the car tab the panel shown first on entry.
    /// </summary>
    public void ToGarage()
    {
        garageCanvas.SetActive(true);
        mainCanvas.SetActive(false);
        ToCarSelect();
    }

    public void BackFromSuspension()
    {
       
    }

    /// <summary>
    /// Runs every BackFrom method, so all unbought car, rim, paint, garage, engine and weight
    /// previews are reverted before the main menu shows.
    /// </summary>
    public void BackFromGarage()
    {
        garageCanvas.SetActive(false);
        wheelSelectCanvas.SetActive(false);
        paintCanvas.SetActive(false);
        mainCanvas.SetActive(true);
        BackFromCars();
        BackFromRims();
        BackFromPaint();
        BackFromGaragePurchase();
        BackFromEngine();
        BackFromWeight();
        carCameras.cameraIndex = 0;
    }

    /// <summary>
    /// Repaints the body from the spawner's committed colour fields. This drops any slider preview
    /// that BuyPaint did not copy into those fields.
    /// </summary>
    public void BackFromPaint()
    {
        paintCanvas.SetActive(false);
        PaintPrimaryColor(carSpawner.spawnedCarColor, carSpawner.metalic, carSpawner.smoothness, carSpawner.pearl);
    }

    /// <summary>
    /// A wheelIndex of -1 needs no purchase. Any other rim without a "_RIMPURCHASED" flag is
    /// replaced by the saved "_RIMINDEX", or by -1 if no rim was ever saved, and then refitted.
    /// </summary>
    public void BackFromRims()
    {
        wheelSelectCanvas.SetActive(false);
        if (!PlayerPrefs.HasKey(carSpawner.carIndex + "_" + carSpawner.wheelIndex + "_RIMPURCHASED") && carSpawner.wheelIndex != -1)
        {
            if (PlayerPrefs.HasKey(carSpawner.carIndex + "_RIMINDEX"))
            {
                carSpawner.wheelIndex = PlayerPrefs.GetInt(carSpawner.carIndex + "_RIMINDEX");
            }
            else { carSpawner.wheelIndex = -1; }
            carSpawner.SetWheels();

        }
        carCameras.cameraIndex = 0;
        carSpawner.PaintRimsWhenChange();
    }
    #endregion

    #region Rim Stuff

    /// <summary>
    /// Rims have a fixed price of 20000, and the check needs more than 20000 in MONEY. For example,
    /// exactly 20000 is sent to MoreMoney.
    /// </summary>
    public void BuyRim()
    {
        if (PlayerPrefs.GetInt("MONEY") - 20000 > 0)
        {
            // Marks the rim owned on first purchase. Both branches make it the car's saved rim, so
            // BackFromRims keeps it.
            if (!PlayerPrefs.HasKey(carSpawner.carIndex + "_" + carSpawner.wheelIndex + "_RIMPURCHASED"))
            {
                PlayerPrefs.SetInt(carSpawner.carIndex + "_" + carSpawner.wheelIndex + "_RIMPURCHASED", 1);
                PlayerPrefs.SetInt(carSpawner.carIndex + "_RIMINDEX", carSpawner.wheelIndex);
            }
            else
            {
                PlayerPrefs.SetInt(carSpawner.carIndex + "_RIMINDEX", carSpawner.wheelIndex);
            }


            PlayerPrefs.SetInt("MONEY", PlayerPrefs.GetInt("MONEY") - 20000);
            PlayerPrefs.Save();
            CheckRimPurchasedOrOwned();
            RefreshMoney();
        }
        else
        {
            MoreMoney();
        }
    }

    /// <summary>
    /// Shows the buy button and price only for a rim that is neither owned nor -1, which matches
    /// the check BackFromRims uses to revert.
    /// </summary>
    public void CheckRimPurchasedOrOwned()
    {
        if (!PlayerPrefs.HasKey(carSpawner.carIndex + "_" + carSpawner.wheelIndex + "_RIMPURCHASED") && carSpawner.wheelIndex != -1)
        {
            purchaseRimButton.SetActive(true);
            rimPrice.gameObject.SetActive(true);
        }
        else
        {
            purchaseRimButton.SetActive(false);
            rimPrice.gameObject.SetActive(false);
        }
    }



    #endregion

    #region Paint Stuff
    /// <summary>
    /// Saves body paint under per-car keys, or rim paint under per-car-and-rim keys, so each rim
    /// model keeps its own colour. Copying the values into the spawner afterwards is what lets
    /// BackFromPaint's repaint keep the new colour instead of reverting it.
    /// </summary>
    public void BuyPaint()
    {
        if (paintTarget == PaintTarget.Car)
        {
            PlayerPrefs.SetFloat(carSpawner.carIndex + "_CARCOLOR_R", tmpColor.r);
            PlayerPrefs.SetFloat(carSpawner.carIndex + "_CARCOLOR_G", tmpColor.g);
            PlayerPrefs.SetFloat(carSpawner.carIndex + "_CARCOLOR_B", tmpColor.b);
            PlayerPrefs.SetFloat(carSpawner.carIndex + "_CARCOLOR_SMOOTHNESS", tmpSmoothness);
            PlayerPrefs.SetFloat(carSpawner.carIndex + "_CARCOLOR_METALIC", tmpMetalic);
            PlayerPrefs.SetFloat(carSpawner.carIndex + "_CARCOLOR_PEARL", tmpPearl);
            PlayerPrefs.Save();
            PaintPrimaryColor(tmpColor, tmpMetalic, tmpSmoothness, tmpPearl);

            carSpawner.spawnedCarColor.r = tmpColor.r;
            carSpawner.spawnedCarColor.g = tmpColor.g;
            carSpawner.spawnedCarColor.b = tmpColor.b;
            carSpawner.pearl = tmpPearl;
            carSpawner.metalic = tmpMetalic;
            carSpawner.smoothness = tmpSmoothness;
        }
        else if (paintTarget == PaintTarget.Rim)
        {
            PlayerPrefs.SetFloat(carSpawner.carIndex + "_" + carSpawner.wheelIndex + "_RIMCOLOR_R", tmpColor.r);
            PlayerPrefs.SetFloat(carSpawner.carIndex + "_" + carSpawner.wheelIndex + "_RIMCOLOR_G", tmpColor.g);
            PlayerPrefs.SetFloat(carSpawner.carIndex + "_" + carSpawner.wheelIndex + "_RIMCOLOR_B", tmpColor.b);
            PlayerPrefs.SetFloat(carSpawner.carIndex + "_" + carSpawner.wheelIndex + "_RIMCOLOR_SMOOTHNESS", tmpSmoothness);
            PlayerPrefs.SetFloat(carSpawner.carIndex + "_" + carSpawner.wheelIndex + "_RIMCOLOR_METALIC", tmpMetalic);
            PlayerPrefs.SetFloat(carSpawner.carIndex + "_" + carSpawner.wheelIndex + "_RIMCOLOR_PEARL", tmpPearl);
            PlayerPrefs.Save();
            PaintRimColor(tmpColor, tmpMetalic, tmpSmoothness, tmpPearl);

            carSpawner.spawnedRimColor.r = tmpColor.r;
            carSpawner.spawnedRimColor.g = tmpColor.g;
            carSpawner.spawnedRimColor.b = tmpColor.b;
            carSpawner.rimPearl = tmpPearl;
            carSpawner.rimMetalic = tmpMetalic;
            carSpawner.rimSmootness = tmpSmoothness;
        }
        purchasePaintButton.SetActive(false);
        RefreshMoney();
    }

    /// <summary>
    /// Also moves the camera: view 1 for rims, view 0 for the body. The sliders are reloaded from
    /// the newly chosen target's committed colour.
    /// </summary>
    public void SwitchPaintTarget()
    {
        if (paintTarget == PaintTarget.Car)
        {
            paintTarget = PaintTarget.Rim;
            paintTargetText.text = "Car";
            carCameras.cameraIndex = 1;
            SetSlidersToMatchColor(carSpawner.spawnedRimColor);
        }
        else
        {
            paintTarget = PaintTarget.Car;
            paintTargetText.text = "Rim";
            carCameras.cameraIndex = 0;
            SetSlidersToMatchColor(carSpawner.spawnedCarColor);
        }
    }

    /// <summary>
    /// The colour parameter is used only when the target is Car. In Rim mode the sliders always
    /// read the spawner's rim fields.
    /// </summary>
    public void SetSlidersToMatchColor(Color color)
    {

        if (paintTarget == PaintTarget.Car)
        {
            r.value = color.r;
            g.value = color.g;
            b.value = color.b;
            pearlSlider.value = carSpawner.pearl;
            smootnessSlider.value = carSpawner.smoothness;
            metalicSlider.value = carSpawner.metalic;
        }
        else
        {
            r.value = carSpawner.spawnedRimColor.r;
            g.value = carSpawner.spawnedRimColor.g;
            b.value = carSpawner.spawnedRimColor.b;
            pearlSlider.value = carSpawner.rimPearl;
            smootnessSlider.value = carSpawner.rimSmootness;
            metalicSlider.value = carSpawner.rimMetalic;
        }
    }

    #endregion
    #region Suspension Stuff
    /// <summary>
    /// Copies the spawner's current values into the four sliders. ToSuspension calls
    /// InitializeValues first, so those values are already set.
    /// </summary>
    public void SetSlidersToMatchSuspension()
    {
        height.value = carSpawner.suspensionHeight;
        frontCamber.value = carSpawner.frontCamber;
        rearCamber.value = carSpawner.rearCamber;
        offset.value = carSpawner.frontOffset;
    }

    /// <summary>
    /// Applies the four slider values to the spawner, then saves them for the current car.
    /// </summary>
    public void SetSuspension()
    {
        carSpawner.SetSuspensionWithSlider(height.value);
        carSpawner.SetFrontCamber(frontCamber.value);
        carSpawner.SetRearCamber(rearCamber.value);
        carSpawner.SetOffset(offset.value);
        
        PlayerPrefs.SetFloat(carSpawner.carIndex + "_FRONTCAMBER", frontCamber.value);
        PlayerPrefs.SetFloat(carSpawner.carIndex + "_REARCAMBER", rearCamber.value);
        PlayerPrefs.SetFloat(carSpawner.carIndex + "_SUSPENSIONHEIGHT", height.value);
        // Each offset is scaled by (1 + camber / 9) from the wheel collider on that side. For
        // example, slider 0.1 with camber 9 saves 0.2, and camber 0 saves 0.1 unchanged.
        PlayerPrefs.SetFloat(carSpawner.carIndex + "_REAROFFSET", offset.value * (1 + carSpawner.RL_Wheel.GetComponent<RCC_WheelCollider>().camber / 9));
        PlayerPrefs.SetFloat(carSpawner.carIndex + "_FRONTOFFSET", offset.value * (1 + carSpawner.FL_Wheel.GetComponent<RCC_WheelCollider>().camber / 9));
        PlayerPrefs.Save();

       
        // Moves the spawned car up by Time.deltaTime / 10 each time it is called.
        carSpawner.spawnedCar.transform.Translate(Vector3.up * Time.deltaTime / 10);
    }
    #endregion

    #region Paint Stuff
    /// <summary>
    /// Starts from the committed colour so that its alpha carries over, and takes only RGB from the
    /// sliders. The result is applied at once as a preview and shown in colorSample, and the buy
    /// button is turned on.
    /// </summary>
    public void SetTmpCar()
    {
        tmpColor = carSpawner.spawnedCarColor;
        tmpColor.r = r.value;
        tmpColor.g = g.value;
        tmpColor.b = b.value;
        tmpPearl = pearlSlider.value;
        tmpSmoothness = smootnessSlider.value;
        tmpMetalic = metalicSlider.value;
        PaintPrimaryColor(tmpColor, tmpMetalic, tmpSmoothness, tmpPearl);
        colorSample.color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 100);
        purchasePaintButton.SetActive(true);
    }

    public void SetTmpRim()
    {
        tmpColor = carSpawner.spawnedRimColor;
        tmpColor.r = r.value;
        tmpColor.g = g.value;
        tmpColor.b = b.value;
        tmpPearl = pearlSlider.value;
        tmpSmoothness = smootnessSlider.value;
        tmpMetalic = metalicSlider.value;
        PaintRimColor(tmpColor, tmpMetalic, tmpSmoothness, tmpPearl);
        colorSample.color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 100);
        purchasePaintButton.SetActive(true);
    }

    /// <summary>
    /// The paint sliders' handler: it previews on whichever material paintTarget selects.
    /// </summary>
    public void SetTmpColor()
    {
        if (paintTarget == PaintTarget.Car)
        {
            SetTmpCar();
        }
        else
        {
            SetTmpRim();
        }
    }

    public void SetSpawnedColorValues()
    {
    }

    /// <summary>
    /// Writes the main colour to "_BaseColorInside" and a grey built from pearl to
    /// "_BaseColorOutside". For example, pearl 0.3 gives (0.3, 0.3, 0.3). Metallic and smoothness
    /// go to their own float properties. It edits the car's carColor material directly, so every
    /// object using that material changes too.
    /// </summary>
    public void PaintPrimaryColor(Color color, float metalic, float smoothness, float pearl)
    {
        carSpawner.cars[carSpawner.carIndex].carColor.SetColor("_BaseColorInside", color);
        secondaryColor.r = pearl;
        secondaryColor.g = pearl;
        secondaryColor.b = pearl;
        carSpawner.cars[carSpawner.carIndex].carColor.SetColor("_BaseColorOutside", secondaryColor);
        carSpawner.cars[carSpawner.carIndex].carColor.SetFloat("_BaseMetallness", metalic);
        carSpawner.cars[carSpawner.carIndex].carColor.SetFloat("_SmoothnessMultiplier", smoothness);
    }

    /// <summary>
    /// Does the same as PaintPrimaryColor but on the car's rimColor material, and shares the same
    /// secondaryColor scratch field.
    /// </summary>
    public void PaintRimColor(Color color, float metalic, float smoothness, float pearl)
    {
        carSpawner.cars[carSpawner.carIndex].rimColor.SetColor("_BaseColorInside", color);
        secondaryColor.r = pearl;
        secondaryColor.g = pearl;
        secondaryColor.b = pearl;
        carSpawner.cars[carSpawner.carIndex].rimColor.SetColor("_BaseColorOutside", secondaryColor);
        carSpawner.cars[carSpawner.carIndex].rimColor.SetFloat("_BaseMetallness", metalic);
        carSpawner.cars[carSpawner.carIndex].rimColor.SetFloat("_SmoothnessMultiplier", smoothness);
    }
    #endregion
    /// <summary>
    /// Car 0 counts as owned. If the car on show is not owned, the saved CARINDEX car is respawned;
    /// otherwise the car on show becomes the saved one.
    /// </summary>
    public void BackFromCars()
    {
        if (!PlayerPrefs.HasKey(carSpawner.carIndex + "_CARPURCHASED") && carSpawner.carIndex != 0)
        {
            // Sets the index first, so the spawn, its tuning and its paint all read the restored car.
            carSpawner.carIndex = PlayerPrefs.GetInt("CARINDEX");
            carSpawner.SpawnCar(carSpawner.carIndex);
        }
        else
        {
            PlayerPrefs.SetInt("CARINDEX", carSpawner.carIndex);
            PlayerPrefs.Save();
        }
    }

    #region Garage Stuff
    /// <summary>
    /// Hides the previous arrow at the first garage and the next arrow at the last. Index 0 is
    /// checked first, so with a single texture the next arrow stays visible.
    /// </summary>
    public void CheckGarageSelectArrows()
    {
        if (garageIndex == 0)
        {
            previousGarage.SetActive(false);
            nextGarage.SetActive(true);
        }
        else if (garageIndex == garageTextures.Length - 1)
        {
            nextGarage.SetActive(false);
            previousGarage.SetActive(true);
        }
        else if (garageIndex > 0 && garageIndex < garageTextures.Length)
        {
            nextGarage.SetActive(true);
            previousGarage.SetActive(true);
        }
        RefreshGaragePrice();
    }
    public void RefreshGaragePrice()
    {
    }

    /// <summary>
    /// Every garage costs 100000, and an exact balance is accepted. The bought garage becomes the
    /// saved GARAGEINDEX straight away.
    /// </summary>
    public void BuyGarage()
    {
        if (PlayerPrefs.GetInt("MONEY") - 100000 >= 0)
        {
            PlayerPrefs.SetInt("GARAGEINDEX", garageIndex);
            PlayerPrefs.SetInt("GARAGE_" + garageIndex + "_PURCHASED", 1);
            PlayerPrefs.SetInt("MONEY", PlayerPrefs.GetInt("MONEY") - 100000);
            PlayerPrefs.Save();
            CheckGaragePurchaseButton();
            RefreshMoney();
        }
        else
        {
            MoreMoney();
        }

    }

    /// <summary>
    /// Garage 0 is free. The button and the price show only for a garage with no
    /// "GARAGE_n_PURCHASED" key.
    /// </summary>
    public void CheckGaragePurchaseButton()
    {
        if (PlayerPrefs.HasKey("GARAGE_" + garageIndex + "_PURCHASED") || garageIndex == 0)
        {
            purchaseGarageButton.SetActive(false);
            garagePrice.SetActive(false);
        }
        else
        {
            purchaseGarageButton.SetActive(true);
            garagePrice.SetActive(true);
        }
    }
    #endregion

    #region Car Stuff
    /// <summary>
    /// Arrow visibility is the only bound on carIndex: NextCar and PreviousCar step it without
    /// checks, so the next arrow must be hidden at the last car and the previous arrow at car 0.
    /// RefreshCarPrice runs after the arrows.
    /// </summary>
    public void CheckCarSelectArrows()
    {
        if (carSpawner.carIndex == 0)
        {
            previousCar.SetActive(false);
            nextCar.SetActive(true);
        }
        else if (carSpawner.carIndex == carSpawner.cars.Length - 1)
        {
            nextCar.SetActive(false);
            previousCar.SetActive(true);
        }
        else if (carSpawner.carIndex > 0 && carSpawner.carIndex < carSpawner.cars.Length)
        {
            nextCar.SetActive(true);
            previousCar.SetActive(true);
        }
        RefreshCarPrice();
    }

    /// <summary>
    /// Rims run from -1 to wheels.Length - 1 of the RCC_ChangableWheels singleton. These arrows are
    /// the only bound NextRim and PreviousRim have.
    /// </summary>
    public void CheckRimSelectArrows()
    {
        if (carSpawner.wheelIndex == -1)
        {
            previousRim.SetActive(false);
            nextRim.SetActive(true);
        }
        else if (carSpawner.wheelIndex == RCC_ChangableWheels.Instance.wheels.Length - 1)
        {
            nextRim.SetActive(false);
            previousRim.SetActive(true);
        }
        else if (carSpawner.wheelIndex > -1 && carSpawner.wheelIndex < RCC_ChangableWheels.Instance.wheels.Length)
        {
            nextRim.SetActive(true);
            previousRim.SetActive(true);
        }

    }

    /// <summary>
    /// The money must be more than the price; an exact balance fails. Buying also makes the car the
    /// saved CARINDEX, so BackFromCars keeps it.
    /// </summary>
    public void BuyCar()
    {
        if (PlayerPrefs.GetInt("MONEY") - carSpawner.cars[carSpawner.carIndex].price > 0)
        {

            PlayerPrefs.SetInt(carSpawner.carIndex + "_CARPURCHASED", 1);
            PlayerPrefs.SetInt("CARINDEX", carSpawner.carIndex);
            PlayerPrefs.SetInt("MONEY", PlayerPrefs.GetInt("MONEY") - carSpawner.cars[carSpawner.carIndex].price);

            RefreshMoney();
            purchaseCarButton.SetActive(false);

            PlayerPrefs.Save();
        }
        else
        {
            MoreMoney();
        }

    }

    /// <summary>
    /// After spawning, the body and rim paint are set from the new car's committed values. The car
    /// becomes the saved one only if it is owned. RefreshWeight runs 0.01 s later, by method name
    /// through Invoke, so renaming RefreshWeight breaks this call without a compile error.
    /// </summary>
    public void NextCar()
    {
        carSpawner.carIndex++;
        carSpawner.SpawnCar(carSpawner.carIndex);
        CheckCarSelectArrows();
        BackFromPaint();
        PaintPrimaryColor(carSpawner.spawnedCarColor, carSpawner.metalic, carSpawner.smoothness, carSpawner.pearl);

        PaintRimColor(carSpawner.spawnedRimColor, carSpawner.rimMetalic, carSpawner.rimSmootness, carSpawner.rimPearl);

        if (PlayerPrefs.GetInt(carSpawner.carIndex + "_CARPURCHASED") == 1)
        {
            PlayerPrefs.SetInt("CARINDEX", carSpawner.carIndex);
            PlayerPrefs.Save();
        }

        weightIndex = PlayerPrefs.GetInt(carSpawner.carIndex + "_WEIGHTINDEX");
        Invoke("RefreshWeight", 0.01f);
    }
    /// <summary>
    /// Mirrors NextCar in the other direction. It depends on the previous arrow being hidden at car
    /// 0.
    /// </summary>
    public void PreviousCar()
    {
        carSpawner.carIndex--;
        carSpawner.SpawnCar(carSpawner.carIndex);
        CheckCarSelectArrows();
        BackFromPaint();
        PaintPrimaryColor(carSpawner.spawnedCarColor, carSpawner.metalic, carSpawner.smoothness, carSpawner.pearl);
        PaintRimColor(carSpawner.spawnedRimColor, carSpawner.rimMetalic, carSpawner.rimSmootness, carSpawner.rimPearl);

        if (PlayerPrefs.GetInt(carSpawner.carIndex + "_CARPURCHASED") == 1)
        {
            PlayerPrefs.SetInt("CARINDEX", carSpawner.carIndex);
            PlayerPrefs.Save();
        }
        weightIndex = PlayerPrefs.GetInt(carSpawner.carIndex + "_WEIGHTINDEX");
        Invoke("RefreshWeight", 0.01f);
    }
    #endregion

    #region Rim Select Navigation
    /// <summary>
    /// Steps to the next rim and refits the wheels. Only an owned rim, or -1, becomes the saved
    /// "_RIMINDEX"; an unbought one stays a preview until BackFromRims.
    /// </summary>
    public void NextRim()
    {
        carSpawner.wheelIndex++;
        carSpawner.SetWheels();
        CheckRimSelectArrows();
        CheckRimPurchasedOrOwned();

        if (PlayerPrefs.HasKey(carSpawner.carIndex + "_" + carSpawner.wheelIndex + "_RIMPURCHASED") || carSpawner.wheelIndex == -1)
        {
            PlayerPrefs.SetInt(carSpawner.carIndex + "_RIMINDEX", carSpawner.wheelIndex);
            PlayerPrefs.Save();
        }

        carSpawner.PaintRimsWhenChange();
    }

    /// <summary>
    /// Mirrors NextRim in the other direction. The previous arrow is hidden at -1, which keeps the
    /// index from going lower.
    /// </summary>
    public void PreviousRim()
    {
        carSpawner.wheelIndex--;
        carSpawner.SetWheels();
        CheckRimSelectArrows();
        CheckRimPurchasedOrOwned();

        if (PlayerPrefs.HasKey(carSpawner.carIndex + "_" + carSpawner.wheelIndex + "_RIMPURCHASED") || carSpawner.wheelIndex == -1)
        {
            PlayerPrefs.SetInt(carSpawner.carIndex + "_RIMINDEX", carSpawner.wheelIndex);
            PlayerPrefs.Save();
        }
        carSpawner.PaintRimsWhenChange();
    }

    #endregion

    #region Garage Select Navigation

    /// <summary>
    /// Previews the next garage texture at once, but saves GARAGEINDEX only for an owned garage or
    /// garage 0. BackFromGaragePurchase later reloads the saved one.
    /// </summary>
    public void NextGarage()
    {
        garageIndex++;
        CheckGarageSelectArrows();
        garageMaterial.SetTexture("_MainTex", garageTextures[garageIndex]);

        if (PlayerPrefs.HasKey("GARAGE_" + garageIndex + "_PURCHASED") || garageIndex == 0)
        {
            PlayerPrefs.SetInt("GARAGEINDEX", garageIndex);
            PlayerPrefs.Save();
        }
        CheckGaragePurchaseButton();

    }

    /// <summary>
    /// Mirrors NextGarage in the other direction.
    /// </summary>
    public void PreviousGarage()
    {
        garageIndex--;
        CheckGarageSelectArrows();
        garageMaterial.SetTexture("_MainTex", garageTextures[garageIndex]);


        if (PlayerPrefs.HasKey("GARAGE_" + garageIndex + "_PURCHASED") || garageIndex == 0)
        {
            PlayerPrefs.SetInt("GARAGEINDEX", garageIndex);
            PlayerPrefs.Save();
        }
        CheckGaragePurchaseButton();

    }

    #endregion
    /// <summary>
    /// A sceneIndex of 0 becomes 3, the first track. Night mode shifts the index by the number of
    /// buttons: for example, scene 4 with five buttons is saved as SELECTEDSCENE 9. The choice is
    /// saved before the scene named "LoadScreen" is loaded.
    /// </summary>
    public void StartGame()
    {
        if (sceneIndex == 0)
        { sceneIndex = 3; }

        if (isNight)
        {
            sceneIndex += sceneButtons.Length;
        }

        PlayerPrefs.SetInt("SELECTEDSCENE", sceneIndex);

        if (isNight)
        {
            PlayerPrefs.SetInt("ISNIGHT", 1);
        }
        else
        {
            PlayerPrefs.SetInt("ISNIGHT", 0);
        }
        PlayerPrefs.Save();

        Application.LoadLevel("LoadScreen");

    }
}
