/*
 * Caches the Renderers on this object and its children at Awake and switches their enabled flags
 * together; renderers added later are not in the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MeshesInChildren : MonoBehaviour
{
    private IList< Renderer > _meshes;

    private void Awake()
    {
        _meshes = this.GetComponentsInChildren<Renderer>().ToList();
    }

    public void ActiveAllMeshes()
    {
        foreach( var mesh in _meshes )
        {
            mesh.enabled = true;
        }
    }

    public void DeactiveAllMeshes()
    {
        foreach( var mesh in _meshes )
        {
            mesh.enabled = false;
        }
    }
}
