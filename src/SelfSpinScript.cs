using UnityEngine;

/// <summary>
/// Keeps its object turning about a local axis at a steady speed while enabled (e.g. the rotating
/// scene of the third boss fight until the fight stops it).
/// </summary>
public class SelfSpinScript : MonoBehaviour
{
    [SerializeField]
    private Vector3 _axis = Vector3.up;

    /// <summary>
    /// Degrees per second.
    /// </summary>
    [SerializeField]
    private float _speed = 10f;

    private void Update()
    {
        transform.Rotate(_axis, _speed * Time.deltaTime, Space.Self);
    }
}
