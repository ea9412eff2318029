// Stand-in for the car-physics package's classes (RCC_*) that the scripts use. There is no physics:
// speed, drift and inputs are values that the driver (the example or a test) sets.
using System;
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float engineTorque = 250f;
    public bool useTurbo, useExhaustFlame, lowBeamHeadLightsOn;
    public bool canControl = true, engineRunning = true;
    public float minEngineSoundVolume = 0.05f, maxEngineSoundVolume = 0.85f;
    public float gasInput, brakeInput, speed, driftAngle;
    public bool driftingNow;
    public RCC_WheelCollider[] allWheelColliders;

    void Awake()
    {
        allWheelColliders = GetComponentsInChildren<RCC_WheelCollider>();
    }

    // The stand-in plays no engine sound, so there is nothing to mute.
    public void MuteEngineStart() { }
}

public class RCC_WheelCollider : MonoBehaviour
{
    public float camber;
    public Transform wheelModel;
}

public class RCC_Camera : MonoBehaviour
{
    public Transform playerCar;
}

public class RCC_ChangableWheels : MonoBehaviour
{
    [Serializable]
    public class ChangableWheels
    {
        public GameObject wheel;
    }

    public ChangableWheels[] wheels;

    public static RCC_ChangableWheels Instance { get { return FindObjectOfType(typeof(RCC_ChangableWheels)) as RCC_ChangableWheels; } }
}

public class RCC_ChangableSpoilers : MonoBehaviour
{
    [Serializable]
    public class Cars
    {
        public GameObject[] spoilers;
    }

    public Cars[] cars;
}

public class RCC_Settings
{
    public static readonly RCC_Settings Instance = new RCC_Settings();
    public bool useAccelerometerForSteering;
}

public class RCC_CharacterController : MonoBehaviour { }
