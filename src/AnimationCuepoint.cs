using System;
using UnityEngine;

[Serializable]
public class AnimationCuepoint
{
    /// <summary>
    /// The owning AnimationData is kept so that Time can scale by that animation's speed.
    /// </summary>
    public AnimationCuepoint(float time, UnityEngine.Object obj, int i, float f, string s, AnimationData data)
    {
        this.time = time;
        this.objectReferenceParameter = obj;
        this.intParameter = i;
        this.floatParameter = f;
        this.stringParameter = s;
        this.data = data;
    }

    /// <summary>
    /// Returns the cuepoint 'time' value in its original non-normalized form.
    /// </summary>
    /// <value>The raw time.</value>
    public float RawTime { get { return time; } }

    /// <summary>
    /// Returns the time value normalized using the speed value of AnimationData.
    /// Normalized the clip where Speed is equal to 1f.
    /// </summary>
    /// <value>The time.</value>
    public float Time { get { return time / data.Speed; } }

    /// <summary>
    /// Parameters are only set through the constructor or serialization; these accessors are
    /// read-only.
    /// </summary>
    public UnityEngine.Object ObjectReferenceParameter { get { return objectReferenceParameter; } }
    public int IntParameter { get { return intParameter; } }
    public float FloatParameter { get { return floatParameter; } }
    public string StringParameter { get { return stringParameter; } }

    [SerializeField]
    private float time;
    [SerializeField]
    private UnityEngine.Object objectReferenceParameter;
    [SerializeField]
    private int intParameter;
    [SerializeField]
    private float floatParameter;
    [SerializeField]
    private string stringParameter;

    /// <summary>
    /// Time divides the raw time by data.Speed, so a cuepoint at 2 on a clip with speed 0.5 reports
    /// 4.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private AnimationData data;
}
