using UnityEngine;

/// <summary>
/// Walks the player over the round world outside battle: the vertical axis moves it forward or
/// back and the horizontal axis sideways, both along the sphere around the attractor (the world's
/// centre), keeping the player upright on the surface.
/// </summary>
public class PlayerControllerOnRoundWorld : MonoBehaviour
{
    [SerializeField]
    private Transform _attractor;

    /// <summary>
    /// Degrees around the world's centre per second at full input.
    /// </summary>
    [SerializeField]
    private float _angularSpeed = 30f;

    private void Update()
    {
        if (_attractor == null)
        {
            return;
        }

        float forward = Input.GetAxis("Vertical");
        float side = Input.GetAxis("Horizontal");
        if (forward == 0f && side == 0f)
        {
            return;
        }

        Vector3 center = _attractor.position;
        float step = _angularSpeed * Time.deltaTime;
        transform.RotateAround(center, transform.right, forward * step);
        transform.RotateAround(center, -transform.forward, side * step);

        Vector3 up = (transform.position - center).normalized;
        transform.rotation = Quaternion.FromToRotation(transform.up, up) * transform.rotation;
    }
}
