/*
 * Follower that, on each physics step, eases toward a point height above and distance behind its
 * target in the target's local space. It either eases or snaps its rotation to face the target.
 * Pressing Escape quits the application.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 3.0f;
    public float height = 3.0f;
    public float damping = 5.0f;
    public bool smoothRotation = true;
    public float rotationDamping = 10.0f;

    private void FixedUpdate()
    {
        var wantedPosition = target.TransformPoint(0, height, -distance);
        // Lerping by deltaTime × damping closes a fixed share of the gap each step, e.g. 0.02 × 5
        // closes 10%.
        transform.position = Vector3.Lerp(transform.position, wantedPosition, Time.deltaTime * damping);

        if (smoothRotation)
        {
            var wantedRotation = Quaternion.LookRotation(target.position - transform.position, target.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
        }
        else transform.LookAt(target, target.up);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
