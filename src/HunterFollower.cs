/*
 * Keeps this object at a vertical offset from the hunter's y position, preserving its own x and
 * forcing z to 0. The offset can jump at once, or ease toward a target at a constant 5 units per
 * second.
 */
using UnityEngine;

public class HunterFollower : MonoBehaviour
{
    private const float reachToTargetAbsoluteSpeed = 5f;

    [SerializeField]
    private HunterRepresenter hunterRepresenter;

    [SerializeField]
    private float distanceToHunter;
    private float targetDistanceToHunter;
    /// <summary>
    /// Zero means no easing is in progress; the sign gives the direction toward the target.
    /// </summary>
    private float reachToTargetSpeed;

    private void Update()
    {
        updateDistance();

        updateCameraPosition();
    }

    private void updateDistance()
    {
        if (reachToTargetSpeed == 0f)
        {
            return;
        }

        distanceToHunter += reachToTargetSpeed * Time.deltaTime;

        // Stops overshoot: for example, offset 2, target 3, speed 5 and a 0.25 s frame give 3.25,
        // which is clamped to 3 before easing stops.
        if ((distanceToHunter > targetDistanceToHunter && reachToTargetSpeed > 0) ||
            (distanceToHunter < targetDistanceToHunter && reachToTargetSpeed < 0))
        {
            distanceToHunter = targetDistanceToHunter;
            reachToTargetSpeed = 0f;
        }
    }

    private void updateCameraPosition()
    {
        transform.position = new Vector3(transform.position.x, hunterRepresenter.Hunter.transform.position.y + distanceToHunter, 0f);
    }

    public void SetDistanceToHunter(float distance, bool immediately)
    {
        // An unchanged distance returns early and leaves any running easing untouched.
        if (distance == distanceToHunter) { return; }
        
        if (immediately)
        {
            distanceToHunter = distance;
            reachToTargetSpeed = 0f;
            // Moves the object in this same call instead of waiting for the next Update.
            updateCameraPosition();
        }
        else
        {
            targetDistanceToHunter = distance;
            if (distance > distanceToHunter)
            {
                reachToTargetSpeed = reachToTargetAbsoluteSpeed;
            }
            else
            {
                reachToTargetSpeed = -reachToTargetAbsoluteSpeed;
            }
        }
    }
}
