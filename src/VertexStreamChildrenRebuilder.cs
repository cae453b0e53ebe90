using UnityEngine;

/// <summary>
/// The attribute makes Unity run this component while editing a scene, not only in Play mode.
/// </summary>
[ExecuteInEditMode]
public class VertexStreamChildrenRebuilder : MonoBehaviour
{
    // Just a stub class to make the object run in Editor.
}
