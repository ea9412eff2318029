/*
 * Loads the saved paint settings for the selected car and applies them to shared materials when
 * the scene starts. The car index comes from the CARINDEX preference, and the rim settings are
 * keyed by both car and wheel index. If a group of keys is missing, the inspector values for that
 * group are painted instead.
 */
using UnityEngine;

public class CarAndWheelPainter : MonoBehaviour
{
    public Material[] carColors;
    public Material rimColor;

    public Color spawnedRimColor;
    public Color spawnedCarColor;
    public float rimSmootness;
    public float rimMetalic;
    public float smoothness;
    public float metalic;

    public int carIndex;
    public int wheelIndex;

    void Start()
    {
        carIndex = PlayerPrefs.GetInt("CARINDEX");
        if (PlayerPrefs.HasKey(carIndex + "_RIMINDEX"))
        {
            wheelIndex = PlayerPrefs.GetInt(carIndex + "_RIMINDEX");
        }
        else
        {
            // With no saved rim index, -1 becomes part of the key, so car 2 reads
            // "2_-1_RIMCOLOR_R" and stock rims keep their own colour entry.
            wheelIndex = -1;
        }

        //Initialize if variables are set
        if (PlayerPrefs.HasKey(carIndex + "_" + wheelIndex + "_RIMCOLOR_R"))
        {
            // Only r, g and b are loaded, so alpha keeps its inspector value.
            spawnedRimColor.r = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_R");
            spawnedRimColor.g = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_G");
            spawnedRimColor.b = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_B");
            rimSmootness = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_SMOOTHNESS");
            rimMetalic = PlayerPrefs.GetFloat(carIndex + "_" + wheelIndex + "_RIMCOLOR_METALIC");
        }

        if (PlayerPrefs.HasKey(carIndex + "_CARCOLOR_R"))
        {
            spawnedCarColor.r = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_R");
            spawnedCarColor.g = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_G");
            spawnedCarColor.b = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_B");
            smoothness = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_SMOOTHNESS");
            metalic = PlayerPrefs.GetFloat(carIndex + "_CARCOLOR_METALIC");
        }
        PaintPrimaryColor(spawnedCarColor, metalic, smoothness);
        PaintRimColor(spawnedRimColor, rimMetalic, rimSmootness);
    }
    //Paint cars
    public void PaintPrimaryColor(Color color, float metalic, float smoothness)
    {

        // These are material assets shared by every renderer that uses them. Each car has one
        // material, chosen by carIndex, which must lie inside carColors.
        carColors[carIndex].SetColor("_BaseColorInside", color);
        carColors[carIndex].SetFloat("_BaseMetallness", metalic);
        carColors[carIndex].SetFloat("_SmoothnessMultiplier", smoothness);
    }

    public void PaintRimColor(Color color, float metalic, float smoothness)
    {
        rimColor.SetColor("_BaseColorInside", color);
        rimColor.SetFloat("_BaseMetallness", metalic);
        rimColor.SetFloat("_SmoothnessMultiplier", smoothness);
    }
}
