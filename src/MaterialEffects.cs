using System;
using UnityEngine;

/// <summary>
/// The named material effects of a character (outline, fury mode, hit flash, ...), looked up by
/// name with GetMaterialEffect. MaterialEffect is a plain class, so this component runs its
/// lifecycle: the effects are bound to the character's costume (CostumeCtrl on this object or a
/// parent) on Awake, updated each frame while enabled, and released on destroy.
/// Destroy/Initial/StartMaterialEffects rebuild them by hand, e.g. after the equipment changed.
/// </summary>
public class MaterialEffects : MonoBehaviour
{
    [Serializable]
    public class NamedMaterialEffect
    {
        public string Name;
        public MaterialEffect Effect;
    }

    [SerializeField]
    private NamedMaterialEffect[] _materialEffects;

    private bool _initialized;

    private void Awake()
    {
        ForEachEffect(effect => effect.Awake());
        // Bound at once: the spawners reset and tween the effects before the first frame.
        InitialMaterialEffects();
    }

    private void Start()
    {
        InitialMaterialEffects();
        StartMaterialEffects();
    }

    private void Update()
    {
        ForEachEffect(effect => effect.Update());
    }

    private void LateUpdate()
    {
        if (_initialized)
        {
            ForEachEffect(effect => effect.LateUpdate());
        }
    }

    private void OnDestroy()
    {
        DestroyMaterialEffects();
    }

    /// <summary>
    /// The effect of that name, or null when this character has none.
    /// </summary>
    public MaterialEffect GetMaterialEffect(string effectName)
    {
        if (_materialEffects != null)
        {
            foreach (var named in _materialEffects)
            {
                if (named != null && named.Effect != null && named.Name == effectName)
                {
                    return named.Effect;
                }
            }
        }
        Debug.LogWarning(gameObject.name + " has no material effect named " + effectName);
        return null;
    }

    /// <summary>
    /// Binds every effect to the renderers of the current costume. Does nothing when already bound
    /// or when the character has no costume to take the renderers from.
    /// </summary>
    public void InitialMaterialEffects()
    {
        if (_initialized)
        {
            return;
        }

        CostumeCtrl costumeCtrl = GetComponentInParent<CostumeCtrl>();
        if (costumeCtrl == null || costumeCtrl.GetCurrentCostume() == null)
        {
            Debug.LogWarning(gameObject.name + " has no costume for its material effects.");
            return;
        }

        ForEachEffect(effect => effect.Initial(costumeCtrl));
        _initialized = true;
    }

    public void StartMaterialEffects()
    {
        if (_initialized)
        {
            ForEachEffect(effect => effect.Start());
        }
    }

    /// <summary>
    /// Releases the effects' materials and their costume binding; InitialMaterialEffects binds
    /// them again.
    /// </summary>
    public void DestroyMaterialEffects()
    {
        if (!_initialized)
        {
            return;
        }

        ForEachEffect(effect => effect.OnDestroy());
        _initialized = false;
    }

    private void ForEachEffect(Action<MaterialEffect> action)
    {
        if (_materialEffects == null)
        {
            return;
        }

        foreach (var named in _materialEffects)
        {
            if (named != null && named.Effect != null)
            {
                action(named.Effect);
            }
        }
    }
}
