/*
 * Builds a child camera that renders only the TopObject layer over the scene and, each frame,
 * copies the main camera's field of view, position and rotation so the overlay lines up with it.
 */
using UnityEngine;

public class TopCameraManager : MonoBehaviour
{
    private Camera _topCamera;

    private void Awake()
    {
        var topCameraGO = new GameObject("TopCamera");
        _topCamera = topCameraGO.AddComponent<Camera>();
        // Clearing only depth keeps what earlier cameras drew, and depth 100 makes this camera
        // render after cameras with lower depth.
        _topCamera.clearFlags = CameraClearFlags.Depth;
        _topCamera.cullingMask = 1 << LayerMask.NameToLayer("TopObject");
        _topCamera.depth = 100f;
        topCameraGO.transform.SetParent(transform);
    }

    private void OnDestroy()
    {
        if (_topCamera != null)
        {
            Destroy(_topCamera);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_topCamera == null || Camera.main == null)
        {
            return;
        }
        
        _topCamera.fieldOfView = Camera.main.fieldOfView;
        _topCamera.transform.position = Camera.main.transform.position;
        _topCamera.transform.rotation = Camera.main.transform.rotation;
    }
}
