using System;
using UnityEngine;

/// <summary>
/// Serialized preset entry that holds a name, a path, a start delay and a prefab reference.
/// </summary>
[Serializable]
public class CutscenePreset
{
	[SerializeField]
	private string		_name = string.Empty;
	[SerializeField]
	private string		_path = string.Empty;
	[SerializeField]
	private float		_startDelay;
	[SerializeField]
	private GameObject	_refPrefab;
}
