using UnityEngine;

/// <summary>
/// The car's headlights, switched on by CarSpawner for night rounds.
/// </summary>
public class Headlight : MonoBehaviour
{
    public GameObject[] lights;

    public void TurnOnHeadlight()
    {
        foreach (GameObject light in lights)
        {
            light.SetActive(true);
        }
    }
}
