using UnityEngine;

/// <summary>
/// A point a character walks to. Delay is how long characters wait there before moving on to the
/// next waypoint; it is counted down while they stand within reach.
/// </summary>
public class Waypoint : MonoBehaviour
{
    public float Delay;

    public Vector3 position
    {
        get { return transform.position; }
    }
}
