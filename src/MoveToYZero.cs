using UnityEngine;

/// <summary>
/// Just a fail safe to keep everything on the correct plane.
/// </summary>
public class MoveToYZero : MonoBehaviour
{
    private float offset;

    void Awake()
    {
        // The target height is the starting y, not zero.
        offset = transform.position.y;
    }

    void Update () {
        // Each frame closes deltaTime's share of the gap, about 1.7% at 60 fps, easing back to the
        // starting height.
        transform.position = Vector3.Lerp (transform.position,
            new Vector3 (transform.position.x, offset, transform.position.z), Time.deltaTime);
    }
}
