/*
 * Shows a chosen car in the menu scene and applies the player's saved paint, rims and tuning to
 * it. Awake finds the scene's menu, ads, brake-disc and changeable-part objects, and Start reads
 * the saved car index, spawns that car and schedules an interstitial ad. SpawnCar replaces any
 * previous car, loads or seeds its colors in PlayerPrefs, then uses timed Invoke calls to find the
 * new wheel colliders, record their base positions and finally run ConfigureCar. The public
 * setters act on the wheel, rigidbody and controller references found this way, so they work only
 * after those delayed steps have run. Saved keys are prefixed by the car index, and rim paint keys
 * also include the wheel index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CarSpawnerMenu : MonoBehaviour
{
    public Car[] cars;
    /// <summary>
    /// Per-car inspector entry: the prefab to spawn, its materials, stock rim and stock colors,
    /// plus display name and price; carIndex selects one.
    /// </summary>
    [Serializable]
    public struct Car
    {
        public Transform car;
        public Material carColor;
        public Material rimColor;
        public GameObject stockRim;
        public Color stockCarColor;
        public Color stockRimColor;
        public string name;
        public int price;
    }
    public GameObject[] stockRims;
    public Transform spawnedCar;
    public Color spawnedCarColor;
    public Color spawnedRimColor;
    public float smoothness;
    public float metalic;
    public float pearl;
    public float rimSmootness;
    public float rimMetalic;
    public float rimPearl;
    public GameObject driver;
    /// <summary>
    /// Index into cars and prefix of every saved key, so car 2's front camber is stored under
    /// "2_FRONTCAMBER".
    /// </summary>
    public int carIndex;
    public GameObject FL_Wheel;
    public GameObject FR_Wheel;
    public GameObject RL_Wheel;
    public GameObject RR_Wheel;
    public GameObject spoiler;
    public GameObject spoilerPosition;
    RCC_CarControllerV3 carController;
    MoveBrakeDisc moveBrakeDisc;
    public CarCameras camera;
    DynamicTyreSmoke tyreSmoke;
    RCC_ChangableWheels changableWheels;
    RCC_ChangableSpoilers changableSpoilers;
    Menu menu;

    [Header("Car Settings")]
    public float power;
    public float stockPower;
    public float weight;
    public bool hasTurbo;
    public bool hasFlame;

    [Header("Suspension Settings")]
    public float suspensionHeight;
    public float suspensionStiffness;
    public float frontCamber;
    public float rearCamber;
    public float frontOffset;
    public float rearOffset;

    [Header("Visuals")]
    public bool hasRollcage;
    public int spoilerIndex;
    /// <summary>
    /// Selected rim index into RCC_ChangableWheels.Instance.wheels; -1 means the car's own stock
    /// rim.
    /// </summary>
    public int wheelIndex;
    /// <summary>
    /// Wheel collider world x positions captured after spawning, which SetOffset measures from so
    /// repeated calls do not add up.
    /// </summary>
    public float flposition;
    public float frposition;
    public float rlposition;
    public float rrposition;
    Vector3 FLposition;
    Vector3 FRposition;
    Vector3 RLposition;
    Vector3 RRposition;
    Ads ads;
    void Awake()
    {
        changableWheels = FindObjectOfType(typeof(RCC_ChangableWheels)) as RCC_ChangableWheels;
        changableSpoilers = FindObjectOfType(typeof(RCC_ChangableSpoilers)) as RCC_ChangableSpoilers;
        menu = FindObjectOfType(typeof(Menu)) as Menu;
        moveBrakeDisc = FindObjectOfType(typeof(MoveBrakeDisc)) as MoveBrakeDisc;
        ads = FindObjectOfType(typeof(Ads)) as Ads;

        // Clears the ads flag on every scene load, before Start schedules ShowAd.
        ads.adShown = false; 
    }

    void Start()
    {
        InitializeValues();
        // Keys read by the InitializeValues call above use carIndex as it stood before this line.
        carIndex = PlayerPrefs.GetInt("CARINDEX");
        SpawnCar(carIndex);
        GetValuesFromCar();
        // Delayed by half a second so the ad call comes after the car has been spawned.
        Invoke("ShowAd", 0.5f); 
    }

    private void ShowAd()
    {
        ads.ShowInterstitialMenu(); 
    }
    public void GetValuesFromCar()
    {
        // Copies the prefab's engine torque, turbo, flame and mass into the fields, which
        // ConfigureCar later writes back to the car.
        power = spawnedCar.GetComponent<RCC_CarControllerV3>().engineTorque;
        hasTurbo = spawnedCar.GetComponent<RCC_CarControllerV3>().useTurbo;
        hasFlame = spawnedCar.GetComponent<RCC_CarControllerV3>().useExhaustFlame;
        weight = spawnedCar.GetComponent<Rigidbody>().mass;
    }
    public void InitializeValues()
    {
        // Each tuning value falls back to a default when no key exists for this car, so a car
        // never tuned starts at zero camber and offset.
        if (PlayerPrefs.HasKey(carIndex + "_FRONTCAMBER"))
        {
            frontCamber = PlayerPrefs.GetFloat(carIndex + "_FRONTCAMBER");
        }
        else
        {
            frontCamber = 0;
        }
        if (PlayerPrefs.HasKey(carIndex + "_REARCAMBER"))
        {
            rearCamber = PlayerPrefs.GetFloat(carIndex + "_REARCAMBER");
        }
        else
        {
            rearCamber = 0;
        }
        if (PlayerPrefs.HasKey(carIndex + "_FRONTOFFSET"))
        {
            frontOffset = PlayerPrefs.GetFloat(carIndex + "_FRONTOFFSET");
        }
        else
        {
            frontOffset = 0;
        }
        if (PlayerPrefs.HasKey(carIndex + "_REAROFFSET"))
        {
            rearOffset = PlayerPrefs.GetFloat(carIndex + "_REAROFFSET");
        }
        else
        {
            rearOffset = 0;
        }
        if (PlayerPrefs.HasKey(carIndex + "_SUSPENSIONHEIGHT"))
        {
            suspensionHeight = PlayerPrefs.GetFloat(carIndex + "_SUSPENSIONHEIGHT");
        }
        else
        {
            // Only the suspension height default is written back, so the key exists from the first
            // spawn on.
            suspensionHeight = 0.2f;
            PlayerPrefs.SetFloat((carIndex + "_SUSPENSIONHEIGHT"), suspensionHeight);
            PlayerPrefs.Save();
        }
        // Stiffness is always reset here rather than loaded from a saved key.
        suspensionStiffness = 80000;
        // A roll cage is stored as a float, where 1 means present.
        if (PlayerPrefs.GetFloat(carIndex + "_HASROLLCAGE") == 1)
        {
            hasRollcage = true;
        }
        else
        {
            hasRollcage = false;
        }
        // Spoiler slot is always reset to 1, which SpawnSpoiler turns into the anchor name
        // "spoiler1".
        spoilerIndex = 1;
        if (PlayerPrefs.HasKey(carIndex + "_RIMINDEX"))
        {
            wheelIndex = PlayerPrefs.GetInt(carIndex + "_RIMINDEX");
        }
        else
        {
            wheelIndex = -1;
        }
    }
    void Setvalue()
    {
        // Only the front-left collider is read, which matches the others because both suspension
        // setters give all four wheels the same distance.
        suspensionHeight = FL_Wheel.GetComponent<WheelCollider>().suspensionDistance;
        PlayerPrefs.SetFloat((carIndex+"_SUSPENSIONHEIGHT"), suspensionHeight);
        PlayerPrefs.Save();
    }
    void FindWheelColliders()
    {
        // Path lookups return the first match in the scene, so they must run after an old car's
        // objects are gone.
        FL_Wheel = GameObject.Find("Wheel Colliders/Wheel_FL");
        FR_Wheel = GameObject.Find("Wheel Colliders/Wheel_FR");
        RL_Wheel = GameObject.Find("Wheel Colliders/Wheel_RL");
        RR_Wheel = GameObject.Find("Wheel Colliders/Wheel_RR");
    }
    void Update()
    {
       
    }

    /// <summary>
    /// Loads the saved rim paint for the current car and rim, for example key "3_-1_RIMCOLOR_R" for
    /// car 3 on stock rims, and passes it to the menu.
    /// </summary>
    public void PaintRimsWhenChange()
    {
        if (PlayerPrefs.HasKey(carIndex + "_" + wheelIndex + "_RIMCOLOR_R"))
        {
            spawnedRimColor.r = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_R");
            spawnedRimColor.g = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_G");
            spawnedRimColor.b = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_B");
            rimSmootness = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_SMOOTHNESS");
            rimMetalic = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_METALIC");
            rimPearl = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_PEARL");
        }
        else
        {
            // With no saved rim paint, seeds the keys from the car's stock rim color and fixed
            // finish values, saves, then reads them back so fields and storage match; alpha is
            // left as it was.
            PlayerPrefs.SetFloat((carIndex + "_" + wheelIndex + "_RIMCOLOR_R"), cars[carIndex].stockRimColor.r);
            PlayerPrefs.SetFloat((carIndex + "_" + wheelIndex + "_RIMCOLOR_G"), cars[carIndex].stockRimColor.g);
            PlayerPrefs.SetFloat((carIndex + "_" + wheelIndex + "_RIMCOLOR_B"), cars[carIndex].stockRimColor.b);
            PlayerPrefs.SetFloat((carIndex + "_" + wheelIndex + "_RIMCOLOR_SMOOTHNESS"), 0.95f);
            PlayerPrefs.SetFloat((carIndex + "_" + wheelIndex + "_RIMCOLOR_METALIC"), 0.3f);
            PlayerPrefs.SetFloat((carIndex + "_" + wheelIndex + "_RIMCOLOR_PEARL"), 0.14f);
            PlayerPrefs.Save();
            spawnedRimColor.r = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_R");
            spawnedRimColor.g = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_G");
            spawnedRimColor.b = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_B");
            rimSmootness = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_SMOOTHNESS");
            rimMetalic = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_METALIC");
            rimPearl = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_PEARL");
        }
        menu.PaintRimColor(spawnedRimColor, rimMetalic, rimSmootness, rimPearl);
    }
    public void SpawnCar(int carIndex)
    {
        // Destroy completes at the end of the frame, so the old car's objects remain findable by
        // name until then.
        if (spawnedCar != null)
        {
            Destroy(spawnedCar.gameObject);
        }
        spawnedCar = Instantiate(cars[carIndex].car, transform.position, transform.rotation);
        // Removes the first scene object named "Driver" and the spawned car's character controller
        // component.
        Destroy(GameObject.Find("Driver"));

        Destroy(spawnedCar.GetComponent<RCC_CharacterController>());
        // Keys in this method use the carIndex parameter, while InitializeValues,
        // PaintRimsWhenChange and ChangeStockWheels read the carIndex field.
        if (PlayerPrefs.HasKey(carIndex + "_CARCOLOR_R"))
        {
            spawnedCarColor.r = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_R");
            spawnedCarColor.g = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_G");
            spawnedCarColor.b = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_B");
            smoothness = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_SMOOTHNESS");
            metalic = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_METALIC");
            pearl = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_PEARL");
        }
        else
        {
            // First spawn of a car stores its stock paint with smoothness 0.95, metallic 0.3 and
            // pearl 0.14, then reads the values back.
            PlayerPrefs.SetFloat((carIndex + "_CARCOLOR_R"), cars[carIndex].stockCarColor.r);
            PlayerPrefs.SetFloat((carIndex + "_CARCOLOR_G"), cars[carIndex].stockCarColor.g);
            PlayerPrefs.SetFloat((carIndex + "_CARCOLOR_B"), cars[carIndex].stockCarColor.b);
            PlayerPrefs.SetFloat((carIndex + "_CARCOLOR_SMOOTHNESS"), 0.95f);
            PlayerPrefs.SetFloat((carIndex + "_CARCOLOR_METALIC"), 0.3f);
            PlayerPrefs.SetFloat((carIndex + "_CARCOLOR_PEARL"), 0.14f);
            PlayerPrefs.Save();
            spawnedCarColor.r = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_R");
            spawnedCarColor.g = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_G");
            spawnedCarColor.b = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_B");
            smoothness = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_SMOOTHNESS");
            metalic = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_METALIC");
            pearl = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_PEARL");
        }
        // Rim paint key includes wheelIndex, so each rim choice keeps its own color.
        if (PlayerPrefs.HasKey(carIndex + "_" + wheelIndex + "_RIMCOLOR_R"))
        {
            spawnedRimColor.r = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_R");
            spawnedRimColor.g = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_G");
            spawnedRimColor.b = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_B");
            rimSmootness = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_SMOOTHNESS");
            rimMetalic = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_METALIC");
            rimPearl = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_PEARL");
        }
        else
        {
            PlayerPrefs.SetFloat((carIndex + "_" + wheelIndex + "_RIMCOLOR_R"), cars[carIndex].stockRimColor.r);
            PlayerPrefs.SetFloat((carIndex + "_" + wheelIndex + "_RIMCOLOR_G"), cars[carIndex].stockRimColor.g);
            PlayerPrefs.SetFloat((carIndex + "_" + wheelIndex + "_RIMCOLOR_B"), cars[carIndex].stockRimColor.b);
            PlayerPrefs.SetFloat((carIndex + "_" + wheelIndex + "_RIMCOLOR_SMOOTHNESS"), 0.95f);
            PlayerPrefs.SetFloat((carIndex + "_" + wheelIndex + "_RIMCOLOR_METALIC"), 0.3f);
            PlayerPrefs.SetFloat((carIndex + "_" + wheelIndex + "_RIMCOLOR_PEARL"), 0.14f);
            PlayerPrefs.Save();
            spawnedRimColor.r = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_R");
            spawnedRimColor.g = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_G");
            spawnedRimColor.b = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_B");
            rimSmootness = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_SMOOTHNESS");
            rimMetalic = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_METALIC");
            rimPearl = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_PEARL");
        }

        InitializeValues();

        GetValuesFromCar();

        PaintRimsWhenChange();

        // Staggered delays keep the order: colliders are found, then brake discs, then base
        // positions recorded at 0.02, and ConfigureCar at 0.03 applies offsets on top of those
        // positions; running them in the same frame as the Destroy above could find the old car.
        Invoke("FindWheelColliders", 0.01f);
        Invoke("FindBrakeDiscs", 0.011f);
        Invoke("BrakeDiscLocation", 0.012f);
        Invoke("SetWheelPositionValuesAfterSpawn", 0.02f);

        carController = spawnedCar.GetComponent<RCC_CarControllerV3>();
        // Engine sound is muted and both volume limits set to zero so the showroom car stays
        // silent.
        carController.MuteEngineStart();
        carController.minEngineSoundVolume = 0;
        carController.maxEngineSoundVolume = 0;

        // Stock torque is captured before any tuning changes engineTorque.
        stockPower = spawnedCar.GetComponent<RCC_CarControllerV3>().engineTorque;
        Invoke("ConfigureCar", 0.03f);
        // Menu sliders, temporary color and paint are synced to the values loaded above, then the
        // menu leaves its paint view.
        menu.SetSlidersToMatchColor(spawnedCarColor);
        menu.SetTmpColor();
        menu.PaintPrimaryColor(spawnedCarColor, metalic, smoothness, pearl);
        menu.PaintRimColor(spawnedRimColor, rimMetalic, rimSmootness, rimPearl);
        menu.BackFromPaint();
    }
    void FindBrakeDiscs()
    {
        moveBrakeDisc.FindBrakeDiscs();
    }
    void BrakeDiscLocation()
    {
        moveBrakeDisc.BrakeDiscLocation();
    }
    void SetWheelPositionValuesAfterSpawn()
    {
        // Only x is stored, since offsets move wheels sideways along world x.
        flposition = FL_Wheel.transform.position.x;
        frposition = FR_Wheel.transform.position.x;
        rlposition = RL_Wheel.transform.position.x;
        rrposition = RR_Wheel.transform.position.x;
    }
    void ConfigureCar()
    {
        // Colliders and brake discs are looked up again here so the setters below act on the new
        // car even if the earlier lookups were early.
        FindWheelColliders();
        moveBrakeDisc.FindBrakeDiscs();
        SetSuspension(suspensionHeight, suspensionStiffness);
        SetFrontCamber(frontCamber);
        SetRearCamber(rearCamber);
        // Weight is truncated to int, so a mass of 1250.7 is applied as 1250.
        SetWeight((int)weight);
        SetFrontOffset(frontOffset);
        SetRearOffset(rearOffset);
        SetTurbo(hasTurbo);
        SetExhaustFlame(hasFlame);
        SetWheels();
        // Control and engine are switched off so the car stays still in the menu.
        carController.canControl = false;
        carController.engineRunning = false;
    }
    public void SetWheels()
    {
        // Index -1 selects the stock rim from cars; any other value indexes the changeable wheel
        // list, and the brake discs are then moved for that index.
        if (wheelIndex == -1)
        {
            ChangeStockWheels(spawnedCar.GetComponent<RCC_CarControllerV3>());
        }
        else
        {
            ChangeWheels(spawnedCar.GetComponent<RCC_CarControllerV3>(), RCC_ChangableWheels.Instance.wheels[wheelIndex]);
        }
        moveBrakeDisc.MoveBrakeDiscOffset(wheelIndex);
    }
    public void SetTurbo(bool hasTurbo)
    {
        spawnedCar.GetComponent<RCC_CarControllerV3>().useTurbo = hasTurbo;
    }
    public void SetExhaustFlame(bool hasFlame)
    {
        spawnedCar.GetComponent<RCC_CarControllerV3>().useExhaustFlame = hasFlame;
    }
    public void ShowRollcage(bool hasRollcage)
    {
        if (hasRollcage)
        {
            // Shows or hides the first object named "rollcage" by toggling its renderer, without
            // destroying it.
            GameObject rollcage = GameObject.Find("rollcage");
            rollcage.GetComponent<MeshRenderer>().enabled = true;
        }
        else
        {
            GameObject rollcage = GameObject.Find("rollcage");
            rollcage.GetComponent<MeshRenderer>().enabled = false;
        }
    }
    public void SpawnSpoiler(RCC_CarControllerV3 car, RCC_ChangableSpoilers.Cars cars)
    {
        GameObject chassis = GameObject.Find("Chassis");
        // The anchor is found by name, so spoilerIndex 1 requires an object named "spoiler1".
        spoilerPosition = GameObject.Find("spoiler" + spoilerIndex);
        // The spoiler is parented to the anchor, moved onto it and given zero local rotation so it
        // takes the anchor's orientation.
        spoiler = Instantiate(cars.spoilers[spoilerIndex], transform.position, transform.rotation);
        spoiler.transform.parent = spoilerPosition.transform;
        spoiler.transform.position = spoilerPosition.transform.position;
        spoiler.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }
    public void ChangeStockWheels(RCC_CarControllerV3 car)
    {
        for (int i = 0; i < car.allWheelColliders.Length; i++)
        {
            // The old wheel mesh is hidden at once because Destroy only removes the renderer at
            // the end of the frame.
            if (car.allWheelColliders[i].wheelModel.GetComponent<MeshRenderer>())
            {
                car.allWheelColliders[i].wheelModel.GetComponent<MeshRenderer>().enabled = false;
            }
            Destroy(car.allWheelColliders[i].wheelModel.GetComponent<MeshRenderer>());
            // The wheel model's own Transform is returned here, and iterating it visits its direct
            // children; every child except "BrakeDisc" is removed so the disc survives a rim
            // change.
            foreach (Transform child in car.allWheelColliders[i].wheelModel.GetComponentInChildren<Transform>())
            {

                if (child.gameObject.name != "BrakeDisc")
                {
                    Destroy(child.gameObject);
                }
            }
            // The stock rim is created as a child at the wheel model's position and rotation.
            GameObject stock = Instantiate(cars[carIndex].stockRim, car.allWheelColliders[i].wheelModel.position, car.allWheelColliders[i].wheelModel.rotation, car.allWheelColliders[i].wheelModel);
            // Wheels with positive local x get their x scale negated, mirroring the rim so both
            // sides of the car match.
            if (car.allWheelColliders[i].wheelModel.localPosition.x > 0)
            {
                stock.transform.localScale = new Vector3(stock.transform.localScale.x * -1, stock.transform.localScale.y, stock.transform.localScale.z);
            }
        }
    }
    /// <summary>
    /// Same replacement as ChangeStockWheels, but the rim comes from the given changeable wheel
    /// entry, so it does not need instance state.
    /// </summary>
    public static void ChangeWheels(RCC_CarControllerV3 car, RCC_ChangableWheels.ChangableWheels wheel)
    {
        for (int i = 0; i < car.allWheelColliders.Length; i++)
        {
            if (car.allWheelColliders[i].wheelModel.GetComponent<MeshRenderer>())
            {
                car.allWheelColliders[i].wheelModel.GetComponent<MeshRenderer>().enabled = false;
            }
            Destroy(car.allWheelColliders[i].wheelModel.GetComponent<MeshRenderer>());
            foreach (Transform child in car.allWheelColliders[i].wheelModel.GetComponentInChildren<Transform>())
            {

                if (child.gameObject.name != "BrakeDisc")
                {
                    Destroy(child.gameObject);
                }
            }
            GameObject wheelModel = Instantiate(wheel.wheel.gameObject, car.allWheelColliders[i].wheelModel.position, car.allWheelColliders[i].wheelModel.rotation, car.allWheelColliders[i].wheelModel);

            if (car.allWheelColliders[i].wheelModel.localPosition.x > 0)
            {
                wheelModel.transform.localScale = new Vector3(wheelModel.transform.localScale.x * -1, wheelModel.transform.localScale.y, wheelModel.transform.localScale.z);
            }
        }

    }
    /// <summary>
    /// Changes only suspension travel on all four wheels, keeping the current spring.
    /// </summary>
    public void SetSuspensionWithSlider(float height)
    {
        FR_Wheel.GetComponent<WheelCollider>().suspensionDistance = height;
        FL_Wheel.GetComponent<WheelCollider>().suspensionDistance = height;
        RL_Wheel.GetComponent<WheelCollider>().suspensionDistance = height;
        RR_Wheel.GetComponent<WheelCollider>().suspensionDistance = height;
    }
    public void SetSuspension(float height, float stiffness)
    {
        FR_Wheel.GetComponent<WheelCollider>().suspensionDistance = height;
        FL_Wheel.GetComponent<WheelCollider>().suspensionDistance = height;
        RL_Wheel.GetComponent<WheelCollider>().suspensionDistance = height;
        RR_Wheel.GetComponent<WheelCollider>().suspensionDistance = height;
        // JointSpring is a struct, so a new one is built with the new stiffness and the existing
        // damper and target position copied from the front-right wheel, then assigned to each
        // collider.
        JointSpring spring = new JointSpring();
        spring.spring = stiffness;
        spring.damper = FR_Wheel.GetComponent<WheelCollider>().suspensionSpring.damper;
        spring.targetPosition = FR_Wheel.GetComponent<WheelCollider>().suspensionSpring.targetPosition;
        FL_Wheel.GetComponent<WheelCollider>().suspensionSpring = spring;
        FR_Wheel.GetComponent<WheelCollider>().suspensionSpring = spring;
        RL_Wheel.GetComponent<WheelCollider>().suspensionSpring = spring;
        RR_Wheel.GetComponent<WheelCollider>().suspensionSpring = spring;
    }
    /// <summary>
    /// Measures from the recorded base positions and scales the offset by camber: base x -0.8,
    /// offset 0.1 and camber 9 give a factor of 2 and a left wheel x of -1.0; left wheels move
    /// toward negative x and right wheels toward positive x.
    /// </summary>
    public void SetOffset(float offset)
    {
        Vector3 flWheelPosition = FL_Wheel.transform.position;
        flWheelPosition.x = flposition - (offset * (1 + (FL_Wheel.GetComponent<RCC_WheelCollider>().camber) / 9f));
        FL_Wheel.transform.position = flWheelPosition;
        Vector3 frWheelPosition = FR_Wheel.transform.position;
        frWheelPosition.x = frposition + (offset * (1 + (FR_Wheel.GetComponent<RCC_WheelCollider>().camber) / 9f));
        FR_Wheel.transform.position = frWheelPosition;
        Vector3 rlWheelPosition = RL_Wheel.transform.position;
        rlWheelPosition.x = rlposition - (offset * (1 + (RL_Wheel.GetComponent<RCC_WheelCollider>().camber) / 9f));
        RL_Wheel.transform.position = rlWheelPosition;
        Vector3 rrWheelPosition = RR_Wheel.transform.position;
        rrWheelPosition.x = rrposition + (offset * (1 + (RR_Wheel.GetComponent<RCC_WheelCollider>().camber) / 9f));
        RR_Wheel.transform.position = rrWheelPosition;
    }
    /// <summary>
    /// Shifts relative to the current position, so each call adds to earlier shifts; the left wheel
    /// moves toward negative x, the right toward positive x.
    /// </summary>
    public void SetFrontOffset(float frontOffset)
    {
        Vector3 flWheelPosition = FL_Wheel.transform.position;
        flWheelPosition.x = flWheelPosition.x - frontOffset;
        FL_Wheel.transform.position = flWheelPosition;
        Vector3 frWheelPosition = FR_Wheel.transform.position;
        frWheelPosition.x = frWheelPosition.x + frontOffset;
        FR_Wheel.transform.position = frWheelPosition;
    }
    public void SetRearOffset(float rearOffset)
    {
        Vector3 rlWheelPosition = RL_Wheel.transform.position;
        rlWheelPosition.x = rlWheelPosition.x - rearOffset;
        RL_Wheel.transform.position = rlWheelPosition;
        Vector3 rrWheelPosition = RR_Wheel.transform.position;
        rrWheelPosition.x = rrWheelPosition.x + rearOffset;
        RR_Wheel.transform.position = rrWheelPosition;
    }
    /// <summary>
    /// Camber is set equally on both wheels of the axle, and SetOffset reads it back.
    /// </summary>
    public void SetFrontCamber(float frontCamber)
    {
        FL_Wheel.GetComponent<RCC_WheelCollider>().camber = frontCamber;
        FR_Wheel.GetComponent<RCC_WheelCollider>().camber = frontCamber;
    }
    public void SetRearCamber(float rearCamber)
    {
        RL_Wheel.GetComponent<RCC_WheelCollider>().camber = rearCamber;
        RR_Wheel.GetComponent<RCC_WheelCollider>().camber = rearCamber;
    }
    public void SetWeight(int weight)
    {
        spawnedCar.GetComponent<Rigidbody>().mass = weight;
    }
    /// <summary>
    /// Writes torque directly to the controller; stockPower keeps the value from spawn.
    /// </summary>
    public void SetPower(int power)
    {
        spawnedCar.GetComponent<RCC_CarControllerV3>().engineTorque = power;
    }
}
