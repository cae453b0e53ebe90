using UnityEngine;

/// <summary>
/// Object which was moved to other place by NonStaticSceneObjectsPool
/// </summary>
public class NonStaticSceneObjectInfo : MonoBehaviour
{
    /// <summary>
    /// Both lifecycle methods are empty, so the component acts only as a marker.
    /// </summary>
    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }
}
