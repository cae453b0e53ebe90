/*
 * Holds the boss arena's scene objects, reached through a static instance that Awake sets and
 * OnDestroy clears. Nine-slot arrays of hint planes and base platforms are addressed either by
 * index or by an eBossFightPlane bit mask, where bit i selects element i. Attack enums from two
 * bosses are converted to such masks, then to the hint planes to light up or the platforms to
 * break. Initial runs once from Awake: it resets every hint plane and, only in one named scene,
 * spawns a projectile thrower under each projectile point. It also owns the
 * ObjectsOnPlatformManager that tracks what stands on each platform.
 */
using Ellerel.Utility.CustomStructure;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG.Tweening;
public class BossFightObjects : MonoBehaviour
{
    static BossFightObjects ms_Instance;

    /// <summary>
    /// Order matters: GetPlanes and GetPlatforms take element i for bit i of a mask, so _planes and
    /// _basePlatforms must follow the same nine-slot order.
    /// </summary>
    [Tooltip("From A1, A2, A3 ... C1, C2, C3")]
    [SerializeField]
    HintPlane[] _planes;
    [SerializeField]
    GameObject[] _basePlatforms;
    [SerializeField]
    Transform[] _projectilePoints;
    [SerializeField]
    Animator[] _shadowAnimators;

    [SerializeField]
    GameObject _projectileThrowerPrefab;
    [SerializeField]
    Material _defaultPlatformMaterial;
    [SerializeField]
    Material _breakPlatformMaterial;

    /// <summary>
    /// Filled only by the spawn loop in Initial, so it stays empty outside the named scene, and
    /// every thrower call then has no effect.
    /// </summary>
    IList<Boss001ProjectileThrowerCtrl> _projectileThrowers;
    ObjectsOnPlatformManager _objectOnPlatformMgr;
    /// <summary>
    /// Set by BreakPlatform and cleared by RefilledPlatform; read through IsPlatformBreak.
    /// </summary>
    bool _isPlatformBreak;
    bool _initialized = false;
    void Awake()
    {
        ms_Instance = this;
        Initial();
    }

    void Start()
    {
    }

    void OnDestroy()
    {
        ms_Instance = null;
        _objectOnPlatformMgr = null;
    }

    /// <summary>
    /// Guarded by _initialized so that a second call, for example from another script after Awake,
    /// does not spawn duplicate throwers or replace the platform manager.
    /// </summary>
    public void Initial()
    {
        if(_initialized)
            return;

        _initialized = true;
        _objectOnPlatformMgr = new ObjectsOnPlatformManager();
        _projectileThrowers = new List<Boss001ProjectileThrowerCtrl>();

        foreach (HintPlane plane in _planes)
        {
            plane.Initial();
        }

        string sceneName = SceneManager.GetActiveScene().name;
        // Outside this scene the method stops here, after the hint planes are reset but before any
        // thrower is created.
        if (sceneName.CompareTo("CoreMechanicPhase4_testFighterBoss") != 0)
            return;

        for (int i = 0; i < _projectilePoints.Length; ++i)
        {
            GameObject projectileThrower = Instantiate(_projectileThrowerPrefab);
            // The thrower is parented first so that the local scale, rotation and position below
            // place it exactly on its point.
            projectileThrower.transform.SetParent(_projectilePoints[i]);
            projectileThrower.transform.localScale = Vector3.one;
            projectileThrower.transform.localRotation = Quaternion.identity;
            projectileThrower.transform.localPosition = Vector3.zero;
            Boss001ProjectileThrowerCtrl ctrl = projectileThrower.GetComponent<Boss001ProjectileThrowerCtrl>();
			// Each thrower receives its position in the list as its index, which matches the index
			// later passed to CallProjectileThrower.
			ctrl.Initial(i);
            _projectileThrowers.Add(ctrl);
        }
    }

    public void ActivatePlatform()
    {
        foreach(GameObject platform in _basePlatforms)
        {
            platform.SetActive(true);
        }
    }

    public void DeactivateAllEffectPlane()
    {
        foreach (HintPlane plane in _planes)
        {
            plane.DeactivateAllEffectPlane();
        }

        ResetAllSmashShadowEffect();
    }

    /// <summary>
    /// An out-of-range index is clamped; for example, 5 with three throwers selects index 2. A
    /// thrower that is already mid-throw ignores the call and keeps its current animator speed.
    /// </summary>
    public void CallProjectileThrower(int index, eBossProjectileType type, float animatorSpeed = 1f)
    {
        if (_projectileThrowers.Count == 0)
            return;

        index = Mathf.Clamp(index, 0, _projectileThrowers.Count - 1);
        Boss001ProjectileThrowerCtrl projectileThrower = _projectileThrowers[index];
        if (!projectileThrower.IsInThrowingAnimation)
        {
            projectileThrower.Animator.speed = animatorSpeed;
            projectileThrower.DoThrowAnimation(type);
        }
    }

	public void DisableThrowBehaviour()
	{
        foreach (Boss001ProjectileThrowerCtrl projectileThrower in _projectileThrowers)
        {
            projectileThrower.Disable();
        }
    }

    public void EnableThrowBehaviour()
    {
        foreach (Boss001ProjectileThrowerCtrl projectileThrower in _projectileThrowers)
        {
            projectileThrower.Enable();
        }
    }

    /// <summary>
    /// Each platform in the attack's mask gets an explosion particle at its position and is then
    /// hidden. The flag is set even when the mask selects nothing.
    /// </summary>
    public void BreakPlatform(eBoss003AttackType type)
    {
        IList<GameObject> platforms = GetPlatforms(AttackTypeToFightPlane(type));
        foreach (GameObject platform in platforms)
        {
            HamsterdamEffects.Get().EnableOnceParticle(
                "BombExplosion_Particle",
                platform.transform.position);
            platform.SetActive(false);
        }

        _isPlatformBreak = true;
    }

    /// <summary>
    /// Reactivates every base platform, not only those broken by the last BreakPlatform.
    /// </summary>
    public void RefilledPlatform()
    {
        ActivatePlatform();

        _isPlatformBreak = false;
    }

    bool BitCheck(eBossFightPlane bitMask, eBossFightPlane bitType)
    {
        return (bitMask & bitType) == bitType;
    }

    /// <summary>
    /// Used by the index loops. With mask value 5 (bits 0 and 2) and bit 4, 5 &amp; 4 is 4, so the
    /// check passes.
    /// </summary>
    bool BitCheck(eBossFightPlane bitMask, int bit)
    {
        return ((int)bitMask & bit) == bit;
    }

    /// <summary>
    /// Clamps instead of throwing: index -1 returns platform 0, and 12 returns the last one.
    /// </summary>
    internal GameObject GetPlatform(int index)
    {
        index = Mathf.Clamp(index, 0, _basePlatforms.Length - 1);
        return _basePlatforms[index];
    }

    /// <summary>
    /// Only bits 0 to 8 are read, in ascending order; with mask value 5 the result is platforms 0
    /// and 2.
    /// </summary>
    IList<GameObject> GetPlatforms(eBossFightPlane bitMask)
    {
        IList<GameObject> planes = new List<GameObject>();
        for (int i = 0; i < 9; ++i)
        {
            int bit = 1 << i;
            if (BitCheck(bitMask, bit))
            {
                planes.Add(_basePlatforms[i]);
            }
        }

        return planes;
    }

    IList<HintPlane> GetPlanes(eBossFightPlane bitMask)
    {
        IList<HintPlane> planes = new List<HintPlane>();
        for (int i = 0; i < 9; ++i)
        {
            int bit = 1 << i;
            if(BitCheck(bitMask, bit))
            {
                planes.Add(_planes[i]);
            }
        }

        return planes;
    }

    public void ShowRegularEffect(eBoss003AttackType type)
    {
        IList<HintPlane> planes = GetPlanesByAttackType(type);
        foreach(HintPlane plane in planes)
        {
            plane.ShowRegularEffectPlane();
        }
    }

    public void ShowDangerEffect(eBoss003AttackType type)
    {
        IList<HintPlane> planes = GetPlanesByAttackType(type);
        foreach (HintPlane plane in planes)
        {
            plane.ShowDangerEffectPlane();
        }
    }

    public void ShowVeryDangerEffect(eBoss003AttackType type)
    {
        IList<HintPlane> planes = GetPlanesByAttackType(type);
        foreach (HintPlane plane in planes)
        {
            plane.ShowVeryDangerEffectPlane();
        }
    }



    public void ShowRegularEffect(eBoss001AttackType type)
    {
        IList<HintPlane> planes = GetPlanesByAttackType(type);
        foreach (HintPlane plane in planes)
        {
            plane.ShowRegularEffectPlane();
        }
    }
    /// <summary>
    /// Unlike the Boss003 overload, this one plays the danger-alert one-shot through
    /// FMODAudioManager before lighting the planes.
    /// </summary>
    public void ShowDangerEffect(eBoss001AttackType type)
    {
        string eventDangerAlert = FMODAudioManager.GetDefaultDesc().FirstBossFightParams.LightedHintSquareEvent;
        FMODAudioManager.Get().PlayOneShot(eventDangerAlert);

        IList<HintPlane> planes = GetPlanesByAttackType(type);
        foreach (HintPlane plane in planes)
        {
            plane.ShowDangerEffectPlane();
        }
    }

    public void ShowVeryDangerEffect(eBoss001AttackType type)
    {
        IList<HintPlane> planes = GetPlanesByAttackType(type);
        foreach (HintPlane plane in planes)
        {
            plane.ShowVeryDangerEffectPlane();
        }
    }

    /// <summary>
    /// The shadow object is enabled before the trigger is set, so its Animator is active when the
    /// trigger arrives. The index is not range-checked.
    /// </summary>
    public void DoSmashShadowEffect(int index)
    {
        _shadowAnimators[index].gameObject.SetActive(true);
        _shadowAnimators[index].SetTrigger(HashIDs.DoNext);
    }

    public void ResetSmashShadowEffect(int index)
    {
        // Skips hidden shadows, so the reset trigger is set only on a shadow that is currently
        // shown.
        if (!_shadowAnimators[index].gameObject.activeSelf) return;
        _shadowAnimators[index].SetTrigger(HashIDs.DoReset);
    }

    /// <summary>
    /// Hides every shadow instead of triggering its reset animation; DeactivateAllEffectPlane
    /// relies on this to clear them.
    /// </summary>
    public void ResetAllSmashShadowEffect()
    {
        foreach (Animator animator in _shadowAnimators)
        {
            animator.gameObject.SetActive(false);
        }
    }

    private IList<HintPlane> GetPlanesByAttackType(eBoss001AttackType type)
    {
        return GetPlanes(AttackTypeToFightPlane(type));
    }

    private IList<HintPlane> GetPlanesByAttackType(eBoss003AttackType type)
    {
        return GetPlanes(AttackTypeToFightPlane(type));
    }

    /// <summary>
    /// Boss001 attacks map only to the A row. Double-hand attacks cover two adjacent planes, and
    /// any unlisted value falls back to A_1.
    /// </summary>
    private eBossFightPlane AttackTypeToFightPlane(eBoss001AttackType type)
    {
        switch (type)
        {
            case eBoss001AttackType.RIGHT_HAND_A_0: return eBossFightPlane.A_1;
            case eBoss001AttackType.RIGHT_HAND_A_1:
            case eBoss001AttackType.LEFT_HAND_A_1: return eBossFightPlane.A_2;
            case eBoss001AttackType.LEFT_HAND_A_2: return eBossFightPlane.A_3;
            case eBoss001AttackType.DOUBLE_HAND_A_01: return eBossFightPlane.A_1 | eBossFightPlane.A_2;
            case eBoss001AttackType.DOUBLE_HAND_A_12: return eBossFightPlane.A_3 | eBossFightPlane.A_2;
        }
        return eBossFightPlane.A_1;
    }

    /// <summary>
    /// PUNCH selects one plane. SMASH_n selects plane n+1 in each of rows A, B and C. SWIPE selects
    /// all three planes of one letter. Unlisted values fall back to A_1.
    /// </summary>
    private eBossFightPlane AttackTypeToFightPlane(eBoss003AttackType type)
    {
        switch(type)
        {
            case eBoss003AttackType.PUNCH_A_0: return eBossFightPlane.A_1;
            case eBoss003AttackType.PUNCH_A_1: return eBossFightPlane.A_2;
            case eBoss003AttackType.PUNCH_A_2: return eBossFightPlane.A_3;

            case eBoss003AttackType.PUNCH_B_0: return eBossFightPlane.B_1;
            case eBoss003AttackType.PUNCH_B_1: return eBossFightPlane.B_2;
            case eBoss003AttackType.PUNCH_B_2: return eBossFightPlane.B_3;

            case eBoss003AttackType.PUNCH_C_0: return eBossFightPlane.C_1;
            case eBoss003AttackType.PUNCH_C_1: return eBossFightPlane.C_2;
            case eBoss003AttackType.PUNCH_C_2: return eBossFightPlane.C_3;

            case eBoss003AttackType.SMASH_0: return eBossFightPlane.A_1 | eBossFightPlane.B_1 | eBossFightPlane.C_1;
            case eBoss003AttackType.SMASH_1: return eBossFightPlane.A_2 | eBossFightPlane.B_2 | eBossFightPlane.C_2;
            case eBoss003AttackType.SMASH_2: return eBossFightPlane.A_3 | eBossFightPlane.B_3 | eBossFightPlane.C_3;

            case eBoss003AttackType.SWIPE_A: return eBossFightPlane.A_1 | eBossFightPlane.A_2 | eBossFightPlane.A_3;
            case eBoss003AttackType.SWIPE_B: return eBossFightPlane.B_1 | eBossFightPlane.B_2 | eBossFightPlane.B_3;
            case eBoss003AttackType.SWIPE_C: return eBossFightPlane.C_1 | eBossFightPlane.C_2 | eBossFightPlane.C_3;
        }
        return eBossFightPlane.A_1;
    }

    public ObjectsOnPlatformManager ObjectOnPlatformMgr
    {
        get { return _objectOnPlatformMgr; }
    }

    public bool IsPlatformBreak
    {
        get { return _isPlatformBreak; }
    }

    /// <summary>
    /// Returns null before any Awake has run and after the instance is destroyed.
    /// </summary>
    public static BossFightObjects Get()
    {
        return ms_Instance;
    }
}
