using UnityEngine;

public class ArrowLookAtCheckpoint : MonoBehaviour
{
    public Transform arrow;
    CheckPoints checkpoints;
    public int speed;
    public Quaternion targetRotation;
    // Start is called before the first frame update
    void Start()
    {
        //Find checkpoint script
        checkpoints = (CheckPoints)FindObjectOfType(typeof(CheckPoints));
    }
    
    // Update is called once per frame
    void Update()
    {
        if (checkpoints.spawnedCheckpoint != null)
        {
            //Find target rotation based on current checkpoint
            targetRotation = Quaternion.LookRotation(checkpoints.spawnedCheckpoint.transform.position - transform.position);
            // Only x, y and w follow the look rotation; z is taken from the arrow's own current
            // rotation.
            targetRotation = new Quaternion(targetRotation.x, targetRotation.y, arrow.rotation.z, targetRotation.w);

            // Turn rate scales with speed times frame time, so a speed of 0 leaves the arrow
            // frozen.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * speed);
        }
    }
}
