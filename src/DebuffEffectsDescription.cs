/*
 * Serializable pairing of a debuff type with its prefab GameObject.
 */
using UnityEngine;

[System.Serializable]
public struct DebuffEffectsDescription
{
    public eDebuffType debuffType;
    public GameObject prefab;
}
