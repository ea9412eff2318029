/*
 * Builds the player's car at the start of a race from saved preferences. Awake finds the scene
 * helpers, and then Start runs InitializeValues to read the upgrade and tuning keys for the
 * CARINDEX car. SpawnCar then instantiates the prefab at this transform and calls ConfigureCar to
 * apply the values to the new instance's colliders, rigidbody and controller. Brake disc placement
 * and headlights run later through timed Invoke calls, after the car exists.
 */
using UnityEngine;

public class CarSpawner : MonoBehaviour
{
    //Initialize variables, get reference to scripts and set values
    public Transform[] cars;
    public GameObject[] stockRims;
    public Transform spawnedCar;
    public int carIndex;
    GameObject FL_Wheel;
    GameObject FR_Wheel;
    GameObject RL_Wheel;
    GameObject RR_Wheel;
    public GameObject spoiler;
    public GameObject spoilerPosition;
    
    RCC_CarControllerV3 carController;
    MoveBrakeDisc moveBrakeDisc;
    RCC_Camera camera;
    DynamicTyreSmoke tyreSmoke;
    RCC_ChangableWheels changableWheels;
    RCC_ChangableSpoilers changableSpoilers;
    Headlight headlight;

    public UnityEngine.UI.Toggle tiltToggle;

    [Header("Car Settings")]
    public float power;
    public float stockPower;
    public float weight;
    public bool hasTurbo;
    public bool hasFlame;
    public int stageIndex;
    public int weightIndex;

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
    public int wheelIndex;
    public float engineLoadVolume;

    [Header("Cooling System")]
    public float engineTemp = 100;
    public float coolerEfficiency = 1;

    void Awake()
    {
        //Find needed components
        camera = (RCC_Camera)FindObjectOfType(typeof(RCC_Camera));
        // These lookups happen in Awake so they are ready before Start calls SpawnCar, which
        // writes to tyreSmoke and camera.
        tyreSmoke = (DynamicTyreSmoke)FindObjectOfType(typeof(DynamicTyreSmoke));
        changableWheels = (RCC_ChangableWheels)FindObjectOfType(typeof(RCC_ChangableWheels));
        changableSpoilers = (RCC_ChangableSpoilers)FindObjectOfType(typeof(RCC_ChangableSpoilers));
        moveBrakeDisc = (MoveBrakeDisc)FindObjectOfType(typeof(MoveBrakeDisc));
    }

    void Start()
    {
        //Initialize car and settings
        InitializeValues();
        SpawnCar(carIndex);

        // Any non-zero stored control type shows the tilt toggle as on, which matches the 0/1 flip
        // in TiltControl.
        if (PlayerPrefs.GetInt("CONTROL_TYPE") == 0)
        {
            tiltToggle.isOn = false;
        }
        else
        {
            tiltToggle.isOn = true;
        }
    }

    private void InitializeValues()
    {
        //Set car index
        carIndex = PlayerPrefs.GetInt("CARINDEX");

        //Initialize upgrades and settings
        SetStageIndex();
        // This must come after carIndex is set, because SetWeightIndex builds its key from the
        // field. SetStageIndex reads CARINDEX itself.
        SetWeightIndex();

        // A missing key gives 0. ConfigureCar then skips SetPower, and engineLoadVolume becomes 0.
        power = PlayerPrefs.GetInt(carIndex + "_POWER");
        if (weightIndex == 3)
        {
            hasRollcage = true;
        }
        else
        {
            hasRollcage = false;
        }
        // Stage 0 gives neither effect, stage 1 gives exhaust flame only, and stage 2 or above
        // gives both turbo and flame.
        if (stageIndex > 1)
        {
            hasTurbo = true;
        }
        else
        {
            hasTurbo = false;
        }
        if (stageIndex > 0)
        {
            hasFlame = true;
        }
        else
        {
            hasFlame = false;
        }
        frontCamber = PlayerPrefs.GetFloat(carIndex + "_FRONTCAMBER");
        rearCamber = PlayerPrefs.GetFloat(carIndex+"_REARCAMBER");
        frontOffset = PlayerPrefs.GetFloat(carIndex+"_FRONTOFFSET");
        rearOffset = PlayerPrefs.GetFloat(carIndex + "_REAROFFSET");
        suspensionHeight = PlayerPrefs.GetFloat(carIndex + "_SUSPENSIONHEIGHT");
        // Stiffness is fixed rather than saved, and spoilerIndex is only used by SpawnSpoiler.
        suspensionStiffness = 80000;
        spoilerIndex = 1;
        if (PlayerPrefs.HasKey(carIndex + "_RIMINDEX"))
        {
            wheelIndex = PlayerPrefs.GetInt(carIndex + "_RIMINDEX");
        }
        else
        {
            wheelIndex = -1;
        }
        // InitializeValues runs before SpawnCar in Start, so the 0.2 second delay lets the brake
        // discs be searched for after the car has been instantiated.
        Invoke("MoveBrakeDisc", 0.2f);
    }

    private void FindWheelColliders()
    {
        // These are looked up by path in the scene, so this only finds the car's colliders once
        // SpawnCar has created it.
        FL_Wheel = GameObject.Find("Wheel Colliders/Wheel_FL");
        FR_Wheel = GameObject.Find("Wheel Colliders/Wheel_FR");
        RL_Wheel = GameObject.Find("Wheel Colliders/Wheel_RL");
        RR_Wheel = GameObject.Find("Wheel Colliders/Wheel_RR");
    }

    private void MoveBrakeDisc()
    {
        //Move brake disc offset for rims
        moveBrakeDisc.FindBrakeDiscs();
        moveBrakeDisc.BrakeDiscLocation();
        // Gets wheelIndex, which is -1 for stock rims, so the disc offset can follow the fitted
        // rim.
        moveBrakeDisc.MoveBrakeDiscOffset(wheelIndex);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SpawnCar(int carIndex)
    {
        //Instiantiate player car
        spawnedCar = Instantiate(cars[carIndex], transform.position, transform.rotation);
        // The parameter hides the carIndex field here. ChangeStockWheels still picks its rim
        // prefab with the field.
        tyreSmoke.carController = spawnedCar.GetComponent<RCC_CarControllerV3>();
        carController = (RCC_CarControllerV3)FindObjectOfType(typeof(RCC_CarControllerV3));
        camera.playerCar = spawnedCar;
        stockPower = spawnedCar.GetComponent<RCC_CarControllerV3>().engineTorque;
        // This is the upgraded torque divided by the prefab's stock torque. For example, 450 saved
        // over 300 stock gives 1.5.
        engineLoadVolume = power / stockPower;
        ConfigureCar();

        //Turn on headlight if its night
        if (PlayerPrefs.GetInt("ISNIGHT") == 1)
        {
            carController.lowBeamHeadLightsOn = true;
            // The half-second delay gives the spawned car time to be set up before a Headlight is
            // searched for in the scene.
            Invoke("FindAndTurnOnHeadlight", 0.5f);
        }
    }

    private void FindAndTurnOnHeadlight()
    {
        headlight = (Headlight)FindObjectOfType(typeof(Headlight));
        headlight.TurnOnHeadlight();
    }

    private void ConfigureCar()
    {
        FindWheelColliders();
        //Set all values using respectice functions
        if (suspensionHeight > 0)
        {
            // A saved height of 0 or a missing key leaves the prefab's own suspension distance and
            // spring.
            SetSuspension(suspensionHeight, suspensionStiffness);
        }

        SetFrontCamber(frontCamber);
        SetRearCamber(rearCamber);
        if (weight > 0)
        {
            // This uses the inspector value of weight. It is overwritten afterwards by the
            // rigidbody mass, which then gets the weight-index reduction.
            SetWeight((int)weight);
        }
        if (power > 0)
        {
            SetPower((int)power);
        }

        SetFrontOffset(frontOffset);
        SetRearOffset(rearOffset);

        if (hasRollcage)
        {
            ShowRollcage();
        }

        SetTurbo(hasTurbo);
        SetExhaustFlame(hasFlame);
        // A negative index other than -1 fits neither stock nor custom wheels and leaves the
        // prefab's wheels as they are.
        if (wheelIndex >= 0)
        {
            ChangeWheels(spawnedCar.GetComponent<RCC_CarControllerV3>(), RCC_ChangableWheels.Instance.wheels[wheelIndex]);
        }
        else if(wheelIndex == -1)
        {
            ChangeStockWheels(spawnedCar.GetComponent<RCC_CarControllerV3>());
        }

        //Set weights for weight upgardes

        weight = spawnedCar.GetComponent<Rigidbody>().mass;
        // The mass must be read after SetWeight, so that the reduction scales the mass just set
        // and not a stale value.
        SetWeightDueToWeightIndex();


    }

    //Spawn OEM rims fpr proper alignment and fix gameplay problems
    public void ChangeStockWheels(RCC_CarControllerV3 car)
    {
        for (int i = 0; i < car.allWheelColliders.Length; i++)
        {
            if (car.allWheelColliders[i].wheelModel.GetComponent<MeshRenderer>())
                car.allWheelColliders[i].wheelModel.GetComponent<MeshRenderer>().enabled = false;
            Destroy(car.allWheelColliders[i].wheelModel.GetComponent<MeshRenderer>());
            // Iterating a Transform goes over its direct children. Everything except the BrakeDisc
            // child is destroyed here, while ChangeWheels only deactivates them.
            foreach (Transform child in car.allWheelColliders[i].wheelModel.GetComponentInChildren<Transform>())
            {
                if (child.gameObject.name != "BrakeDisc")
                {
                    Destroy(child.gameObject);
                }
            }
            // The rim prefab is chosen by the carIndex field and parented to the wheel model, so
            // it follows wheel spin and steering.
            GameObject stock = Instantiate(stockRims[carIndex], car.allWheelColliders[i].wheelModel.position, car.allWheelColliders[i].wheelModel.rotation, car.allWheelColliders[i].wheelModel);
            // Wheels on the positive local-x side get a negated x scale, so their rim is a mirror
            // image of the other side.
            if (car.allWheelColliders[i].wheelModel.localPosition.x > 0)
            {
                stock.transform.localScale = new Vector3(stock.transform.localScale.x * -1f, stock.transform.localScale.y, stock.transform.localScale.z);
            }
        }
    }

    

    private void SetWeightDueToWeightIndex()
    {
        switch (weightIndex)
        {
            case 3:
                // For example, a mass of 1200 with weight index 3 becomes 840, index 2 gives 960,
                // and index 1 gives 1080. Index 0 and any other value leave the mass unchanged.
                weight = weight * .7f;
                break;
            case 2:
                weight = weight * .8f;
                break;
            case 1:
                weight = weight * .9f;
                break;
            case 0:
                break;
            default:
                break;
        }
        spawnedCar.GetComponent<Rigidbody>().mass = weight;
    }

    public void SetStageIndex()
    {
        //Set engine stage
        stageIndex = PlayerPrefs.GetInt(PlayerPrefs.GetInt("CARINDEX").ToString() + "_STAGEINDEX");
    }

    public void SetWeightIndex()
    {
        //Set weight index
        weightIndex = PlayerPrefs.GetInt(carIndex + "_WEIGHTINDEX");
    }

    public void SetTurbo(bool hasTurbo)
    {
        //Set turbo option
        spawnedCar.GetComponent<RCC_CarControllerV3>().useTurbo = hasTurbo;
    }

    public void SetExhaustFlame(bool hasFlame)
    {
        //Set exhaust flame option
        spawnedCar.GetComponent<RCC_CarControllerV3>().useExhaustFlame = hasFlame;
    }

    public void ShowRollcage()
    {
        //Enable rollcage
        GameObject rollcage = GameObject.Find("rollcage");
        rollcage.GetComponent<MeshRenderer>().enabled = true;
    }

    //Spawn spoiler and rotate it according to incliantion
    public void SpawnSpoiler(RCC_CarControllerV3 car, RCC_ChangableSpoilers.Cars cars)
    {
        GameObject chassis = GameObject.Find("Chassis");
        // Spoiler mount points are found by name, for example "spoiler1" for index 1. The instance
        // is parented there and given a zero local rotation, so it takes on the mount's
        // orientation.
        spoilerPosition = GameObject.Find("spoiler"+spoilerIndex);
        spoiler = Instantiate(cars.spoilers[spoilerIndex], transform.position, transform.rotation);
        spoiler.transform.parent = spoilerPosition.transform;
        spoiler.transform.position = spoilerPosition.transform.position;
       
        spoiler.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    /// <summary>
    /// This is static so it can be called without an instance. It disables the old mesh, hides the
    /// old children apart from BrakeDisc, and puts one copy of the chosen wheel under each wheel
    /// model.
    /// </summary>
    public static void ChangeWheels(RCC_CarControllerV3 car, RCC_ChangableWheels.ChangableWheels wheel)
    {
        for (int i = 0; i < car.allWheelColliders.Length; i++)
        {
            if (car.allWheelColliders[i].wheelModel.GetComponent<MeshRenderer>())
                car.allWheelColliders[i].wheelModel.GetComponent<MeshRenderer>().enabled = false;
            // The renderer is disabled first because Destroy only takes effect later in the frame,
            // so the old mesh would otherwise still draw during this frame.
            Destroy(car.allWheelColliders[i].wheelModel.GetComponent<MeshRenderer>());
            foreach (Transform child in car.allWheelColliders[i].wheelModel.GetComponentInChildren<Transform>())
            {
                if (child.gameObject.name != "BrakeDisc")
                {
                    child.gameObject.SetActive(false);
                }
            }
            GameObject wheelModel = Instantiate(wheel.wheel.gameObject, car.allWheelColliders[i].wheelModel.position, car.allWheelColliders[i].wheelModel.rotation, car.allWheelColliders[i].wheelModel);
            if (car.allWheelColliders[i].wheelModel.localPosition.x > 0)
            {
                wheelModel.transform.localScale = new Vector3(wheelModel.transform.localScale.x * -1f, wheelModel.transform.localScale.y, wheelModel.transform.localScale.z);
            }
        }
    }

    //Set individual suspension vvalues for each wheel
    public void SetSuspension(float height, float stiffness)
    {
        FR_Wheel.GetComponent<WheelCollider>().suspensionDistance = height;
        FL_Wheel.GetComponent<WheelCollider>().suspensionDistance = height;
        RL_Wheel.GetComponent<WheelCollider>().suspensionDistance = height;
        RR_Wheel.GetComponent<WheelCollider>().suspensionDistance = height;
        // JointSpring is a struct, so a whole new value is assigned to each collider. Damper and
        // target position are copied from the front-right wheel, so only the stiffness changes.
        JointSpring spring = new JointSpring();
        spring.spring = stiffness;
        spring.damper = FR_Wheel.GetComponent<WheelCollider>().suspensionSpring.damper;
        spring.targetPosition = FR_Wheel.GetComponent<WheelCollider>().suspensionSpring.targetPosition;
        FL_Wheel.GetComponent<WheelCollider>().suspensionSpring = spring;
        FR_Wheel.GetComponent<WheelCollider>().suspensionSpring = spring;
        RL_Wheel.GetComponent<WheelCollider>().suspensionSpring = spring;
        RR_Wheel.GetComponent<WheelCollider>().suspensionSpring = spring;

    }
    public void SetFrontOffset(float frontOffset)
    {
        
        Vector3 flWheelPosition = FL_Wheel.transform.position;
        // The FL collider moves toward negative world x and FR toward positive by the same amount,
        // so a positive offset spreads the pair apart along world x.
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

    public void SetFrontCamber(float frontCamber)
    {
        // Both wheels on an axle get the same camber value.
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

    public void SetPower(int power)
    {
        spawnedCar.GetComponent<RCC_CarControllerV3>().engineTorque = power;
    }

    private void UpdateEngineTemp()
    {
        if (carController.gasInput > .2f)
        {
            // While throttle is above 0.2, heat is added each call. For example, at speed 40 with
            // load 1 and efficiency 1, the gain is 0.1/(40/40+1) = 0.05, so a higher speed means a
            // smaller rise.
            engineTemp += 0.1f / ((Mathf.Abs(carController.speed)/40)+1)*engineLoadVolume/ coolerEfficiency;
        }
        else
        {
            if (engineTemp >= 100)
            {
                // Cooling only happens at or above 100. Precedence gives
                // ((speed/1000)+0.1)/engineLoadVolume*coolerEfficiency, so speed 100 with load 1
                // and efficiency 1 takes off 0.2.
                engineTemp -= ((Mathf.Abs(carController.speed) / 1000) + .1f) / engineLoadVolume*coolerEfficiency;
            }
        }
    }

    private void PowerLoss()
    {
    }

    //Select turning control type for steering
    public void TiltControl()
    {
        // This flips the stored type between 0 and 1 and updates the steering setting to match,
        // and the change is saved right away.
        if (PlayerPrefs.GetInt("CONTROL_TYPE") == 0)
        {
            RCC_Settings.Instance.useAccelerometerForSteering = true;
            PlayerPrefs.SetInt("CONTROL_TYPE", 1);
        }
        else
        {
            RCC_Settings.Instance.useAccelerometerForSteering = false;
            PlayerPrefs.SetInt("CONTROL_TYPE", 0);
        }
        PlayerPrefs.Save();
    }
}
