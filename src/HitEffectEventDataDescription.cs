/*
 * Serializable pairing of a name string with a HitEffectEventData value.
 */
using UnityEngine;
using System;

[Serializable]
public struct HitEffectEventDataDescription
{
    public string name;
    public HitEffectEventData hitEffectData;
}
