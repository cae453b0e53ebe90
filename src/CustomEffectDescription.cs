/*
 * Serializable pairing of a name string with a prefab GameObject.
 */
using UnityEngine;

[System.Serializable]
public struct CustomEffectDescription
{
	public string name;
	public GameObject prefab;
}
