/*
 * Spawns and tracks particle effects from prefabs looked up by name in EffectDescription.
 * Fire-and-forget instances from the EnableOnceParticle overloads go into a list, and Update
 * destroys each one once its particle system is no longer alive. Persistent effects from
 * EnableEffect are instantiated once per key and cached in a dictionary; after that they are only
 * reactivated, moved or deactivated. Hit-effect data can also place an effect on a named rig
 * transform and play an FMOD one-shot. The first instance to wake becomes the static instance
 * returned by Get.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Ellerel.Animation.CustomStructure;

/// <summary>
/// A singleton component that handles particle effects
/// </summary>
public class HamsterdamEffects : MonoBehaviour
{
    //Singleton class
    private static HamsterdamEffects Instance;

    //key to search effects object in scene, given string name is used to find from effects asset
    private IDictionary<string, GameObject> _effectsInScene;

    //store the particles instantiate in one-frame (piu-piu-piu)
    private IList<GameObject> _oneLifeParticles;

    //counting frames and clear null object in _oneLifeParticles
    private int _accuClearNullFrames;

    //list temporary to clear the null one-frame particle system
    private IList<GameObject> _deleteList;

    /// <summary>
    /// Every component builds its own collections here, but only the first to wake registers as the
    /// shared instance; a later one keeps working on its own lists without replacing it.
    /// </summary>
    private void Awake()
    {
        _effectsInScene = new Dictionary<string, GameObject>();
        _oneLifeParticles = new List<GameObject>();
        _deleteList = new List<GameObject>();

        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// The shared reference is cleared only by the registered component, so destroying a second
    /// instance leaves the first reachable through Get.
    /// </summary>
    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Update()
    {
        _deleteList.Clear();
        _accuClearNullFrames++;

        // Once the counter reaches 60, entries equal to null are stripped one Remove call at a
        // time until a call finds none.
        if (_accuClearNullFrames >= 60)
        {
            while (true)
            {
                bool isRemove = _oneLifeParticles.Remove(null);
                if (isRemove == false)
                {
                    break;
                }
            }
        }

        foreach (var particle in _oneLifeParticles)
        {
            if (particle == null)
            {
                return;
            }

            // The particle system is searched on the object and its children; an instance with
            // none can never report being alive, so it is queued for destruction at once.
            var ps = particle.GetComponentInChildren<ParticleSystem>();
            if (ps == null)
            {
                _deleteList.Add(particle);
                continue;
            }

            if (ps.IsAlive() == false)
            {
                _deleteList.Add(particle);
            }
        }

        // Removal runs as a second pass because the list cannot change while the first loop
        // enumerates it; _deleteList is emptied at the start of each frame.
        foreach (var particle in _deleteList)
        {
            _oneLifeParticles.Remove(particle);
            Destroy(particle);
        }
    }

    /// <inheritdoc/>
    public GameObject EnableOnceParticle(string name, Vector3 position, float customRotation = float.MinValue, Color? customColor = default(Color?), bool drawOnTop = false)
    {
        // Resolves the prefab by name and hands it to the position overload, which logs and
        // returns null when nothing was found.
        var hitEffectEventData = EffectDescription.Get().GetPrefab(name);
        return EnableOnceParticle(hitEffectEventData, position, customRotation, customColor, drawOnTop);
    }

    /// <inheritdoc/>
    public GameObject EnableOnceParticle(HitEffectEventData effectData, RigDictionary rigDictionary)
    {
        string parentName = effectData.ParentName;
        GameObject reference = effectData.particles.gameObject;
        float customRotation = effectData.rotation;
        bool drawOnTop = effectData.drawOnTop;
        if (effectData.fmodOneShot != string.Empty)
        {
            FMODAudioManager.Get().PlayOneShot(effectData.fmodOneShot);
        }
        // Without the named rig nothing is spawned, no effect is tracked and null is returned,
        // though the sound above has already been played.
        var parent = rigDictionary.FindRigTransformByName(parentName);
        if (parent == null)
        {
            Debug.Log($"{name} doesn't have a rig named: {parentName}");
            return null;
        }
        // Only the rig's world position at this moment is used: the clone is parented to this
        // component, not to the rig, so it does not follow later bone movement, and no colour
        // override is passed.
        var position = parent.position;
        return EnableOnceParticle(reference, position, customRotation, null, drawOnTop);
    }

    /// <param name="reference">The assets prefab to instantiate</param>
    public GameObject EnableOnceParticle(GameObject reference, Vector3 position, float customRotation = float.MinValue, Color? customColor = default(Color?), bool drawOnTop = false)
    {
        if (reference == null)
        {
            Debug.LogWarning($"<color=red>EnableOnceParticle: can't find {name} in current EffectDescription</color>");
            return null;
        }

        // The clone is parented to this component and placed at the given world position; adding
        // it to _oneLifeParticles below is what lets Update destroy it later.
        var effectObject = Instantiate(reference);
        effectObject.transform.parent = this.gameObject.transform;
        effectObject.transform.position = position;

        //some hard-code here
        if (customRotation != float.MinValue)
        {
            // float.MinValue is the default meaning keep the prefab's start rotation; any other
            // value is read as degrees and converted to radians, so 90 becomes about 1.571. The
            // ParticleSystem is fetched from the root object here.
            effectObject.GetComponent<ParticleSystem>().startRotation = Mathf.Deg2Rad * customRotation;
        }
        // Both null and Color.clear leave the prefab's start colour as authored.
        if (customColor != null && customColor != Color.clear)
        {
            effectObject.GetComponent<ParticleSystem>().startColor = (Color)customColor;
        }

        if (drawOnTop)
        {
            effectObject.SetLayerRecursive(LayerMask.NameToLayer("TopObject"));
        }

        effectObject.SetActive(true);
        _oneLifeParticles.Add(effectObject);

        return effectObject;
    }

    public GameObject EnableOnceParticle(GameObject reference, Transform parent, float customRotation = float.MinValue, Color? customColor = default(Color?), bool drawOnTop = false)
    {
        if (reference == null)
        {
            Debug.LogWarning($"<color=red>EnableOnceParticle: can't find {name} in current EffectDescription</color>");
            return null;
        }

        // Unlike the position overload, the clone is attached to the given transform with an
        // identity local pose and unit scale, so it follows that transform while still being
        // destroyed by Update like the others.
        var effectObject = Instantiate(reference);
        effectObject.transform.SetParent(parent);
        effectObject.transform.localPosition = Vector3.zero;
        effectObject.transform.localRotation = Quaternion.identity;
        effectObject.transform.localScale = Vector3.one;

        //some hard-code here
        if (customRotation != float.MinValue)
        {
            effectObject.GetComponent<ParticleSystem>().startRotation = Mathf.Deg2Rad * customRotation;
        }
        if (customColor != null && customColor != Color.clear)
        {
            effectObject.GetComponent<ParticleSystem>().startColor = (Color)customColor;
        }

        if (drawOnTop)
        {
            effectObject.SetLayerRecursive(LayerMask.NameToLayer("TopObject"));
        }

        effectObject.SetActive(true);
        _oneLifeParticles.Add(effectObject);

        return effectObject;
    }

    /// <inheritdoc/>
    public void EnableEffect(string effectName, HitEffectEventData effectData, RigDictionary rigDictionary)
    {
        //initial ceratin effect
        if (_effectsInScene.ContainsKey(effectName) == false)
        {
            // The cache is keyed by effectName, so only the first call for a key instantiates
            // effectData's prefab; later calls reuse that instance even if effectData names
            // another prefab.
            var original = effectData.particles.gameObject;
            _effectsInScene.Add(effectName, Instantiate(original));
        }

        //get controlled effect
        var effect = _effectsInScene[effectName];

        if (effectData.fmodOneShot != string.Empty)
        {
            FMODAudioManager.Get().PlayOneShot(effectData.fmodOneShot);
        }

        //get related rig name
        string parentName = effectData.ParentName;
        var parent = rigDictionary.FindRigTransformByName(parentName);

        //initial the component on the way to parent
        if (parent != null)
        {
            // When the rig is found, the effect is re-parented and snapped to its origin on every
            // call; otherwise it stays wherever it was last placed.
            effect.transform.SetParent(parent);
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localRotation = Quaternion.identity;
        }

        if (effectData.positionConstraint)
        {
            // A PositionConstraint is added on first use and then reused; its particle reference
            // is rewired and Initial is called on every enable.
            var pc = effect.GetComponent<PositionConstraint>();
            if (pc == null)
            {
                pc = effect.AddComponent<PositionConstraint>();
            }
            pc._particle = effect.GetComponent<ParticleSystem>();
            pc.Initial();
        }

        effect.SetActive(true);
    }

    public GameObject EnableEffect(string name, Vector3 position)
    {
        // Shares the dictionary with the rig overload, so a name used by both refers to one
        // instance. An unknown name is reported and nothing is cached, so the lookup is retried on
        // the next call.
        if (_effectsInScene.ContainsKey(name) == false)
        {
            var effect = EffectDescription.Get().GetPrefab(name);
            if (effect == null)
            {
                Debug.LogWarning($"<color=red>EnableEffect: can't find {name} in current EffectDescription</color>");
                return null;
            }
            _effectsInScene.Add(name, Instantiate(effect));
        }

        var effectInScene = _effectsInScene[name];
        // Re-parenting to this component on every call undoes any rig parenting set by the other
        // overload.
        effectInScene.transform.parent = this.gameObject.transform;
        effectInScene.transform.position = position;
        effectInScene.SetActive(true);

        return effectInScene;
    }

    /// <inheritdoc/>
    public void DisableEffect(string name)
    {
        // The null check covers calls made before Awake has built the dictionary.
        if (_effectsInScene == null || _effectsInScene.ContainsKey(name) == false)
        {
            Debug.LogWarning($"<color=red>DisableEffect: can't find {name} in _effectsInScene</color>");
            return;
        }

        // The effect is only deactivated and stays cached, so the next EnableEffect with the same
        // key reactivates this same object.
        var effect = _effectsInScene[name];
        effect.SetActive(false);
    }

    public GameObject GetEffectPrefab(string name)
    {
        return EffectDescription.Get().GetPrefab(name);
    }

    public GameObject GetDebuffEffectPrefab(eDebuffType debuff)
    {
        return EffectDescription.Get().GetDebuffEffectPrefab(debuff);
    }

    public HitEffectEventData GetHitEffectEventData(string name)
    {
        return EffectDescription.Get().GetHitEffectEventData(name);
    }

    public static HamsterdamEffects Get()
    {
        // Returns null before any instance's Awake and after the registered instance's OnDestroy.
        return Instance;
    }
}
