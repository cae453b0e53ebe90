/*
 * Raises SingleTapEvent when a finger-down raycast first hits this object's collider. While
 * deactivated, the object is moved to layer 4, which hides it from that raycast. Initial runs once
 * from Awake, records the original layer as the only raycast mask and starts deactivated, so
 * Activate must be called before taps register.
 */
using UnityEngine;
using Lean;
using System;

public class SingleTapDetector : MonoBehaviour
{
    public Action< LeanFinger > SingleTapEvent;

    private LayerMask _usingLayers;

    private int _defaultLayer;

    private bool _ignoreGUI;

    private bool _initialized = false;
    public bool IgnoreGUI { get { return _ignoreGUI; } set { _ignoreGUI = value; } }


    void Awake()
    {
        this.Initial();
    }

    void OnDestroy()
    {
        this.Deactivate();
    }

    public void Initial()
    {
        if( _initialized )
        {
            return;
        }
        _initialized = true;
        _defaultLayer = this.gameObject.layer;
        _usingLayers = ( 1 << this.gameObject.layer );
        this.Deactivate();
    }

    public void Activate()
    {
        this.gameObject.layer = _defaultLayer;
        // Removing the handler first keeps repeated Activate calls from subscribing it twice.
        LeanTouch.OnFingerDown -= OnTapEventHandler;
        LeanTouch.OnFingerDown += OnTapEventHandler;
    }

    public void Deactivate()
    {
        this.gameObject.layer = 4;
        LeanTouch.OnFingerDown -= OnTapEventHandler;
    }

    void OnTapEventHandler( LeanFinger finger )
    {
        if( !_ignoreGUI && finger.IsOverGui )
        {
            return;
        }

        var ray = finger.GetRay();
        RaycastHit hit;
        // Only the original layer is tested, so while the object sits on layer 4 the ray can't hit
        // it.
        if( !Physics.Raycast( ray, out hit,  float.PositiveInfinity, (int)_usingLayers ) )
        {
            return;
        }
        if( hit.collider.gameObject != this.gameObject )
        {
            return;
        }
        if( SingleTapEvent != null )
        {
            SingleTapEvent( finger );
        }
        // Set after a handled tap so LeanTouch skips its next tap.
        LeanTouch.FingerTapSkipOnce = true;
    }
}
