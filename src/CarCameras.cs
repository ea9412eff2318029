using UnityEngine;

/// <summary>
/// Keeps one of the garage cameras active: cameraIndex 0 frames the whole car, 1 the wheels.
/// </summary>
public class CarCameras : MonoBehaviour
{
    public GameObject[] cameras;
    public int cameraIndex;

    void Update()
    {
        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].SetActive(i == cameraIndex);
        }
    }
}
