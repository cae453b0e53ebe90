/*
 * Moves props that sit on an enemy prefab under nodes resolved through SmartTransform entries, and
 * copies components from a source object onto a resolved target. Awake hooks every
 * HookedGameObject entry. CloneComponents must be called separately to run the
 * HookedCloneAllComponents entries.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

//這支腳本是用來做在建立LevelEdit的時候，把Enemy Prefab上的道具綁到Parent上去
//而在道具綁好之後，怪物還需要抓道具上的Component
//這些要抓的Component也是放置在Enemy Prefab上的，等放置時綁好道具之後，就透過這支腳本把怪物Prefab上的Component給Clone起來
public class EnemyHookUpScripts : MonoBehaviour
{
    [SerializeField]
    private HookedGameObject[] _hookedGameObject;
    [SerializeField]
    private HookedCloneAllComponents[] _hookedCloneAllComponents;

    void Awake()
    {
        foreach( var target in _hookedGameObject )
        {
            target.Hook();
        }
    }

    public void CloneComponents()
    {
        foreach( var target in _hookedCloneAllComponents )
        {
            target.Hook();
        }
    }
}

[Serializable]
internal class BaseHookedObject
{
    [SerializeField]
    protected SmartTransform _hookTransform;

    /// <summary>
    /// Set only by HookedGameObject after a successful move, which makes its Hook run once.
    /// </summary>
    protected bool _hooked;

    public virtual void Hook()
    {
    }
}

[Serializable]
internal class HookedGameObject : BaseHookedObject
{
    [SerializeField]
    private GameObject _hookedGameObject;

    public override void Hook()
    {
        if( _hooked )
        {
            return;
        }
        // A missing target leaves _hooked false, so a later call to Hook tries again.
        if( _hookTransform.GetTransform() == null )
        {
            Debug.Log( "Can't get transform on " + _hookTransform.GetFullPath() );
            return;
        }

        // The world-space difference from the current parent is written unchanged as the new local
        // position. A prop at (1,2,0) under a parent at (0,0,0) ends at local (1,2,0) under the
        // hook target. The prop must already have a parent.
        var offset = _hookedGameObject.transform.position - _hookedGameObject.transform.parent.position;
        // Rotation relative to the old parent becomes the local rotation under the new one.
        var relativeRotation = Quaternion.Inverse( _hookedGameObject.transform.parent.rotation ) * _hookedGameObject.transform.rotation;

        var hookTarget = _hookTransform.GetTransform();
        _hookedGameObject.transform.SetParent( hookTarget );
        _hookedGameObject.transform.localPosition = offset;
        _hookedGameObject.transform.localRotation = relativeRotation;

        _hooked = true;
    }
}

[Serializable]
internal class HookedCloneAllComponents : BaseHookedObject
{
    [SerializeField]
    private GameObject _sourceGameObject;

    /// <summary>
    /// There is no _hooked guard here, so each call copies the components again.
    /// </summary>
    public override void Hook()
    {
        var target = _hookTransform.GetGameObject();
        if( target == null )
        {
            Debug.Log( "Can't get gameobject on " + _hookTransform.GetFullPath() );
            return;
        }

        var components = _sourceGameObject.GetComponents<Component>();
        foreach( var component in components )
        {
            // Exact type comparison: only a plain Transform is skipped, not types derived from
            // Transform.
            if( component.GetType() == typeof( Transform ) )
            {
                continue;
            }
            EllerelExtensions.CopyComponent( component, target );
        }
    }
}
