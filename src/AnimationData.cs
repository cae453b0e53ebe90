using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provides runtime data for an animation.
/// </summary>
[Serializable]
public class AnimationData
{
    /// <summary>
    /// Speed is 1 here, matching the field initializer.
    /// </summary>
    public AnimationData()
    {
        speed = 1f;
    }

    /// <summary>
    /// Layer stays 0, speed 1 and cuepoints empty; only the clip is set.
    /// </summary>
    public AnimationData(AnimationClip c)
    {
        this.clip = c;
    }

    /// <summary>
    /// Returns a specific Cuepoint by index.
    /// </summary>
    /// <returns>The cuepoint at index.</returns>
    /// <param name="idx">Index.</param>
    public AnimationCuepoint GetCuepointAtIndex(int idx)
    {
        // No check of its own; an index outside 0..CuepointCount-1 throws from the list.
        return cuepoints[idx];
    }

    /// <summary>
    /// Returns the first cuepoint with the specified int parameter.
    /// </summary>
    /// <returns>The cuepoint with int parameter.</returns>
    /// <param name="param">Parameter.</param>
    public AnimationCuepoint GetCuepointWithIntParameter(int param)
    {
        // Linear scan in list order; the first match wins and null means none.
        for(int i = 0, c = cuepoints.Count; i < c; ++i)
        {
            if(cuepoints[i].IntParameter == param)
            {
                return cuepoints[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first cuepoint with the specified string parameter.
    /// </summary>
    /// <returns>The cuepoint with string parameter.</returns>
    /// <param name="param">Parameter.</param>
    public AnimationCuepoint GetCuepointWithStringParameter(string param)
    {
        for (int i = 0, c = cuepoints.Count; i < c; ++i)
        {
            // String equality compares values, so a null param matches cuepoints whose string is
            // null.
            if (cuepoints[i].StringParameter == param)
            {
                return cuepoints[i];
            }
        }

        return null;
    }

    public int CuepointCount { get { return cuepoints.Count; } }
    public IList<AnimationCuepoint> Cuepoints { get { return cuepoints; } }
    public int Layer { get { return layer; } set { layer = value; } }
    public AnimationClip Clip { get { return clip; } }
    public AnimationBlendMode BlendMode { get { return blendMode; } set { blendMode = value; } }
    /// <summary>
    /// Read-only here; it only changes through serialization.
    /// </summary>
    public float Speed { get { return speed; } }
    /// <summary>
    /// Reads the clip's name, so a null clip throws here. CharacterAnimator uses this value as its
    /// lookup key.
    /// </summary>
    public string Name { get { return clip.name; } }

    [SerializeField]
    private AnimationClip clip;

    [SerializeField]
    private int layer;

    [SerializeField]
    private AnimationBlendMode blendMode;

    [SerializeField]
    private float speed = 1f;

    [SerializeField]
    private List<AnimationCuepoint> cuepoints = new List<AnimationCuepoint>();
}
