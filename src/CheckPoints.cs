using UnityEngine;

/// <summary>
/// Checkpoint mode: one checkpoint stands at a time, at each of the points in turn. When the car
/// comes within reach, the checkpoint goes, its bonus seconds are added to the round and the next
/// one is spawned.
/// </summary>
public class CheckPoints : MonoBehaviour
{
    public Transform[] points;
    public GameObject checkpoint;
    public GameObject spawnedCheckpoint;
    public float reach = 5f;
    public int bonusTime = 10;
    int pointIndex;
    ScoreListener scoreListener;
    RCC_CarControllerV3 carController;

    void Awake()
    {
        scoreListener = FindObjectOfType(typeof(ScoreListener)) as ScoreListener;
    }

    void Update()
    {
        // The car is spawned after Awake, so it is looked up until found.
        if (carController == null)
        {
            carController = FindObjectOfType(typeof(RCC_CarControllerV3)) as RCC_CarControllerV3;
        }
        else if (spawnedCheckpoint != null && Vector3.Distance(carController.transform.position, spawnedCheckpoint.transform.position) < reach)
        {
            Destroy(spawnedCheckpoint);
            scoreListener.AddTime(bonusTime);
            SpawnCheckpoint();
        }
    }

    public void SpawnCheckpoint()
    {
        spawnedCheckpoint = Instantiate(checkpoint, points[pointIndex].position, points[pointIndex].rotation);
        pointIndex = (pointIndex + 1) % points.Length;
    }
}
