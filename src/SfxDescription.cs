using System;
using UnityEngine;

/// <summary>
/// The sound effects asset (Resources "Descriptions/SfxDescription"): clips looked up by name.
/// </summary>
public class SfxDescription : ScriptableObject
{
    [Serializable]
    public class NamedClip
    {
        public string Name;
        public AudioClip Clip;
    }

    [SerializeField]
    private NamedClip[] _clips;

    /// <summary>
    /// The clip of that name, or null when there is none.
    /// </summary>
    public AudioClip GetClip(string name)
    {
        if (_clips == null)
        {
            return null;
        }
        foreach (var named in _clips)
        {
            if (named != null && named.Name == name)
            {
                return named.Clip;
            }
        }
        return null;
    }
}
