/*
 * Each physics step, moves the camera toward its target in x and y and adds a fixed offset.
 */
using UnityEngine;

public class SmoothCameraControl : MonoBehaviour
{
    public float interpVelocity;
    public float minDistance;
    public float followDistance;
    public GameObject target;
    public Vector3 offset;
    private Vector3 targetPos;

    public bool isMapCam;
    private Vector3 camSmoothVelocity = Vector3.zero;

    private Vector3 camOffset;

    private Vector3 lookDir;

    void Start()
    {
    }

    void FixedUpdate()
    {
        if (target)
        {
            Vector3 posNoZ = transform.position;
            // Copying the target's z into the start point removes z from the direction, so only x
            // and y are chased.
            posNoZ.z = target.transform.position.z;

            Vector3 targetDirection = (target.transform.position - posNoZ);

            // Speed grows with distance. Example: at 2 units away, interpVelocity is 10, so with a
            // fixed step of 0.02 the target point is 0.2 units closer, and the Lerp then moves 95%
            // of the way to that point plus the offset.
            interpVelocity = targetDirection.magnitude * 5f;

            targetPos = transform.position + (targetDirection.normalized * interpVelocity * Time.fixedDeltaTime);

            transform.position = Vector3.Lerp(transform.position, targetPos + offset, 0.95f);
        }
    }

    public enum CameraStates{Tracking, Main};
    public CameraStates state;
}
