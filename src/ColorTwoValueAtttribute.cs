using System;
using UnityEngine;

/// <summary>
/// A serialized pair of colours, e.g. a citizen colour preset: First is the red tint, Second the
/// green tint.
/// </summary>
[Serializable]
public class ColorTwoValueAtttribute
{
    [SerializeField] private Color _first = Color.white;
    [SerializeField] private Color _second = Color.white;

    public Color First
    {
        get { return _first; }
    }

    public Color Second
    {
        get { return _second; }
    }
}
