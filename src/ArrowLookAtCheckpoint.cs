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
            // Only the x and y angles follow the look rotation; the z angle is taken from the arrow's
            // own current rotation.
            targetRotation = Quaternion.Euler(targetRotation.eulerAngles.x, targetRotation.eulerAngles.y, arrow.rotation.eulerAngles.z);

            // Turn rate scales with speed times frame time, so a speed of 0 leaves the arrow
            // frozen.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * speed);
        }
    }
}
