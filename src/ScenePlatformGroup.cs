/*
 * Collects the MeshRenderers under this object in Awake, into a list plus a serialized array copy.
 * It can give the position of the renderer nearest the Phase4 player among those that
 * IsVisibleFrom reports as not visible from Camera.main, and it can switch the GameObjects of such
 * renderers off or on.
 */
using System.Collections.Generic;
using System.Linq;


using UnityEngine;

/// <summary>
/// 親子状態で跳ねる足場のスクリプトがになう場合もあるので、
/// 使われない時を任意に判定して切る。
/// Youに任せてたらいろんなSceneから同じ足場使った時に破綻する
/// </summary>
public class ScenePlatformGroup : MonoBehaviour
{
    // Use this for initialization
    private void Awake()
    {
        _childrenMeshes = new List<MeshRenderer>();
        this.CollectChildrenMesh(this.transform);
    }

    /// <summary>
    /// Descends only into children without a MeshRenderer; a child that has one is collected and
    /// its own subtree is skipped.
    /// </summary>
    private void CollectChildrenMesh(Transform parent)
    {
        int childCount = parent.childCount;
        for (int i = 0; i < childCount; i++)
        {
            var childTrans = parent.GetChild(i);
            var mesh = childTrans.GetComponent<MeshRenderer>();
            if (mesh != null)
            {
                _childrenMeshes.Add(mesh);
            }
            else
            {
                if (childTrans.childCount == 0) continue;

                this.CollectChildrenMesh(childTrans);
            }
        }

        // Runs at the end of every recursive call, so the outermost call, which finishes last,
        // leaves the array holding the full list.
        _debugChildrenMeshes = _childrenMeshes.ToArray();
    }


    /// <summary>
    /// Returns Vector3.zero when no renderer qualifies, which looks the same as a renderer located
    /// at the origin.
    /// </summary>
    public Vector3 GetNeaestInVisibleMeshPosition()
    {
        Vector3 result = Vector3.zero;
        float smallestDistance = float.MaxValue;

        foreach (var mesh in _childrenMeshes)
        {
            if (mesh == null || mesh.gameObject == null) continue;
            if (mesh.IsVisibleFrom(Camera.main)) continue;

            // Needs PlayerCtrlPhase4.Instance to be set.
            float distance = Vector3.Distance(mesh.transform.position, PlayerCtrlPhase4.Instance.transform.position);
            if( distance < smallestDistance ) 
            { 
                smallestDistance = distance;
                result = mesh.transform.position;
            }
        }

        return result;
    }

    public void DeactiveInVisibleMeshes()
    {
        foreach (var mesh in _childrenMeshes)
        {
            if (mesh == null || mesh.gameObject == null) continue;

            if (!mesh.IsVisibleFrom(Camera.main))
            {
                mesh.gameObject.SetActive(false);
            }
        }
    }

    public void ActivateInVisibleMeshes()
    {
        foreach (var mesh in _childrenMeshes)
        {
            if (mesh == null || mesh.gameObject == null) continue;

            // Uses the same not-visible filter as DeactiveInVisibleMeshes.
            if (!mesh.IsVisibleFrom(Camera.main))
            {
                mesh.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Null until Awake has run.
    /// </summary>
    private IList<MeshRenderer> _childrenMeshes;
    /// <summary>
    /// A serialized copy of the list that the Inspector can show; the methods here read the list.
    /// </summary>
    [SerializeField]
    private MeshRenderer[] _debugChildrenMeshes;
}
