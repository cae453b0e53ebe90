using System;
using UnityEngine;

/// <summary>
/// A serialized min/max range of floats, e.g. how hard or how long a hit knocks back or stuns.
/// </summary>
[Serializable]
public class MuseRange
{
    public float minValue;
    public float maxValue;

    public MuseRange(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
}
