/*
 * Serves effect prefabs and hit-effect data from a single ScriptableObject asset loaded through
 * Resources. Get loads the asset on its first call and caches it in a static field, so later calls
 * return the same object. If no asset exists at the path, Get returns null. Lookups scan their
 * array in order and return the first entry whose key matches, or null when none does.
 */
using UnityEngine;
using System;

public class EffectDescription : ScriptableObject {
    
	private static EffectDescription ms_Instance;
	/// <summary>
	/// Path is relative to a Resources folder and has no file extension.
	/// </summary>
	private static readonly string DESC_PATH="Descriptions/ParticleEffectDescription";

	public static EffectDescription Get() {
		if (ms_Instance == null) {
			ms_Instance = Resources.Load<EffectDescription>(DESC_PATH);
		}
		return ms_Instance;
	}

	[SerializeField] public CustomEffectDescription[] _effects;
	[SerializeField] public DebuffEffectsDescription[] _debuffEffects;
	[SerializeField] public HitEffectEventDataDescription[] _hitEffects;
	[SerializeField]
	public HitEffectEventData[] _allHitEffectData;
	[SerializeField]
	public OnPimHitEventData[] _allOnPomHitEffectData;

	/// <summary>
	/// Not serialized, so it starts false each time the asset is loaded.
	/// </summary>
	private bool _initialized = false;

	/// <summary>
	/// Sets the flag before the loops, so repeat calls return at once.
	/// </summary>
	public void Initial() {
		if (_initialized) {
			return;
		}
		_initialized = true;
		foreach(CustomEffectDescription effect in _effects) {
			if (effect.prefab != null) {
			}
		}
		foreach(DebuffEffectsDescription effect in _debuffEffects) {
			if (effect.prefab != null) {
			}
		}
		foreach(HitEffectEventDataDescription effect in _hitEffects) {
			if ((effect.hitEffectData != null) && (effect.hitEffectData.particles != null)) {
			}
		}
		foreach(HitEffectEventData effect in _allHitEffectData) {
			if ((effect != null) && (effect.particles == null) && (effect.blockedParticles != null)) {
			}
		}
		foreach(OnPimHitEventData effect in _allOnPomHitEffectData) {
			if ((effect != null) && (effect.particles != null)) {
			}
		}
	}
    
	public GameObject GetPrefab(string name) {
		foreach(CustomEffectDescription effect in _effects) {
			// CompareTo is culture-sensitive, and zero means equal; if two entries share a name,
			// the earlier one wins.
			if(effect.name.CompareTo(name) == 0) {
				return effect.prefab;
			}
		}
		return null;
	}

	public GameObject GetDebuffEffectPrefab(eDebuffType debuff) {
		foreach(DebuffEffectsDescription effect in _debuffEffects) {
			// Returns the prefab of the first entry with this debuff type, so later duplicates are
			// never reached.
			if(effect.debuffType == debuff) {
				return effect.prefab;
			}
		}
		return null;
	}

	public HitEffectEventData GetHitEffectEventData(string name) {
		foreach(HitEffectEventDataDescription effect in _hitEffects) {
			// Returns the entry's hitEffectData as stored, which may itself be null even when the
			// name matches.
			if(effect.name.CompareTo(name) == 0) {
				return effect.hitEffectData;
			}
		}
		return null;
	}
}
