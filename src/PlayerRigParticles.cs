using System;
using UnityEngine;

/// <summary>
/// The effects attached to the player's rig (running dust, speed lines, push-and-counter slash,
/// drunk and scared marks), grouped by name (HamsterdamDefine.RE_...). Animation events and the
/// fight scripts switch a group on and off by name through the static calls, which act on the
/// player's component. A name without a group, or a scene without the player's rig, does nothing.
/// </summary>
public class PlayerRigParticles : MonoBehaviour
{
    [Serializable]
    public class RigEffectGroup
    {
        public string Name;
        public GameObject[] Effects;
    }

    private static PlayerRigParticles ms_Instance;

    private static readonly GameObject[] NO_EFFECTS = new GameObject[0];

    [SerializeField]
    private RigEffectGroup[] _effectGroups;

    private void Awake()
    {
        ms_Instance = this;
    }

    private void OnDestroy()
    {
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    /// <summary>
    /// The effect objects of the group (an empty array when there is none).
    /// </summary>
    public static GameObject[] GetEffects(string name)
    {
        if (ms_Instance == null || ms_Instance._effectGroups == null)
        {
            return NO_EFFECTS;
        }

        foreach (var group in ms_Instance._effectGroups)
        {
            if (group != null && group.Name == name)
            {
                return group.Effects ?? NO_EFFECTS;
            }
        }
        return NO_EFFECTS;
    }

    public static void ActivateEffects(string name)
    {
        SetEffectsActive(name, true);
    }

    public static void DeactivateEffects(string name)
    {
        SetEffectsActive(name, false);
    }

    private static void SetEffectsActive(string name, bool active)
    {
        foreach (var effect in GetEffects(name))
        {
            if (effect != null)
            {
                effect.SetActive(active);
            }
        }
    }
}
