using UnityEngine;

/// <summary>
/// Follows the player's car: the tyre smoke thickens with the drift angle while the car drifts, and
/// the brake discs glow with the brake input.
/// </summary>
public class DynamicTyreSmoke : MonoBehaviour
{
    public RCC_CarControllerV3 carController;
    public Material tyreSmoke;
    public Material brakeDisc;
    public Color smokeColor = Color.white;
    public Color glowColor;

    void Update()
    {
        if (carController == null)
        {
            return;
        }
        float drift = 0;
        if (carController.driftingNow)
        {
            drift = Mathf.Abs(carController.driftAngle);
        }
        tyreSmoke.SetColor("_TintColor", smokeColor * drift);
        brakeDisc.SetColor("_EmissionColor", glowColor * carController.brakeInput);
    }

    public void BrakeDiscEmissionZero()
    {
        brakeDisc.SetColor("_EmissionColor", Color.black);
    }
}
