/*
 * Resolves a Transform from a direct reference or, failing that, by finding a relative path under
 * a root GameObject, and caches a found result in the reference field.
 */
using UnityEngine;

[System.Serializable]
public class SmartTransform
{
    [Tooltip( "The ref transform could be null, will try to get it by the path" )]
    [SerializeField]
    private Transform _refTransform;

    [SerializeField]
    private string _relatePath;

    [SerializeField]
    private GameObject _rootGameObject;

    public SmartTransform( Transform refTransform = null )
    {
        _refTransform = refTransform;
    }

    public GameObject GetGameObject()
    {
        var trans = GetTransform();
        if( trans == null )
        {
            return null;
        }
        return trans.gameObject;
    }

    public Transform GetTransform()
    {
        // 1. Ref transform is exsited
        if( _refTransform != null )
        {
            return _refTransform;
        }
        // With neither a reference nor a root, this logs an error and returns null, and
        // GetGameObject then returns null too.
        if( _rootGameObject == null )
        {
            Debug.LogError( "SmartTransform: refTransform and rootGameObject are all null, this should not be happening." );
            return null;
        }
        var trans = _rootGameObject.transform.Find( _relatePath );

        if( trans != null )
        {
            _refTransform = trans;
            return _refTransform;
        }

        // A failed Find is not cached, so every later call searches again.
        return null;
    }

    public string GetFullPath()
    {
        string rootPath = _rootGameObject != null ? MuseExtensions.GetFullPath( _rootGameObject.transform ) : "null";
        // The relative path is appended with no separator inserted; with no root, the prefix is
        // the text "null".
        string fullPath = rootPath + _relatePath;
        return fullPath;
 
    }
}
