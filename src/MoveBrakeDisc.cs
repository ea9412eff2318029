using UnityEngine;

/// <summary>
/// Keeps the brake discs of the scene's car inside its rims. Each rim set moves the discs along the
/// axle by its own offset; stock rims (index -1) leave them where the car has them.
/// </summary>
public class MoveBrakeDisc : MonoBehaviour
{
    public float[] rimOffsets;
    Transform[] brakeDiscs;
    Vector3[] brakeDiscLocations;

    public void FindBrakeDiscs()
    {
        RCC_CarControllerV3 car = FindObjectOfType(typeof(RCC_CarControllerV3)) as RCC_CarControllerV3;
        brakeDiscs = new Transform[car.allWheelColliders.Length];
        for (int i = 0; i < brakeDiscs.Length; i++)
        {
            foreach (Transform child in car.allWheelColliders[i].wheelModel)
            {
                if (child.gameObject.name == "BrakeDisc")
                {
                    brakeDiscs[i] = child;
                }
            }
        }
    }

    public void BrakeDiscLocation()
    {
        brakeDiscLocations = new Vector3[brakeDiscs.Length];
        for (int i = 0; i < brakeDiscs.Length; i++)
        {
            brakeDiscLocations[i] = brakeDiscs[i].localPosition;
        }
    }

    public void MoveBrakeDiscOffset(int wheelIndex)
    {
        float offset = 0;
        if (wheelIndex >= 0)
        {
            offset = rimOffsets[wheelIndex];
        }
        for (int i = 0; i < brakeDiscs.Length; i++)
        {
            // Wheels with positive local x have mirrored rims, so their discs move the other way.
            Vector3 location = brakeDiscLocations[i];
            if (brakeDiscs[i].parent.localPosition.x > 0)
            {
                location.x += offset;
            }
            else
            {
                location.x -= offset;
            }
            brakeDiscs[i].localPosition = location;
        }
    }
}
