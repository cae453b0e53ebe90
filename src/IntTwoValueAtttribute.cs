using System;
using UnityEngine;

/// <summary>
/// A serialized pair of ints, e.g. a min/max range: First is the minimum, Second the maximum.
/// </summary>
[Serializable]
public class IntTwoValueAtttribute
{
    [SerializeField] private int _first;
    [SerializeField] private int _second;

    public int First
    {
        get { return _first; }
    }

    public int Second
    {
        get { return _second; }
    }
}
