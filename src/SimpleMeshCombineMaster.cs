/*
 * Holds one serialized flag, generateLightmapUV, with no behaviour.
 */
using UnityEngine;

public class SimpleMeshCombineMaster : MonoBehaviour {
    public bool generateLightmapUV;
}
