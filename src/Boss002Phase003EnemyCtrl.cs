/*
 * Controls one phase-3 enemy riding a car. A character animator and a car animator are driven side
 * by side, the enemy shows a held bomb or citizen, and it throws projectiles through the shared
 * projectile spawner when ThrowProjectile fires. Callers configure it with SetEnemyType and
 * SetNextProjectileType, and optionally with EnableMiniBossMultiThrow and SetMultiProjectileList.
 * InitialFMODEvents then creates an engine sound, and FixedUpdate pans it from the Z distance to
 * the player. OnEnable, OnDisable and OnDestroy start, stop and release that sound, and
 * CarHitMarlo maps the spawner's hit count onto the boss's hit animation and HP bar.
 */
using Ellerel.CustomCamera;
using Ellerel.Utility.CustomStructure;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used on both Phase3 Marlo and Minions.
/// </summary>
public class Boss002Phase003EnemyCtrl : BaseCharacterCtrl
{
    #region Serialized Fields
    /// <summary>
    /// Held-item props, only one shown at a time. DeactiveHandItems hides both, and Awake calls it
    /// so that neither shows at start.
    /// </summary>
    [SerializeField] private GameObject _goBombOnHand;
    [SerializeField] private GameObject _goCitizenOnHand;
    /// <summary>
    /// Driven alongside the character animator with the same triggers, integers and layer weights.
    /// </summary>
    [SerializeField] private Animator _carAnimator;
    /// <summary>
    /// Its Z position is the enemy's side of the engine pan computation.
    /// </summary>
    [SerializeField] private Transform _refPosition;
    /// <summary>
    /// Its materials are tinted with the preset picked when a citizen is shown.
    /// </summary>
    [SerializeField] private Renderer _citizenRenderer;

    [Header("For the once particle 'Spint Out Smoke', directly set it active")]
    [SerializeField] private PositionConstraint _positionConstraint;
    [SerializeField] private GameObject _goTrailSmoke;
    /// <summary>
    /// The activation methods toggle these together with the costume meshes. _goTrailSmoke is
    /// exposed separately and is not toggled there.
    /// </summary>
    [SerializeField] private GameObject[] _otherTrailRenderers;
    #endregion

    private CostumeCtrl _costumeCtrl;
    /// <summary>
    /// Stays null until a citizen is first shown. The last preset picked is passed on every throw,
    /// bombs included.
    /// </summary>
    private ColorTwoValueAtttribute _citizenColorPreset;
    private static readonly string _engineFMODLargeEvent = "car.large.engine_idle";
    private static readonly string _engineFMODSmallEvent = "car.small.engine_idle";
    private eEnemyType _enemyType;
    private FMODAudioDescription _usingFMODDesc;
    /// <summary>
    /// Null until InitialFMODEvents finds the engine event. The sound handlers check for a value
    /// first, so a missing event means no engine sound.
    /// </summary>
    private System.Nullable<FMOD.Studio.EventInstance> _engineInstance;
    /// <summary>
    /// Once EnableMiniBossMultiThrow sets this, ThrowProjectile takes the multi-throw path and
    /// ignores _nextProjectileType.
    /// </summary>
    private bool _enableMiniBossMultiThrow;
    private IList<Ellerel.Utility.CustomStructure.eBossProjectileType> _multiThrowList;
    /// <summary>
    /// Defaults to BOMB. ShowProjectileOnHand reads it to pick the prop, and ThrowProjectile reads
    /// it to pick the projectile and its height.
    /// </summary>
    private eBossProjectileType _nextProjectileType = Ellerel.Utility.CustomStructure.eBossProjectileType.BOMB;

    public Animator Animator => _animator;
    public Animator CarAnimator => _carAnimator;
    public eEnemyType EnemyType => _enemyType;
    public GameObject GoTrailSmoke => _goTrailSmoke;
    public PositionConstraint PositionConstraint { get => _positionConstraint; }
    protected override void Awake()
    {
        base.Awake();
        DeactiveHandItems();
        _usingFMODDesc = FMODAudioManager.GetDefaultDesc();
        // Starts empty, so a multi-throw before SetMultiProjectileList throws nothing.
        _multiThrowList = new List<eBossProjectileType>();
        _costumeCtrl = GetComponent<CostumeCtrl>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Restarts the engine sound when the object is re-enabled, mirroring the stop in
        // OnDisable.
        if (_engineInstance != null && _engineInstance.HasValue)
            if (_engineInstance.Value.isValid())
                _engineInstance.Value.start();
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if (_engineInstance != null && _engineInstance.HasValue)
            if (_engineInstance.Value.isValid())
                _engineInstance.Value.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }
    protected override void Start() => base.Start();
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_engineInstance != null && _engineInstance.HasValue)
        {
            // Stops with a fade-out and frees the instance, so the sound does not outlive the
            // enemy.
            _engineInstance.Value.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            _engineInstance.Value.release();
        }
    }

    public void SetNextProjectileType(Ellerel.Utility.CustomStructure.eBossProjectileType type) => _nextProjectileType = type;
    #region Events
    /// <summary>
    /// For every animation events.
    /// </summary>
    public void ThrowProjectile()
    {
        // The held prop is hidden first because the spawner creates the flying projectile
        // separately.
        DeactiveHandItems();
        if (_enableMiniBossMultiThrow)
        {
            DoMultiThrowProjectile();
            return;
        }
        // Citizens and other non-bomb types fly at MEDIUM. Bombs map the animator's GenericType 0,
        // 1 or 2 to the enum values 1, 2 or 3; for example, GenericType 1 gives default+2, the
        // member with value 2. Any other GenericType keeps LOW.
        var projectileHeight = Ellerel.Utility.CustomStructure.eRunnerBossProjectileHeight.LOW;
        if (_nextProjectileType != eBossProjectileType.BOMB)
            projectileHeight = Ellerel.Utility.CustomStructure.eRunnerBossProjectileHeight.MEDIUM;
        else
        {
            var genericType = _animator.GetInteger(HashIDs.GenericType);
            projectileHeight = (genericType == 0) ? default(Ellerel.Utility.CustomStructure.eRunnerBossProjectileHeight) + 1 : projectileHeight;
            projectileHeight = (genericType == 1) ? default(Ellerel.Utility.CustomStructure.eRunnerBossProjectileHeight) + 2 : projectileHeight;
            projectileHeight = (genericType == 2) ? default(Ellerel.Utility.CustomStructure.eRunnerBossProjectileHeight) + 3 : projectileHeight;
        }


        // In the second mini-boss fight the height is chosen again with its own mapping. Non-bombs
        // get SECOND_MINI_BOSS_MEDIUM, and bombs map GenericType 0, 1 or 2 to the values 4, 5 or
        // 6. Any other GenericType keeps the result from above.
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.SECOND_MINI_BOSS_FIGHT)
        {
            if (_nextProjectileType != eBossProjectileType.BOMB)
                projectileHeight = Ellerel.Utility.CustomStructure.eRunnerBossProjectileHeight.SECOND_MINI_BOSS_MEDIUM;
            else
            {
                var genericType = _animator.GetInteger(HashIDs.GenericType);
                projectileHeight = (genericType == 0) ? default(Ellerel.Utility.CustomStructure.eRunnerBossProjectileHeight) + 4 : projectileHeight;
                projectileHeight = (genericType == 1) ? default(Ellerel.Utility.CustomStructure.eRunnerBossProjectileHeight) + 5 : projectileHeight;
                projectileHeight = (genericType == 2) ? default(Ellerel.Utility.CustomStructure.eRunnerBossProjectileHeight) + 6 : projectileHeight;
            }
        }


        var leftHandTransform = _animator.GetComponent<RigDictionary>().FindRigTransformByName("LeftHand");
        // The spawner is told who the thrower is before each throw.
        RunnerBossProjectileSpawner.Get().SetThrowEnemy(this);
        RunnerBossProjectileSpawner.Get().ThrowObjectToPim(_nextProjectileType, leftHandTransform, projectileHeight, _citizenColorPreset);
        // Only after a citizen throw do both animators receive DoReset; bomb throws send no reset
        // here.
        if (_nextProjectileType == eBossProjectileType.CITIZEN)
        {
            _animator.SetTrigger(HashIDs.DoReset);
            _carAnimator.SetTrigger(HashIDs.DoReset);
        }
    }

    /// <summary>
    /// Throws one bomb per BOMB entry, and the entry's index chooses the height: 0 GROUND, 1
    /// SECOND_MINI_BOSS_LOW, 2 SECOND_MINI_BOSS_MEDIUM, 3 SECOND_MINI_BOSS_HIGH. Non-bomb entries
    /// are skipped, and indices from 4 on throw nothing. For example, [BOMB, CITIZEN, BOMB] throws
    /// at GROUND and SECOND_MINI_BOSS_MEDIUM. No DoReset is sent on this path.
    /// </summary>
    private void DoMultiThrowProjectile()
    {
        var leftHandTransform = _animator.GetComponent<RigDictionary>().FindRigTransformByName("LeftHand");
        RunnerBossProjectileSpawner.Get().SetThrowEnemy(this);
        for (int i = 0; i < _multiThrowList.Count; i++)
        {
            var projectileType = _multiThrowList[i];
            if (projectileType != Ellerel.Utility.CustomStructure.eBossProjectileType.BOMB)
                continue;
            switch (i)
            {
                case 0:
                    RunnerBossProjectileSpawner.Get().ThrowObjectToPim(Ellerel.Utility.CustomStructure.eBossProjectileType.BOMB, leftHandTransform, Ellerel.Utility.CustomStructure.eRunnerBossProjectileHeight.GROUND, _citizenColorPreset);
                    break;
                case 1:
                    RunnerBossProjectileSpawner.Get().ThrowObjectToPim(Ellerel.Utility.CustomStructure.eBossProjectileType.BOMB, leftHandTransform, Ellerel.Utility.CustomStructure.eRunnerBossProjectileHeight.SECOND_MINI_BOSS_LOW, _citizenColorPreset);
                    break;
                case 2:
                    RunnerBossProjectileSpawner.Get().ThrowObjectToPim(Ellerel.Utility.CustomStructure.eBossProjectileType.BOMB, leftHandTransform, Ellerel.Utility.CustomStructure.eRunnerBossProjectileHeight.SECOND_MINI_BOSS_MEDIUM, _citizenColorPreset);
                    break;
                case 3:
                    RunnerBossProjectileSpawner.Get().ThrowObjectToPim(Ellerel.Utility.CustomStructure.eBossProjectileType.BOMB, leftHandTransform, Ellerel.Utility.CustomStructure.eRunnerBossProjectileHeight.SECOND_MINI_BOSS_HIGH, _citizenColorPreset);
                    break;
            }
        }
    }

    public void DoGetHit()
    {
        // Both animators take the trigger together, so rider and car react in sync.
        _animator.SetTrigger(HashIDs.DoGetHitNow);
        _carAnimator.SetTrigger(HashIDs.DoGetHitNow);
    }
    public void CarHitMarlo()
    {
        // Does nothing when no phase-3 boss exists.
        if (Boss002Phase003Ctrl.Get() == null) return;
        // The spawner's hit count picks the reaction. A count of 1 sets HP to 35 and a count of 2
        // sets HP to 10, both with a normal hit; a count of 3 plays the last hit and sets HP to 0.
        // Any other count changes nothing.
        if (RunnerBossProjectileSpawner.Get().DebugBossGotHitCount == 1)
        {
            Boss002Phase003Ctrl.Get().Animator.SetTrigger(HashIDs.DoGetHitNow);
            UIBossHP.Instance.SetHP(35);
        }
        if (RunnerBossProjectileSpawner.Get().DebugBossGotHitCount == 2)
        {
            Boss002Phase003Ctrl.Get().Animator.SetTrigger(HashIDs.DoGetHitNow);
            UIBossHP.Instance.SetHP(10);
        }
        if (RunnerBossProjectileSpawner.Get().DebugBossGotHitCount == 3)
        {
            Boss002Phase003Ctrl.Get().Animator.SetTrigger(HashIDs.DoLastHit);
            UIBossHP.Instance.SetHP(0);
        }
    }
    #endregion
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // Panning runs only in the test runner and the runner boss fight strategies.
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.TEST_RUNNER &&
            GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId != eStrategy.RUNNER_BOSS_FIGHT)
            return;

        if (_engineInstance != null && _engineInstance.HasValue)
        {
            if (_engineInstance.Value.isValid())
            {
                // Pan grows with the Z distance, reaching 2 at 90 units and held there because
                // Lerp clamps. It turns negative when the enemy is ahead of the player. For
                // example, enemy at z 145 and player at z 100 gives distance 45, t 0.5 and pan
                // 1.0, negated to -1.0.
                float pan = 0.0f;
                float objectPosition = _refPosition.position.z;
                float charPosition = PlayerCtrlPhase4.Instance.transform.position.z;
                float distance = Mathf.Abs(charPosition - objectPosition);
                pan = Mathf.Lerp(0.0f, 2.0f, distance / 90.0f);
                pan = objectPosition > charPosition ? -pan : pan;
                _engineInstance.Value.setParameterValue("Pan", pan);
            }
        }
    }

    #region Activation Renderers
    public void ActivateAllMeshAndTrailRender()
    {
        // Costume meshes are toggled by enabling their renderers, while the extra trail objects
        // are toggled by activating their GameObjects.
        MuseExtensions.ForEach(_costumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.ALL), mesh => mesh.enabled = true);
        MuseExtensions.ForEach(_otherTrailRenderers, go => go.SetActive(true));
    }
    public void DeactivateAllMeshAndTrailRender()
    {
        MuseExtensions.ForEach(_costumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.ALL), mesh => mesh.enabled = false);
        MuseExtensions.ForEach(_otherTrailRenderers, go => go.SetActive(false));
    }
    #endregion
    public void EnableMiniBossMultiThrow()
    {
        _enableMiniBossMultiThrow = true;
    }
    public void SetMultiProjectileList(IList<Ellerel.Utility.CustomStructure.eBossProjectileType> list)
    {
        // Stores the caller's list itself, so later changes to that list affect later
        // multi-throws.
        _multiThrowList = list;
    }
    public void SetEnemyType(eEnemyType type) => _enemyType = type;
    public void InitialFMODEvents()
    {
        // Only LARGE uses the large engine event; every other type uses the small one.
        string fmodEventKeyName = (_enemyType == eEnemyType.LARGE) ? _engineFMODLargeEvent : _engineFMODSmallEvent;
        var eventName = _usingFMODDesc.GetEvent(fmodEventKeyName);
        // When the description has no event for the key, no instance is created and the engine
        // handling stays inactive.
        if (eventName != null)
        {
            _engineInstance = FMODUnity.RuntimeManager.CreateInstance(eventName);
            // The 3D position is set once, at creation; FixedUpdate afterwards drives only the Pan
            // parameter.
            _engineInstance.Value.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(this.gameObject));
            _engineInstance.Value.start();
            // Starts fully panned to -2 until the first FixedUpdate in a panning strategy updates
            // it.
            _engineInstance.Value.setParameterValue("Pan", -2.0f);
        }
    }

    public void SetDefaultIdle()
    {
        // Layer indices are read from the rider's animator and reused on the car animator, so both
        // controllers must have these layers at the same indices.
        int defaultIdleLayerIndex = _animator.GetLayerIndex("Additive Idle Default");
        int b2p3ThrowStateLayerIndex = _animator.GetLayerIndex("Additive Idle B2P3 ThrowState");
        _animator.SetLayerWeight(defaultIdleLayerIndex, 1.0f);
        _animator.SetLayerWeight(b2p3ThrowStateLayerIndex, 0.0f);
        _carAnimator.SetLayerWeight(defaultIdleLayerIndex, 1.0f);
        _carAnimator.SetLayerWeight(b2p3ThrowStateLayerIndex, 0.0f);

        _animator.SetInteger(HashIDs.EnemyIdleType, 0);
        _carAnimator.SetInteger(HashIDs.EnemyIdleType, 0);
    }
    /// <summary>
    /// Play your throw state idle animation.
    /// </summary>
    public void SetThrowStateIdle()
    {
        // Mirror of SetDefaultIdle with the weights swapped and EnemyIdleType set to 1.
        int defaultIdleLayerIndex = _animator.GetLayerIndex("Additive Idle Default");
        int b2p3ThrowStateLayerIndex = _animator.GetLayerIndex("Additive Idle B2P3 ThrowState");
        _animator.SetLayerWeight(defaultIdleLayerIndex, 0.0f);
        _animator.SetLayerWeight(b2p3ThrowStateLayerIndex, 1.0f);
        _carAnimator.SetLayerWeight(defaultIdleLayerIndex, 0.0f);
        _carAnimator.SetLayerWeight(b2p3ThrowStateLayerIndex, 1.0f);

        _animator.SetInteger(HashIDs.EnemyIdleType, 1);
        _carAnimator.SetInteger(HashIDs.EnemyIdleType, 1);
    }
    public void ShowProjectileOnHand()
    {
        // Any type other than BOMB shows the citizen prop.
        if (_nextProjectileType == eBossProjectileType.BOMB)
            ActivateBombOnHand();
        else
            ActivateCitizenOnHand();
    }
    public void DeactiveHandItems()
    {
        _goBombOnHand.SetActive(false);
        _goCitizenOnHand.SetActive(false);
    }
    private void ActivateBombOnHand()
    {
        DeactiveHandItems();
        _goBombOnHand.SetActive(true);
    }
    private void ActivateCitizenOnHand()
    {
        DeactiveHandItems();
        _goCitizenOnHand.SetActive(true);
        // A new preset is drawn each time a citizen is shown. If none comes back, the materials
        // keep their current colors and the null preset is still passed on the throw.
        _citizenColorPreset = RandomCitizenColorsDescription.Get().GetRandomPreset();
        if (_citizenColorPreset != null)
            MuseExtensions.ForEach(_citizenRenderer.materials, m => RandomCitizenColorsDescription.Get().SetCitizenMaterial(m, _citizenColorPreset));
    }
}
