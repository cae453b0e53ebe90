/*
 * Keeps a follow-camera rig hovering above a curved world. Each frame, a pilot point copies the
 * player graphics position with world-aligned rotation. The rig is then placed _distanceToGround
 * short of where a ray toward the attractor hits, and the camera looks at the look-at point.
 * Disabling the component resets the camera's local pose.
 */
using UnityEngine;

public class CameraOnRoundWorld : MonoBehaviour {
    public static Transform PilotTransform
    {
        get
        {
            return Instance._pilotPoint.transform;
        }
    }

    private static CameraOnRoundWorld Instance;

    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private GameObject _pilotPoint;

    [SerializeField]
    private Transform _attractor;

    [SerializeField]
    private Transform _playerGraphics;

    [SerializeField]
    private Transform _followCameraRig;

    [SerializeField]
    private Transform _lookAtPoint;

    [SerializeField]
    private float _distanceToGround = 10;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDisable()
    {
        _camera.transform.localPosition = Vector3.zero;
        _camera.transform.localRotation = Quaternion.identity;
    }

    private void Update()
    {
        _pilotPoint.transform.position = _playerGraphics.position;
        _pilotPoint.transform.rotation = Quaternion.identity;

        Vector3 dir = (_attractor.position - _followCameraRig.position).normalized;
        RaycastHit hit;
        Physics.Raycast(new Ray(_followCameraRig.position, dir), out hit);
        // Steps back from the hit surface toward the rig. With distance 10, the rig ends up 10
        // units from the hit point along the line to the attractor.
        Vector3 targetPoition = hit.point + dir * (-_distanceToGround);
        _followCameraRig.position = targetPoition;

        _camera.transform.LookAt(_lookAtPoint);
    }
}
