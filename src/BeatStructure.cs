/*
 * Holds a callback that fires once, when its trigger time has passed and it is active. The caller
 * sets the time and flag, then calls Update each frame.
 */
using UnityEngine;

public class BeatStructure
{
    /// <summary>
    /// A shared instance with no callback, which clears its flag without firing.
    /// </summary>
    public static BeatStructure GAP = new BeatStructure( null );
    private System.Action _beatCallback;
    public bool activate { get; set; }
    public GameObject goBeat { get; set; }

    private float _mustTriggerTime;
    
    public BeatStructure(System.Action beatCallback)
    {
        activate = false;
        goBeat = null;
        _beatCallback = beatCallback;
        // MaxValue keeps it from firing until SetMustTriggerTime is called.
        _mustTriggerTime = float.MaxValue;
    }

    ~BeatStructure()
    {
        goBeat = null;
        _beatCallback = null;
    }

    public void Update()
    {
        if( activate == false ) return;
        if( Time.time < _mustTriggerTime ) return;

        if( _beatCallback != null ) _beatCallback();
        // Clearing the flag keeps later Update calls from firing again.
        activate = false;
    }

    public void SetMustTriggerTime(float triggerTime)
    {
        _mustTriggerTime = triggerTime;
    }
}
