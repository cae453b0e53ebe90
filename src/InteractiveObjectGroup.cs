/*
 * Collects the MeshRenderers under this object in Awake. The public methods then switch on or off
 * the GameObjects of those renderers that IsVisibleFrom reports as not visible from Camera.main.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractiveObjectGroup : MonoBehaviour 
{

    private IList<MeshRenderer> _childrenMeshes;

	// Use this for initialization
	private void Awake () 
    {
        _childrenMeshes = new List<MeshRenderer>();
        this.CollectChildrenMesh(this.transform);
	}

    /// <summary>
    /// Descends only into children without a MeshRenderer. A child that has one is collected and
    /// its own descendants are not searched, and a leaf without one is skipped.
    /// </summary>
    private void CollectChildrenMesh(Transform parent)
    {
        int childCount = parent.childCount;
        for (int i=0;i<childCount;i++)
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
    }

    public void DeactiveInVisibleMeshes()
    {
        foreach (var mesh in _childrenMeshes)
        {
            // Skips entries whose objects were destroyed after collection.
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
}
