/*
 * Controls one enemy in the arena fight. It turns the player's taps, swipes and controller events
 * into parries, throws, push-counters and parries in A, opens this enemy's timed-input (TIA)
 * widgets, and handles the enemy's death, escape, disarm, rearm and blocking bookkeeping.
 * Behaviour is split between the Animator parameters set here and public Action fields raised by
 * thin wrapper methods, so the actual moves come from whatever subscribes to them. Follow-ups are
 * scheduled as delay calls or Invoke calls keyed on this instance, and OnDisable/OnDestroy cancel
 * them. Fight-wide state lives on the PrototypePhase4Manager, PlayerCtrlPhase4 and StageDataMgr
 * singletons, and InitEnemy needs EnemyID set and the object parented under its locator first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;


/// <summary>
/// Each spawned enemy carries one of these; the manager keeps them in LstEnemySet and, for the B
/// slots, in its arrEnemy array at Idx.
/// </summary>
public class EnemyCtrlPhase4 : BaseCharacterCtrl
{
    #region MONOBEHAVIOUR METHODS
    /// <summary>
    /// Runs every physics step and re-applies two overrides. In stages whose ID starts with
    /// "StageT", or whenever the player has push-and-counter turned off, IsAbleToPushCounterInA is
    /// forced back to false, so setting it true elsewhere lasts only until the next step in those
    /// cases.
    /// </summary>
    protected override void FixedUpdate()
    {
        if (StageDataMgr.Instance.NowStageID.StartsWith("StageT"))
        {
            IsAbleToPushCounterInA = false;
        }

        if (!PlayerCtrlPhase4.Instance.EnablePushAndCounter)
        {
            IsAbleToPushCounterInA = false;
        }

        // update the fillAmount of the auto engage animation in blocking-attack state
        if (AM.GetBool(HashIDs.ToBlockingState) && this.HasDelayCall(DoBlockAttack))
        {
            // The ring drains as the pending DoBlockAttack delay call nears its end: fill =
            // remaining time / total period. With a 4 s period and 1 s elapsed the fill is (4 − 1)
            // / 4 = 0.75, and it reaches 0 when the block attack fires. This only runs while the
            // animator's blocking flag is on and the call is still pending.
            float totalPeriodTime = this.GetDelayCallPeriodTime(DoBlockAttack);
            float accuTime = this.GetDelayCallAccuTime(DoBlockAttack);
            this.BlockingAttackTimer.fillAmount = (totalPeriodTime - accuTime) / totalPeriodTime;
        }
    }

    /// <summary>
    /// HPOverEvent is subscribed here and dropped again in OnDisable, so the death bookkeeping in
    /// ToBeDead runs only while the enemy is active.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        this.EnemyHPCtrl.HPOverEvent += ToBeDead;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        this.EnemyHPCtrl.HPOverEvent -= ToBeDead;
        // The drag handler is only attached in swipe-to-counter mode; removing it unconditionally
        // does nothing when it was never added, because removing an absent delegate is a no-op in
        // C#.
        Lean.LeanTouch.OnFingerDrag -= OnDrag;

        ClearControllerEvent();
        HamsterdamExtensions.RemoveDelayCall(this, DeactiveDamageLabel);
        // An Invoke still fires on an inactive object: an enemy hidden and dropped from the fight
        // (a tutorial step's change) is not thrown into A or swapped with the new enemy at B2 later,
        // and a counter on it that its throw would have ended no longer holds back the next attack.
        CancelInvoke();
        // Clears a parry left in progress and unpauses the animator through Resume, so a
        // re-enabled enemy does not come back frozen mid-parry.
        CancelPimmParryMe();
    }

    /// <summary>
    /// Caches the components the rest of the class leans on. _animator is the first Animator found
    /// among the children, and every material effect, rig lookup and animator parameter later goes
    /// through it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this._animator = GetComponentInChildren<Animator>();
        this._rigDictionary = GetComponentInChildren<RigDictionary>();
        this._charStateMachine = GetComponent<CharacterStateMachine>();

        // initial state
        this._distanceEffectTween = HamsterdamExtensions.CreateDummyTween();
        // Counter input starts closed; SingleTapColliderButton returns at once until something
        // sets IsAbleToBeCounter.
        this._isAbleToBeCounter = false;
        this._isAbleToPushCounterInA = false;
        _currentRunningIAWidget = null;

        this._costumeCtrl = GetComponentInChildren<CostumeCtrl>();
        // Keeps the controller the model came with. CheckSpecialEquipments later swaps
        // runtimeAnimatorController between the default and weapon controllers taken from the
        // parameters.
        this._defaultAnimatorController = this._animator.runtimeAnimatorController;
        // Subscribes the tap handler on each collider button; OnDestroy calls
        // DisableColliderButtons to take it off again.
        this.EnableColliderButtons();
    }

    protected override void Start()
    {
        base.Start();
        // EnemyType is written as an int animator parameter after the base setup, so the
        // controller can branch its states on the enemy's size class.
        this._animator.SetInteger(HashIDs.EnemyType, (int)EnemyType);
    }

    /// <summary>
    /// Removes, one by one, the delay calls this instance can schedule, so none of them runs on a
    /// destroyed enemy and no instance's callbacks fire for another.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        this.CancelInvoke();

        // To fix the obsolete callback problem, and avoid interferance between Pim instances.
        HamsterdamExtensions.RemoveDelayCall(this, this.ReArm);
        HamsterdamExtensions.RemoveDelayCall(this, this.DoDotEffect);
        HamsterdamExtensions.RemoveDelayCall(this, this.keepAttackInA);
        HamsterdamExtensions.RemoveDelayCall(this, DoBlockAttack);

        HamsterdamExtensions.RemoveDelayCall(this, this.EscapeComplete);

        HamsterdamExtensions.RemoveDelayCall(this, this.DoExitIdleState);
        HamsterdamExtensions.RemoveDelayCall(this, this.DoExitDizzyState);

        HamsterdamExtensions.RemoveDelayCall(this, EnterBlockingState);

        HamsterdamExtensions.RemoveDelayCall(this, TransitionEndProcess);

        HamsterdamExtensions.RemoveDelayCall(this, Test_SpawnScaredTIA);

        HamsterdamExtensions.RemoveDelayCall(this, DeactiveDamageLabel);
        HamsterdamExtensions.RemoveDelayCall(this, CheckExecutionAddtionalEnemy);
        HamsterdamExtensions.RemoveDelayCall(this, CallNextAttackAfterExecutionArmorEnemy);

        // These two targets belong to the tutorial and fight managers, but they were scheduled
        // with this instance as the key, so they are removed here as well.
        HamsterdamExtensions.RemoveDelayCall(this, TutorialMgr.Instance.CallBlockingExplain);
        HamsterdamExtensions.RemoveDelayCall(this, PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay);

        // Unsubscribes the tap handlers (in swipe mode, the drag and controller hooks instead) and
        // cancels the idle and dizzy exit timers.
        DisableColliderButtons();
        StopExitIdleStateTimer();

        // release all fog objects.
        if (this._goStatusEffect != null)
        {
            // The status fog was instantiated as its own object and parented under the rig, so it
            // is destroyed explicitly and the reference cleared.
            Destroy(this._goStatusEffect);
            this._goStatusEffect = null;
        }

        this._specialGuyEffectTween.Kill();

        // Stops the repeating update of every normalized-time material effect still running.
        foreach (Action callback in this._ntMaterialEffectUpdateCallbacks)
        {
            HamsterdamExtensions.RemoveDelayCall(this, callback);
        }

        // Each destroy callback removes itself from _ntMaterialEffectDestroyCallbacks, so the list
        // is copied to an array first; enumerating the live list while it shrinks would throw.
        var destroyCallbacks = this._ntMaterialEffectDestroyCallbacks.ToArray();
        foreach (Action callback in destroyCallbacks)
        {
            callback.TryInvoke();
        }

        // NOTE: Though the destruction callback normally should be invoked by ResetStateEventHandler, we invoke them here to ensure the invocation.
        this._ntMaterialEffectUpdateCallbacks.Clear();
        this._ntMaterialEffectDestroyCallbacks.Clear();
    }
    #endregion

    #region INITIAL
    /// <summary>
    /// Star effect toggled by DizzyStarVisible; if it is left null, the dizzy visuals are skipped.
    /// </summary>
    [SerializeField]
    private GameObject _dizzyStarEffect;

    /// <summary>
    /// Inner means the enemy stands at A, Outer means one of the B slots. SetLocatorState is the
    /// only writer in this class and mirrors the value to the IsOuter animator bool.
    /// </summary>
    [SerializeField]
    private eEnemyLocatorStatePh4 nowLocatorState;
    public eEnemyLocatorStatePh4 NowLocatorState
    {
        get { return nowLocatorState; }
    }

    /// <summary>
    /// Written together with the animator's idle parameters by SetEnemyIdleType.
    /// </summary>
    [SerializeField]
    private eEnemyIdleType enemyIdleType;

    /// <summary>
    /// Outbound hooks. Each wrapper method below raises its event only when something has
    /// subscribed, and with no subscriber the call does nothing, so the enemy's behaviour depends
    /// on what other code attaches.
    /// </summary>
    public Action<GameObject> FaceTargetEvent = null;
    public Action DieEvent = null;
    public Action BackToBEvent = null;
    public Action RegularWindUpEvent = null;
    public Action ToBeParriedEvent = null;
    public Action ToBeMultiParriedEvent = null;
    public Action ToBeThrowEvent = null;
    public Action DodgeEvent = null;
    public Action SpecialAttackEvent = null;
    public Action SpecialAttackWindupEvent = null;
    public Action TimedInputAttackEvent = null;
    public Action ProjectileFromDEvent = null;
    public Action LocatorStateChangeEvent = null;
    public Action ToIdleEvent = null;
    public Action ForceRegularAttackInBEvent = null;
    public Action<BaseIAWidget> TimedInputStartRunningEvent = null;
    public Action TryPopNextAttackAnimationEvent = null;

    /// <summary>
    /// Animation-event hooks carrying Unity's AnimationEvent. Nothing in this class raises them;
    /// they are public so other code can both attach and fire them.
    /// </summary>
    public Action<AnimationEvent> HitPimmAnimEvent = null;
    public Action<AnimationEvent> SpecialAttackEndAnimEvent = null;
    public Action<AnimationEvent> GetParriedInA_EndAnimEvent = null;

    public Action<AnimationEvent> RegularWindUp_A_EndAnimEvent = null;
    public Action<AnimationEvent> RegularAttack_A_EndAnimEvent = null;

    public Action<AnimationEvent> RegularWindUp_B_EndAnimEvent = null;
    public Action<AnimationEvent> RegularAttack_B_EndAnimEvent = null;
    public Action<AnimationEvent> TimedInputAttackAEndAnimEvent = null;

    public Action DoNextMoveEvent = null;

    /// <summary>
    /// Selects throw and parry delays, animator controllers, damage rules, TIA setup and
    /// achievements throughout; Start pushes it to the animator.
    /// </summary>
    public eEnemyType EnemyType;
    public HPCtrl EnemyHPCtrl;
    /// <summary>
    /// B-slot index. InitEnemy maps the B1/B2/B3 locator names to 0/1/2, CheckB2EnemyHopping swaps
    /// it, and CheckRewardSeeds reads it.
    /// </summary>
    public int Idx;
    /// <summary>
    /// Score added to the manager's GetPoint when DeadShow finishes; InitEnemy sets it from the
    /// enemy-type parameters.
    /// </summary>
    public int Point;
    /// <summary>
    /// Key into EnemyDataMgr's data table. Many methods index the table with it, so it must be set
    /// before InitEnemy or any of them runs.
    /// </summary>
    public string EnemyID;
    /// <summary>
    /// Serialized default only; InitEnemy overwrites it with a random count from the parameters.
    /// </summary>
    [SerializeField]
    int _hitsToTriggerPush = 3;

    /// <summary>
    /// A level above 0 makes the helmet and armor explode on death and turns on
    /// SpecialAbilityCheck's damage scaling.
    /// </summary>
    [SerializeField]
    private int _currentLevel;
    public int CurrentLevel
    {
        set { this._currentLevel = value; }
        get { return this._currentLevel; }
    }

    public bool HasArmor = false;
    /// <summary>
    /// Set by delayAttackInA to hold the enemy idle in A and cleared by keepAttackInA;
    /// CheckCounterInA skips its roll while it is true.
    /// </summary>
    private bool _dontAttackInA = false;
    public bool DontAttackInA
    {
        set { this._dontAttackInA = value; }
        get { return this._dontAttackInA; }
    }
    /// <summary>
    /// Per-enemy UI objects; DeadShow and RunAway destroy them when the enemy leaves the fight.
    /// </summary>
    public GameObject UIEnemyIDObj;
    public GameObject UIHPBarObj;
    private GameObject _HPBar;

    public GameObject Grp_HPBar
    {
        set { this._HPBar = value; }
        get { return this._HPBar; }
    }
    /// <summary>
    /// One Image per KO segment of the HP bar. SetHPBarObj rebuilds it with HowManyKOToDead
    /// entries, and CheckHPBarFillAmount fills it.
    /// </summary>
    List<Image> LstHPBar = new List<Image>();

    /// <summary>
    /// The blocking icon and the three fields after it are replaced by SetHPBarObj with children of
    /// the HP-bar prefab, so inspector values only matter until that call.
    /// </summary>
    [SerializeField]
    private GameObject blockingIcon;
    public GameObject BlockingIcon
    {
        set { this.blockingIcon = value; }
        get { return this.blockingIcon; }
    }

    [SerializeField]
    private GameObject _blockBreakEffect;
    public GameObject BlockBreakEffect
    {
        set { this._blockBreakEffect = value; }
        get { return this._blockBreakEffect; }
    }

    [SerializeField]
    private Image blockingProgress;
    public Image BlockingProgress
    {
        set { this.blockingProgress = value; }
        get { return this.blockingProgress; }
    }

    [SerializeField]
    private Image _blockingAttackTimer;
    public Image BlockingAttackTimer
    {
        set { this._blockingAttackTimer = value; }
        get { return this._blockingAttackTimer; }
    }

    /// <summary>
    /// HP-bar internals looked up by path in SetHPBarObj. They stay null until that runs, yet
    /// UpdateHPBar and DeactiveDamageLabel use them.
    /// </summary>
    Slider BarSlider;
    GameObject lab_Damage;
    TextMeshProUGUI lab_Damage_outline;
    GameObject grp_BonusDamage;
    TextMeshProUGUI lab_BonusDamage;
    Animator DamageAnimator;

    public Animator AM
    {
        get { return this._animator; }
    }

    public EquipmentBoom ArmorCtrl;
    public EquipmentBoom HelmetCtrl;

    /// <summary>
    /// At least two buttons are expected: OnDrag compares hits against indices 0 and 1 and takes
    /// the raycast layer from index 0.
    /// </summary>
    [SerializeField]
    SingleTapDetector[] colliderButtons = null;

    private RuntimeAnimatorController _defaultAnimatorController = null;

    /// <summary>
    /// The locator this enemy belongs to, captured from the parent in InitEnemy; transitions and
    /// the B2 hop treat it as the enemy's home.
    /// </summary>
    private Transform _originTransform = null;
    public Transform OriginTransform
    {
        set { this._originTransform = value; }
        get { return this._originTransform; }
    }
    /// <summary>
    /// The A locator, found by scene object name in InitEnemy.
    /// </summary>
    private Transform _attackTransform = null;
    public Transform AttackTransform
    {
        get { return this._attackTransform; }
    }
    [SerializeField]
    private IKControls ikControls = null;
    public IKControls IKControls
    {
        get { return this.ikControls; }
    }

    /// <summary>
    /// Gate for counter input: SingleTapColliderButton ignores taps while this is false, and the
    /// parry-in-A branch clears it itself.
    /// </summary>
    private bool _isAbleToBeCounter = false;
    public bool IsAbleToBeCounter
    {
        set { this._isAbleToBeCounter = value; }
        get { return this._isAbleToBeCounter; }
    }
    /// <summary>
    /// Marks an attack in progress. ReArm postpones while it is set; taps, death, escape and
    /// post-execution recovery clear it.
    /// </summary>
    private bool _isInAttackAct = false;
    public bool IsInAttackAct
    {
        set { this._isInAttackAct = value; }
        get { return this._isInAttackAct; }
    }
    private bool _isHitAndOut = false;
    public bool IsHitAndOut
    {
        set { this._isHitAndOut = value; }
        get { return this._isHitAndOut; }
    }
    /// <summary>
    /// True from DoTransition until TransitionEndProcess runs 1.4 s later; ReArm waits while it is
    /// set.
    /// </summary>
    private bool _isTransiting = false;
    public bool IsTransiting
    {
        get { return this._isTransiting; }
    }

    /// <summary>
    /// Set when the fight's final enemy is executed; EnterBlockingState and ReArm then do nothing
    /// for this enemy.
    /// </summary>
    private bool _isPimmLastAttack = false;
    public bool IsPimmLastAttack
    {
        set { this._isPimmLastAttack = value; }
        get { return this._isPimmLastAttack; }
    }

    /// <summary>
    /// Forced back to false each physics step in "StageT" stages, or while the player's
    /// push-and-counter is off.
    /// </summary>
    private bool _isAbleToPushCounterInA = false;
    public bool IsAbleToPushCounterInA
    {
        set { this._isAbleToPushCounterInA = value; }
        get { return this._isAbleToPushCounterInA; }
    }
    /// <summary>
    /// True from a successful tap on an outer enemy until CancelPimmParryMe. CallDoBeParried
    /// requires it, delayAttackInA backs off while it is set, and ReArm waits on it.
    /// </summary>
    private bool _isPimmParryMe = false;
    public bool IsPimmParryMe
    {
        set { this._isPimmParryMe = value; }
        get { return this._isPimmParryMe; }
    }
    private bool _isInCounterStance = false;
    public bool IsInCounterStance
    {
        set { this._isInCounterStance = value; }
        get { return this._isInCounterStance; }
    }

    private RigDictionary _rigDictionary = null;
    public RigDictionary RigDictionary
    {
        get { return this._rigDictionary; }
    }

    [SerializeField]
    Character.Command.Enemy.EnemyMainCommands _mainCommands;
    public Character.Command.Enemy.EnemyMainCommands MainCommands
    {
        get { return this._mainCommands; }
    }

    public GameObject BrickTarget = null;
    private TargetFacing _targetFacing = null;

    public CoreCombatBombCtrl _currentHoldingBrick = null;
    public int ThrowBrickCount = 0;

    public int BrickBeDealCount = 0;
    public int SpecialGetHitCount = 0;

    /// <summary>
    /// InitEnemy clears it and RunAway sets it. DoBlockAttack, ReArm, ExitDizzyState,
    /// DizzyStarVisible and the other guards stop acting once it is true.
    /// </summary>
    private bool isDead = false;
    public bool IsDead
    {
        set { this.isDead = value; }
        get { return this.isDead; }
    }

    /// <summary>
    /// Weapon tiers left, where 0 means unarmed. It is loaded from the data's ArmedLevel and
    /// lowered by DoDisarmed, and CheckSpecialEquipments uses it to pick the weapon or the default
    /// animator controller.
    /// </summary>
    [SerializeField]
    private int armedState;
    public int ArmedState
    {
        set { this.armedState = value; }
        get { return this.armedState; }
    }

    /// <summary>
    /// Disarm progress while blocking; DoBlockingPush resets it and the matching animator float to
    /// 0.
    /// </summary>
    [SerializeField]
    private float _blockingDisarmedProgress = 0.0f;
    public float BlockingDisarmedProgress
    {
        set { this._blockingDisarmedProgress = value; }
        get { return this._blockingDisarmedProgress; }
    }

    private bool _smlBlockingValidHitWindow = false;
    public bool SMLBlockingValidHitWindow
    {
        set { this._smlBlockingValidHitWindow = value; }
        get { return this._smlBlockingValidHitWindow; }
    }

    /// <summary>
    /// Hits counted in the current locator state; SetLocatorState resets it on every call.
    /// </summary>
    public int GetHitCount = 0;
    public int GetRegularHitInBlockingState = 0;

    [HeaderAttribute("Some Effect Particle Particles")]
    [SerializeField]
    private HitEffectEventData _parryConfirmEffectData = null;
    [SerializeField]
    private HitEffectEventData _statusEffectData = null;
    [SerializeField]
    private HitEffectEventData _specialEffectData = null;

    /// <summary>
    /// Status fog instance created by DoStatusEnemyEffect. MeshOpen shows and hides it with the
    /// body, and OnDestroy destroys it.
    /// </summary>
    private GameObject _goStatusEffect = null;
    private GameObject _goSpecialEffect = null;
    #endregion

    #region CHARACTER STATUS
    /// <summary>
    /// Picks the damage branch in DoReducePimmHpProcess.
    /// </summary>
    private eEnemyAttackType _currentAttackType;
    public eEnemyAttackType CurrentAttackType
    {
        set { this._currentAttackType = value; }
        get { return this._currentAttackType; }
    }
    public int HitsToTriggerPush
    {
        set { this._hitsToTriggerPush = value; }
        get { return this._hitsToTriggerPush; }
    }
    /// <summary>
    /// Run once by TransitionEndProcess and then nulled.
    /// </summary>
    private System.Action _transitionEndCallback = null;
    public System.Action TransitionEndCallback
    {
        set { this._transitionEndCallback = value; }
        get { return this._transitionEndCallback; }
    }
    // State Machine
    CharacterStateMachine _charStateMachine = null;

    /// <summary>
    /// Matching update and destroy callbacks of the running normalized-time effects.
    /// PlayNormalizedTimeEffect adds them in pairs, and each destroy callback removes its own pair.
    /// </summary>
    IList<System.Action> _ntMaterialEffectUpdateCallbacks = new List<System.Action>();
    IList<System.Action> _ntMaterialEffectDestroyCallbacks = new List<System.Action>();

    /// <summary>
    /// Widget of the TIA currently open for this enemy, or null; OpenTIAPattern refuses to open a
    /// second one while it is set.
    /// </summary>
    BaseIAWidget _currentRunningIAWidget = null;

    CostumeCtrl _costumeCtrl = null;

    public int DamageFontSize
    {
        set { this._damageFontSize = value; }
        get { return this._damageFontSize; }
    }
    public float DamageLabelShowTime
    {
        set { this._damageLabelShowTime = value; }
        get { return this._damageLabelShowTime; }
    }

    /// <summary>
    /// Defaults only; SetDamageLabel overwrites both from the label parameters for the chosen type.
    /// </summary>
    [SerializeField]
    private float _damageLabelShowTime = 0.3f;
    [SerializeField]
    private int _damageFontSize = 26;

    /// <summary>
    /// Fog tween for the distance effect; TweenSelfFogEffect kills the previous one before starting
    /// a new one.
    /// </summary>
    DG.Tweening.Tween _distanceEffectTween = null;
    DG.Tweening.Tween _specialGuyEffectTween = null;

    /// <summary>
    /// Per-enemy hit tallies. The Add* methods push the largest value reached by any enemy into the
    /// manager.
    /// </summary>
    [SerializeField]
    private int getKOsCount = 0;
    [SerializeField]
    private int getRegularBigHitCount = 0;
    [SerializeField]
    private int getPerfectBigHitCount = 0;
    [SerializeField]
    private int getChargesBigHitCount = 0;

    /// <summary>
    /// Filled lazily by GetEquipments.
    /// </summary>
    EnemyEquipments _equipments = null;

    /// <summary>
    /// Makes one controller press count only as a parry in A: ControllerCounterMeInA sets it, and
    /// ControllerCounterMe ignores input while it is set.
    /// </summary>
    private bool _skipParryOnceForParryA = false;

    /// <summary>
    /// Guards DieFadeOut against a second death event; the TEST_ANIMATION revive in DeadShow clears
    /// it again.
    /// </summary>
    private bool IsDoDieFadeOut = false;

    #endregion

    #region PUBLIC_FUNCTIONS
    /// <summary>
    /// Sets the enemy up for the fight. It must run after EnemyID is assigned and the object is
    /// parented under its B locator, since the data table, the parent transform and the parent's
    /// name are all read here. HitsToTriggerPush is drawn with an inclusive top because the int
    /// Random.Range excludes its max: with Min 2 and Max 4, the +1 gives 2, 3 or 4.
    /// </summary>
    public void InitEnemy()
    {
        this._distanceEffectTween = HamsterdamExtensions.CreateDummyTween();
        // Initial Main Command
        this._mainCommands = new Character.Command.Enemy.EnemyMainCommands(this, Character.Command.Enemy.eEnemyMainBehaviour.REGULAR);

        // Treasure-goblin behaviour and its fog apply only outside tutorials, and only when the
        // data marks the enemy as RunAway.
        if ((NewTutorialMgr.Instance.CurrentState == eTutorialState.NONE)
            && (EnemyDataMgr.Instance.dic_EnemyData[EnemyID].RunAway))
        {
            this._mainCommands = new Character.Command.Enemy.EnemyMainCommands(this, Character.Command.Enemy.eEnemyMainBehaviour.TREASURE_GOBLIN);
            if (this._specialEffectData != null)
            {
                // String of "Hips"
                string parentName = this._specialEffectData.ParentName;
                // The particle prefab comes from the serialized data's particles. The fog is only
                // built if the rig has a transform with the data's parent name.
                GameObject effectPrefab = this._specialEffectData.particles.gameObject;

                // Find Rig Transfrom which should be parent of the fog.
                Transform parentRig = null;
                if (this._rigDictionary != null)
                {
                    parentRig = this._rigDictionary.FindRigTransformByName(parentName);
                }

                // instantiate and parent the fog to its own model
                if (parentRig != null && effectPrefab != null)
                {
                    this._goSpecialEffect = UnityEngine.Object.Instantiate(effectPrefab) as GameObject;
                    this._goSpecialEffect.transform.parent = parentRig;
                    this._goSpecialEffect.transform.localPosition = Vector3.zero;
                    this._goSpecialEffect.transform.localRotation = Quaternion.identity;
                }

                if (this._goSpecialEffect != null)
                {
                    var effectPlayers = new List<ParticleSystem>();
                    // Collects the ParticleSystem of the root and those of its direct children
                    // only; deeper descendants are not bound. Entries may be null and are skipped
                    // below.
                    effectPlayers.Add(this._goSpecialEffect.GetComponent<ParticleSystem>());

                    foreach (Transform child in this._goSpecialEffect.transform)
                    {
                        effectPlayers.Add(child.GetComponent<ParticleSystem>());
                    }

                    foreach (ParticleSystem player in effectPlayers)
                    {
                        if (player != null)
                        {
                            // Only emitters that emit from a skinned mesh need a mesh. Each gets
                            // the first skinned renderer among the current costume's body meshes;
                            // the cast returns null for plain renderers, so those are passed over.
                            if (player.shape.shapeType == ParticleSystemShapeType.SkinnedMeshRenderer)
                            {
                                var bodyMeshes = this._costumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.BODY);
                                for (int i = 0; i < bodyMeshes.Length; ++i)
                                {
                                    if (bodyMeshes[i] as SkinnedMeshRenderer == null)
                                    {
                                        continue;
                                    }

                                    var playerShape = player.shape;
                                    playerShape.skinnedMeshRenderer = bodyMeshes[i] as SkinnedMeshRenderer;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Invoke Command Build
        this._mainCommands.Initial();

        // Base score from the enemy-type parameters, multiplied below for treasure goblins; for
        // example, 10 points with a multiplier of 2 give 20.
        this.Point = HamsterdamParameter.Instance.GetEnemyParam(EnemyType).Point;

        // double reward for high value enemy
        if (this.MainCommands.MainBehaviourType == Character.Command.Enemy.eEnemyMainBehaviour.TREASURE_GOBLIN)
        {
            this.Point *= HamsterdamParameter.Instance.UsingParam.HighValueEnemyMultiplier;
        }

        // TargetFacing is looked up here, not in Awake, so BeExecuteToDead and DeadShow need
        // InitEnemy to have run.
        this._targetFacing = GetComponentInChildren<TargetFacing>();

        this._originTransform = this.transform.parent.transform;
        // Finds the A locator by scene name; if no object has that name, the .transform access
        // throws.
        this._attackTransform = GameObject.Find("E_PostionA_locator").transform;

        SetParam();
        this.FaceTarget(PlayerCtrlPhase4.Instance.gameObject);
        // HP is reset after SetParam has loaded MaxHP from the data table.
        this.EnemyHPCtrl.InitHP();
        this.IsDead = false;

        // Set the idx by origin transform
        switch (this.OriginTransform.gameObject.name)
        {
            // Locator names other than these three leave Idx as it was.
            case "E_PostionB1_locator":
                this.Idx = 0;
                break;
            case "E_PostionB2_locator":
                this.Idx = 1;
                break;
            case "E_PostionB3_locator":
                this.Idx = 2;
                break;
        }

        // Initial random hits to trigger push & counter count
        this._hitsToTriggerPush = UnityEngine.Random.Range(
            HamsterdamParameter.Instance.UsingParam.HitsToTriggerPush_Min,
            HamsterdamParameter.Instance.UsingParam.HitsToTriggerPush_Max + 1);
    }

    public CostumeCtrl GetCostumeCtrl()
    {
        return this._costumeCtrl;
    }

    public void SetCostume(eCostumeType type)
    {
        // The lazy lookup lets this run even before Awake has cached the costume controller.
        if (this._costumeCtrl == null)
        {
            this._costumeCtrl = this.GetComponentInChildren<CostumeCtrl>();
        }
        
        this._costumeCtrl.SwitchCostume(type);
    }

    public void InitSpecialEnemyEquipmentsAndArmor()
    {
        // Starts from the data's ArmedLevel; the rules below may drop it to 0 for enemies whose
        // data gives them a weapon.
        this.ArmedState = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].ArmedLevel;

        // check weapon
        EnemyData enemyData = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID];
        if (enemyData.Weapon != eWeaponType.NONE)
        {
            // Enemies placed on a crowd C locator start unarmed.
            if (LocatorManager.Get().CheckIsCrowdCLocator(this.transform.parent))
            {
                this.ArmedState = 0;
            }
            else if (PlayerCtrlPhase4.Instance.EnemyLessWeapon)
            {
                // With the player's EnemyLessWeapon buff, a roll of 0.5 or more spawns the enemy
                // unarmed outright. Otherwise it still goes through the normal spawn-chance roll,
                // so the chance of a weapon is roughly halved.
                float randomValue = UnityEngine.Random.Range(0.0f, 1.0f);

                if (randomValue >= 0.5f)
                {
                    this.ArmedState = 0;
                }
                else
                {
                    this.CheckDontTakeWeaponAndReArm();
                }
            }
            else
            {
                CheckDontTakeWeaponAndReArm();
            }
        }

        // Refreshes equipment and animator controller for the final ArmedState. LARGE also sets
        // its armor stage from SpawnedLevel; types not listed skip all of this.
        switch (this.EnemyType)
        {
            case eEnemyType.LARGE:
                this._costumeCtrl.SetArmorStage(EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].SpawnedLevel);
                this.CheckSpecialEquipments();
                break;
            case eEnemyType.MEDIUM:
                this.CheckSpecialEquipments();
                break;
            case eEnemyType.SMALL:
                this.CheckSpecialEquipments();

                // Temp hard code...change all beer to champane
                if (EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].ArmedLevel >= 1
                    && this.EnemyType == eEnemyType.SMALL)
                {
                    // Looks up a mesh/material pair by its weapon-description name.
                    var getReplacedTex = new System.Func<string, Ellerel.Parameter.CustomStructure.MeshMaterialPair>((byKey)
                        => WeaponModelDescription.Get().GetDetailsByName(byKey));
                    // Both small-bottle equipments must exist on the hand weapons; if GetEquipment
                    // returns null, GetComponent throws.
                    GameObject obj = this.GetEquipments().HandWeapons.GetEquipment(eEnemyEquipmentType.SMALL_COMPLETE_CHAMPANE_BOTTLE);
                    MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
                    MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
                    obj = this.GetEquipments().HandWeapons.GetEquipment(eEnemyEquipmentType.SMALL_BROKEN_CHAMPANE_BOTTLE);
                    MeshFilter meshFilter2 = obj.GetComponent<MeshFilter>();
                    MeshRenderer meshRenderer2 = obj.GetComponent<MeshRenderer>();

                    // Tier 1 uses the beer meshes and tier 2 the champagne ones; any other tier
                    // leaves the bottle meshes untouched.
                    int armedState = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].ArmedLevel;
                    if (armedState == 1)    // 1 is default 小兵的啤酒瓶
                    {
                        var mesh_1 = getReplacedTex.Invoke("Beer_Bottle");
                        meshFilter.sharedMesh = mesh_1.Mesh;
                        // new Material copies the looked-up material, so this bottle gets its own
                        // instance rather than editing the shared asset.
                        meshRenderer.material = new Material(mesh_1.Material);

                        var mesh_2 = getReplacedTex.Invoke("Beer_Broken_Bottle");
                        meshFilter2.sharedMesh = mesh_2.Mesh;
                        meshRenderer2.material = new Material(mesh_2.Material);
                    }
                    else if (armedState == 2)   // 2 is the list in excel
                    {
                        var mesh_1 = getReplacedTex.Invoke("Champagne_Bottle");
                        meshFilter.sharedMesh = mesh_1.Mesh;
                        meshRenderer.material = new Material(mesh_1.Material);

                        var mesh_2 = getReplacedTex.Invoke("Champagne_Broken_Bottle");
                        meshFilter2.sharedMesh = mesh_2.Mesh;
                        meshRenderer2.material = new Material(mesh_2.Material);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rolls whether the enemy spawns without its weapon. A roll above ChanceToSpawnWeapon leaves
    /// it unarmed and schedules ReArm: with chance 0.7, a roll of 0.8 means unarmed. With
    /// ReArmTimer set to 3–5 s the wait is 3–5 s, or 6–10 s under the player's LongerRearmTimeBuff.
    /// </summary>
    private void CheckDontTakeWeaponAndReArm()
    {
        EnemyData enemyData = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID];
        float randomValue = UnityEngine.Random.Range(0.0f, 1.0f);
        if (randomValue > enemyData.ChanceToSpawnWeapon)
        {
            this.ArmedState = 0;

            float armTime = UnityEngine.Random.Range(enemyData.ReArmTimer_Min, enemyData.ReArmTimer_Max);
            armTime = PlayerCtrlPhase4.Instance.LongerRearmTimeBuff ?
                armTime * 2f : armTime;

            HamsterdamExtensions.SetDelayCall(this, armTime, ReArm);
        }
    }

    /// <summary>
    /// In swipe-to-counter test mode taps are not used; counter input then comes through OnDrag and
    /// the controller events set up in ActivateColliderButtons.
    /// </summary>
    public void EnableColliderButtons()
    {
        if (SceneMenuMgr.Instance.TestUseSwipeToCounter)
        {
            return;
        }
        else
        {
            foreach (var button in colliderButtons)
            {
                button.SingleTapEvent += SingleTapColliderButton;
            }
        }
    }
    /// <summary>
    /// Mirror of EnableColliderButtons; in swipe mode it also drops the drag and controller hooks.
    /// </summary>
    public void DisableColliderButtons()
    {
        if (SceneMenuMgr.Instance.TestUseSwipeToCounter)
        {
            Lean.LeanTouch.OnFingerDrag -= OnDrag;
            ClearControllerEvent();
            return;
        }
        else
        {
            foreach (var button in colliderButtons)
            {
                button.SingleTapEvent -= SingleTapColliderButton;
            }
        }
    }

    void SetParam()
    {
        this.EnemyHPCtrl.SetMaxHP(EnemyDataMgr.Instance.dic_EnemyData[EnemyID].MaxHP);
    }

    /// <summary>
    /// Raises the face-target hook for whatever handles turning; with no subscriber it does
    /// nothing, like the other wrappers below.
    /// </summary>
    public void FaceTarget(GameObject target)
    {
        if (FaceTargetEvent != null)
        {
            FaceTargetEvent(target);
        }
    }

    public void BackToB()
    {
        if (BackToBEvent != null)
        {
            BackToBEvent();
        }
    }

    public void ToIdle()
    {
        if (this.ToIdleEvent != null)
        {
            this.ToIdleEvent();
        }
    }

    public void ForceRegularAttackInB()
    {
        if (this.ForceRegularAttackInBEvent != null)
        {
            this.ForceRegularAttackInBEvent();
        }
    }

    /// <summary>
    /// There is no bounds check, so idx must fall within the serialized array.
    /// </summary>
    public SingleTapDetector GetColliderButtons(int idx)
    {
        return this.colliderButtons[idx]; 
    }

    /// <summary>
    /// In swipe mode the drag handler is removed before it is added, so only one copy stays
    /// subscribed, and the controller hooks are rebuilt for the slot the enemy holds now. Otherwise
    /// each tap button is turned on.
    /// </summary>
    public void ActivateColliderButtons()
    {
        if (SceneMenuMgr.Instance.TestUseSwipeToCounter)
        {
            Lean.LeanTouch.OnFingerDrag -= OnDrag;
            Lean.LeanTouch.OnFingerDrag += OnDrag;
            ClearControllerEvent();
            this.RegistControllerEvent();
            return;
        }
        else
        {
            foreach (var button in this.colliderButtons)
                button.Activate();
        }
    }

    public void DeactivateColliderButtons()
    {
        if (SceneMenuMgr.Instance.TestUseSwipeToCounter)
        {
            Lean.LeanTouch.OnFingerDrag -= OnDrag;
            ClearControllerEvent();
            return;
        }
        else
        {
            foreach (var button in this.colliderButtons)
            {
                button.Deactivate();
            }
        }
    }

    /// <summary>
    /// Swipe-to-counter path. A drag counts as a tap on this enemy only if it is not dragging the
    /// execution button, is not over UI, no letterbox is showing and the swipe is long enough.
    /// </summary>
    public void OnDrag(Lean.LeanFinger finger)
    {
        if (UIExecution.Instance.IsDragExecuBtn())
        {
            return;
        }

        if (finger.IsOverGui)
        {
            return;
        }

        if (UILetterBox.Instance.IsLetterboxing)
        {
            return;
        }

        // The threshold is 3 plus a tunable distance: with testSwipeToCounterDistance at 10, a
        // drag needs a delta longer than 13.
        if (finger.SwipeDelta.magnitude <= 3f + HamsterdamParameter.Instance.UsingParam.testSwipeToCounterDistance)
        {
            return;
        }

        // rails-road case.
        var ray = finger.GetRay();
        // Casts through every collider on the first button's layer, so other enemies' buttons on
        // that layer are hit too and are filtered out below.
        var hits = Physics.RaycastAll(ray, Mathf.Infinity, 1 << this.colliderButtons[0].gameObject.layer);
        if (hits.Length == 0)
        {
            return;
        }

        // Must ensure the drag with range to surely trigger press
        for (int i = 0; i < hits.Length; i++)
        {
            // Only this enemy's first two buttons count; the first match taps once and returns.
            if (hits[i].collider == this.colliderButtons[0].GetComponent<Collider>()
             || hits[i].collider == this.colliderButtons[1].GetComponent<Collider>())
            {
                this.SingleTapColliderButton(finger);
                return;
            }
        }
    }

    /// <summary>
    /// Motion-controller parry in A. RegistControllerEvent puts it first on the move-left delegate,
    /// so it runs before ControllerCounterMe on the same event. The flag it sets makes that later
    /// handler return, and a zero-second delay call clears the flag afterwards.
    /// </summary>
    private void ControllerCounterMeInA()
    {
        if (GamepadController.Get().GetInputController().HoldingKOIcon)
        {
            return;
        }

        this._skipParryOnceForParryA = true;
        this.SingleTapColliderButton(null);
        HamsterdamExtensions.SetDelayCall(this, 0, () =>
        {
            this._skipParryOnceForParryA = false;
        });
    }

    /// <summary>
    /// Shared controller handler for every slot. It drops the input while the in-A handler has just
    /// fired, while the pause menu is open or while the KO icon is held.
    /// </summary>
    private void ControllerCounterMe()
    {
        if (this._skipParryOnceForParryA)
        {
            return;
        }

        if (UIPauseMenu.Instance != null && UIPauseMenu.Instance.win_PauseMenu.activeSelf)
        {
            return;
        }

        if (GamepadController.Get().GetInputController().HoldingKOIcon)
        {
            return;
        }

        this.SingleTapColliderButton(null);
    }

    /// <summary>
    /// Runs when HP hits zero through HPOverEvent, ahead of DieFadeOut. It stops the chain timer,
    /// the player's idle timer and the manager's next-attack wait, so no new attack is aimed at a
    /// dead enemy, then raises DieEvent last.
    /// </summary>
    public void ToBeDead()
    {
        ChainMgrPhase4.Instance.ChainTimeOutDisable();
        this._isInAttackAct = false;
        this._isInCounterStance = false;

        if (SceneMenuMgr.Instance.UsingStamina)
        {
            var pimHPCtrl = PlayerCtrlPhase4.Instance.PimmHPCtrl;
            // In stamina mode each kill heals the player by the enemy's HealAmount. Under
            // HEAL_ABSORB it becomes a percentage of that: 20 heal at strength 50 gives 20 × 50 /
            // 100 = 10.
            float healValue = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].HealAmount;
            if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.HEAL_ABSORB))
            {
                healValue = (healValue * PlayerCtrlPhase4.Instance.HealAbsorbStrength / 100);
            }
            pimHPCtrl.IncreaseHP(healValue);
            UILifeMeter.Instance.SetPimmHP(pimHPCtrl.NowHP);
        }

        // execute boom the special equipment
        if (this.CurrentLevel > 0)
        {
            // Equipment only explodes for enemies above level 0.
            if (this.HelmetCtrl != null)
            {
                this.HelmetCtrl.Boom();
            }

            if (this.ArmorCtrl != null)
            {
                this.ArmorCtrl.Boom();
            }
        }

        PrototypePhase4Manager.Instance.DelayAttackFromBafterTIA = false;
        PlayerCtrlPhase4.Instance.StopPlayerIdleTimer();
        PrototypePhase4Manager.Instance.StopWaitingNextEnemyAttack();
        StopExitIdleStateTimer();

        if (this.DieEvent != null)
        {
            this.DieEvent();
        }
    }

    /// <summary>
    /// Second step of death: starts the DeadShow blink and queues the next outer enemy's attack. A
    /// repeat call is logged and ignored.
    /// </summary>
    public void DieFadeOut()
    {
        // invalid second event.
        if (IsDoDieFadeOut)
        {
            Debug.LogError("Dead event TWICE ?! " + gameObject.name);
            return;
        }

        // cancel the counter-strike storke
        // Prevent crash after being executed.
        HamsterdamExtensions.RemoveDelayCall(this, this.keepAttackInA);

        IsDoDieFadeOut = true;
        // Started by name, so it can also be stopped by name with StopCoroutine.
        StartCoroutine("DeadShow");

        // The global NextAtkDelayWhenEnemyDie applies when no stage is being played; during a
        // stage, the world's own fighter parameter replaces it.
        var delayTime = HamsterdamParameter.Instance.UsingParam.NextAtkDelayWhenEnemyDie;
        if (StageDataMgr.Instance.CurrentPlayStage != null)
        {
            var worldID = StageDataMgr.Instance.GetWorldIDByStageID();
            var param = HamsterdamParameter.Instance.UsingParam.GetFighterParameterByWorldID(worldID);
            delayTime = param.NextAtkDelayWhenEnemyDie;
        }

        HamsterdamExtensions.SetDelayCall(this, delayTime, PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay);
    }

    // 死亡表演
    System.Collections.IEnumerator DeadShow()
    {
        // Refreshes the HP bar when that test UI is on. The coroutine then blinks the costume
        // three times 0.05 s apart and hides it after a final 0.1 s, about 0.35 s in all, and then
        // either revives the enemy for animation testing or does the kill bookkeeping.
        if (SceneMenuMgr.Instance.testEnemyHPBar)
        {
            UpdateHPBar(0);
        }

        MeshOpen(false);
        yield return new WaitForSeconds(0.05f);
        MeshOpen(true);
        yield return new WaitForSeconds(0.05f);
        MeshOpen(false);
        yield return new WaitForSeconds(0.05f);
        MeshOpen(true);
        yield return new WaitForSeconds(0.05f);
        MeshOpen(false);
        yield return new WaitForSeconds(0.05f);
        MeshOpen(true);
        yield return new WaitForSeconds(0.1f);
        MeshOpen(false);

        // In the TEST_ANIMATION strategy the enemy is not removed. It is restored to full HP and
        // armor stage 2, moved back onto its origin locator facing the player, and its animator
        // object is switched off and back on 0.01 s later.
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.TEST_ANIMATION)
        {
            // enable enemy again
            MeshOpen(true);

            IsDoDieFadeOut = false;

            this._costumeCtrl.SetArmorStage(2);
            this.EnemyHPCtrl.InitHP();
            this.EnemyHPCtrl.IncreaseHP(this.EnemyHPCtrl.MaxHP);
            this.transform.parent = this._originTransform;
            this.transform.localPosition = Vector3.zero;
            this.transform.localRotation = Quaternion.identity;
            this.AM.transform.localPosition = Vector3.zero;
            this.AM.transform.localRotation = Quaternion.identity;
            this._targetFacing.enabled = true;
            this._targetFacing.SetTarget(PlayerCtrlPhase4.Instance.transform);
            this.AM.GetComponent<CharacterAnimationStateInfo>().SetTransitionGoal(null);

            // 先暫時把動畫狀態重置...
            this._animator.gameObject.SetActive(false);
            HamsterdamExtensions.SetDelayCall(this, 0.01f, () =>
            {
                this._animator.gameObject.SetActive(true);
            });

            // Releases the A slot if this enemy held it, so the manager no longer treats it as the
            // enemy in A.
            if(PrototypePhase4Manager.Instance.CurrentEnemyInA == this)
            {
                PrototypePhase4Manager.Instance.ClearCurrentEnemyInA();
            }
            yield break;
        }

        // DestroyImmediate removes the ID and HP-bar UI within this frame.
        if (this.UIEnemyIDObj != null)
        {
            GameObject.DestroyImmediate(this.UIEnemyIDObj);
        }

        if (this.UIHPBarObj != null)
        {
            GameObject.DestroyImmediate(this.UIHPBarObj);
        }

        PrototypePhase4Manager.Instance.KilledEnemyCount += 1;

        // World002 and World003 count toward their own kill achievements; every other world counts
        // toward the first.
        string AchieveID = "ACHIEVE01";
        AchieveID = StageDataMgr.Instance.GetWorldIDByStageID() == "World002" ? "ACHIEVE02" : AchieveID;
        AchieveID = StageDataMgr.Instance.GetWorldIDByStageID() == "World003" ? "ACHIEVE03" : AchieveID;
        AchievementDataMgr.Instance.SetAchievementDataValue(AchieveID, 1);

        // Enemies whose ID contains "_Status" also count toward a second achievement, but only in
        // World002 and World003.
        if (this.EnemyID.Contains("_Status"))
        {
            string StatsID = string.Empty;
            StatsID = StageDataMgr.Instance.GetWorldIDByStageID() == "World002" ? "ACHIEVE08" : StatsID;
            StatsID = StageDataMgr.Instance.GetWorldIDByStageID() == "World003" ? "ACHIEVE09" : StatsID;
            if (StatsID != string.Empty)
            {
                AchievementDataMgr.Instance.SetAchievementDataValue(StatsID, 1);
            }
        }

        // Score, kill UI and remaining-enemy count are updated before the enemy is removed.
        PrototypePhase4Manager.Instance.GetPoint += this.Point;
        UIKilled.Instance.UpdateKilledInfo();
        PrototypePhase4Manager.Instance.EnemyCount -= 1;
        UIEnemiesCount.Get().UpdateText();
        UIRescueCitizens.Get().UpdateText();

        // remove this enemy from found enemy set.
        if (PrototypePhase4Manager.Instance.LstEnemySet.Contains(this))
        {
            // Only an enemy still in the manager's set is removed and destroyed here. Destroy
            // takes effect at the end of the frame, so the rest of this step still runs.
            PrototypePhase4Manager.Instance.LstEnemySet.Remove(this);
            GameObject.Destroy(this.gameObject);
        }

        // Jump Enemy if this kill is special spawning, else check if exist backend enemy
        if (StageDataMgr.Instance.IsSpecialSpawning())
        {
            TutorialMgr.Instance.SpecialSpawning(this);
        }
        else
        {
            // Special-spawning stages hand the freed slot to the tutorial manager; otherwise the
            // manager's CheckBackendEnemy deals with it.
            PrototypePhase4Manager.Instance.CheckBackendEnemy(this);
        }

        // Change state after execute.
        if (NewTutorialMgr.Instance.CurrentState == eTutorialState.DRAG_ICON)
        {
            NewTutorialMgr.Instance.DoTutorial(eTutorialState.EXECUTION);
        }
    }

    /// <summary>
    /// Shows or hides the costume and the status fog together, so the fog blinks and vanishes with
    /// the body in DeadShow.
    /// </summary>
    public void MeshOpen(bool open)
    {
        if (open)
        {
            this._costumeCtrl.ActiavteCostume();
        }
        else
        {
            this._costumeCtrl.DeactiveCostume();
        }

        if (this._goStatusEffect != null)
        {
            this._goStatusEffect.SetActive(open);
        }
    }

    /// <summary>
    /// Removes the enemy without killing it: counts and lists are updated, but no score or
    /// achievement is given. IsDead is set so ReArm, DoBlockAttack and the other guards stop
    /// acting. The enemy then transitions to the escape locator and is destroyed 1 s later, before
    /// the 1.4 s transition timer would end; OnDestroy removes that timer.
    /// </summary>
    public void RunAway()
    {
        var prototypePhase4Manager = PrototypePhase4Manager.Instance;
        prototypePhase4Manager.EnemyCount -= 1;
        if (prototypePhase4Manager.LstEnemySet.Contains(this))
        {
            prototypePhase4Manager.LstEnemySet.Remove(this);
        }

        if (this.UIEnemyIDObj != null)
        {
            GameObject.Destroy(this.UIEnemyIDObj);
        }

        if (this.UIHPBarObj != null)
        {
            GameObject.Destroy(this.UIHPBarObj);
        }

        HamsterdamExtensions.RemoveDelayCall(this, this.keepAttackInA);
        this.IsInAttackAct = false;
        this.IsInCounterStance = false;
        this.IsDead = true;

        // The transition goal is set before DoTransition fires the animator trigger.
        CharacterAnimationStateInfo cashInfo = this.AM.GetComponent<CharacterAnimationStateInfo>();
        cashInfo.SetTransitionGoal(LocatorManager.Get().GetLocator(eLocatorType.ESCAPE_POINT));
        this.DoTransition(null);

        // for cleaning this object.
        HamsterdamExtensions.SetDelayCall(this, 1.0f, this.EscapeComplete);
    }

    void EscapeComplete()
    {
        Debug.Log("escape!");
        GameObject.Destroy(this.gameObject);
    }

    public void Dodge()
    {
        if (this.DodgeEvent != null)
        {
            this.DodgeEvent();
        }
    }

    public void RegularWindUp()
    {
        if (this.RegularWindUpEvent != null)
        {
            this.RegularWindUpEvent();
        }
    }

    public void ToBeParried()
    {
        if (this.ToBeParriedEvent != null)
        {
            this.ToBeParriedEvent();
        }
    }

    /// <summary>
    /// Unlike ToBeThrow, the multi-parry event is raised at once.
    /// </summary>
    public void ToBeMultiParried()
    {
        this.StopNormalizedTimeEffect();
        PrototypePhase4Manager.Instance.AddParryEnemy(this);
        this.CallToBeMultiParried();
    }

    /// <summary>
    /// Raises ToBeThrowEvent after a per-size delay: MEDIUM 0.105 s, SMALL 0.17 s, MOKUJIN 0.25 s,
    /// LARGE 0.44 s. Invoke is used, so CancelInvoke in OnDisable or OnDestroy stops a throw that
    /// has not fired yet. Any other enemy type never raises the event from here.
    /// </summary>
    public void ToBeThrow()
    {
        this.StopNormalizedTimeEffect();
        PrototypePhase4Manager.Instance.AddParryEnemy(this);

        if (this.EnemyType == eEnemyType.MEDIUM)
        {
            Invoke("CallToBeThrowEvent", 0.105f);
        }

        if (this.EnemyType == eEnemyType.SMALL)
        {
            Invoke("CallToBeThrowEvent", 0.17f);
        }

        if (this.EnemyType == eEnemyType.LARGE)
        {
            Invoke("CallToBeThrowEvent", 0.44f);
        }

        if (this.EnemyType == eEnemyType.MOKUJIN)
        {
            Invoke("CallToBeThrowEvent", 0.25f);
        }
    }

    /// <summary>
    /// SMALL and MEDIUM enemies are parried at once, LARGE and MOKUJIN 0.03 s later through Invoke.
    /// CallDoBeParried rechecks the parry flag when it runs, so a parry cancelled in between is
    /// dropped.
    /// </summary>
    public void DoBeParried()
    {
        this.StopNormalizedTimeEffect();
        if (this.EnemyType == eEnemyType.MEDIUM)
        {
            CallDoBeParried();
        }

        if (this.EnemyType == eEnemyType.SMALL)
        {
            CallDoBeParried();
        }

        if (this.EnemyType == eEnemyType.LARGE)
        {
            Invoke("CallDoBeParried", 0.03f);
        }

        if (this.EnemyType == eEnemyType.MOKUJIN)
        {
            Invoke("CallDoBeParried", 0.03f);
        }
    }

    public void CallToBeMultiParried()
    {
        this.StopNormalizedTimeEffect();
        // Removes any pending delay call of itself, so a scheduled copy cannot raise the event a
        // second time.
        HamsterdamExtensions.RemoveDelayCall(this, CallToBeMultiParried);

        if (this.ToBeMultiParriedEvent != null)
        {
            this.ToBeMultiParriedEvent();
        }
    }

    public void CallToBeThrowEvent()
    {
        HamsterdamExtensions.RemoveDelayCall(this, CallToBeThrowEvent);
        if (this.ToBeThrowEvent != null)
        {
            this.ToBeThrowEvent();
        }
    }

    void CallDoBeParried()
    {
        if (!this._isPimmParryMe)
        {
            return;
        }

        this.ToBeParried();
    }

    void MakeEnemyDontAtkInA()
    {
        this._animator.SetTrigger(HashIDs.DoIdle);
    }

    public void SpecialAttack()
    {
        if (this.SpecialAttackEvent != null)
        {
            this.SpecialAttackEvent();
        }
    }

    /// <summary>
    /// SpecialGetHitCount is reset only when a subscriber exists; DoReducePimmHpProcess deals
    /// special damage only while it is 0.
    /// </summary>
    public void SpecialAttackWindup()
    {
        if (this.SpecialAttackWindupEvent != null)
        {
            this.SpecialGetHitCount = 0;
            this.SpecialAttackWindupEvent();
        }
    }

    public void TimedInputAttack()
    {
        if (this.TimedInputAttackEvent != null)
        {
            this.TimedInputAttackEvent();
        }
    }

    public void ProjectileFromD()
    {
        if (this.ProjectileFromDEvent != null)
        {
            this.ProjectileFromDEvent();
        }
    }

    public void DoNextMove()
    {
        if (this.DoNextMoveEvent != null)
        {
            this.DoNextMoveEvent();
        }
    }

    void TimedInputStartRunning(BaseIAWidget widget)
    {
        if (this.TimedInputStartRunningEvent != null)
        {
            this.TimedInputStartRunningEvent(widget);
        }
    }

    public void TryPopNextAttackAnimation()
    {
        if (this.TryPopNextAttackAnimationEvent != null)
        {
            this.TryPopNextAttackAnimationEvent();
        }
    }

    public void SetTransitionCallback(System.Action completeCallback)
    {
        this._transitionEndCallback = completeCallback;
    }

    /// <summary>
    /// Starts a move to whatever goal the animation state info holds. The generic type is written
    /// before the trigger so the transition reads it. The end comes from a fixed 1.4 s timer, not
    /// from the animation's own length, and a new call replaces any callback still waiting.
    /// </summary>
    public void DoTransition(System.Action completeCallback = null, int transitionType = 0)
    {
        this._transitionEndCallback = completeCallback;
        this._isTransiting = true;

        // set the transition type for some BattleCommands...
        this._animator.SetInteger(HashIDs.GenericType, transitionType);
        this._animator.SetTrigger(HashIDs.DoTransition);

        HamsterdamExtensions.SetDelayCall(this, 1.4f, this.TransitionEndProcess);
    }

    /// <summary>
    /// Removes any delay call keyed on the stored callback, clears the transiting flag and runs the
    /// callback once. Nulling it means a second call does nothing.
    /// </summary>
    public void TransitionEndProcess()
    {
        HamsterdamExtensions.RemoveDelayCall(this, this._transitionEndCallback);
        this._isTransiting = false;

        if (this._transitionEndCallback != null)
        {
            this._transitionEndCallback();
            this._transitionEndCallback = null;
        }
    }

    public TargetFacing GetTargetFacing()
    {
        return this._targetFacing;
    }

    /// <summary>
    /// 立正閒置姿勢？
    /// 左左左
    /// 左左右
    /// 左右左
    /// 右左左
    /// 左右右
    /// 右右左
    /// 右右右
    /// </summary>
    public void SetEnemyIdleType(eEnemyIdleType type)
    {
        // The idle type is written both as an int and as a float animator parameter.
        this.enemyIdleType = type;
        this._animator.SetInteger(HashIDs.EnemyIdleType, (int)type);
        this._animator.SetFloat(HashIDs.EnemyFloatIdleType, (float)type);
    }

    /// <summary>
    /// Undoes what a parry by Pimm set on this enemy: the parry flag clears and the animator
    /// resumes.
    /// </summary>
    public void CancelPimmParryMe()
    {
        this.IsPimmParryMe = false;
        this._animator.SetBool(HashIDs.Resume, true);
    }

    /// <summary>
    /// LocatorStateChangeEvent fires only on a real change, but GetHitCount is reset on every call,
    /// including a repeat of the same state.
    /// </summary>
    public void SetLocatorState(eEnemyLocatorStatePh4 state)
    {
        bool hasStateChanged = nowLocatorState != state;
        this.nowLocatorState = state;
        bool isOuter = (this.nowLocatorState == eEnemyLocatorStatePh4.Outer);
        this._animator.SetBool(HashIDs.IsOuter, isOuter);

        if (hasStateChanged && this.LocatorStateChangeEvent != null)
        {
            this.LocatorStateChangeEvent();
        }
        this.GetHitCount = 0;
    }

    /// <summary>
    /// Only used in the NewPositionTest layout. After a regular attack the swap waits 1.2 s through
    /// Invoke; otherwise it runs now.
    /// </summary>
    public void CheckB2EnemyHopping(bool IsRegularAtk)
    {
        if (SceneMenuMgr.Instance.NewPositionTest)
        {
            if (IsRegularAtk)
            {
                Invoke("CheckB2EnemyHopping", 1.2f);
            }
            else
            {
                CheckB2EnemyHopping();
            }
        }
    }

    /// <summary>
    /// Swaps this enemy's B slot with the enemy at B2 (index 1). For this enemy at B1 (Idx 0), the
    /// B2 enemy is re-parented to B1, sent there by a transition, and takes Idx 0 and arrEnemy[0];
    /// this enemy takes Idx 1, arrEnemy[1] and B2 as its origin. This enemy's own transform is not
    /// moved here, and nothing happens if it already holds B2 or B2 is empty or dead.
    /// </summary>
    void CheckB2EnemyHopping()
    {
        if (this.Idx != 1)
        {
            EnemyCtrlPhase4 B2Enemy = PrototypePhase4Manager.Instance.arrEnemy[1];
            if (B2Enemy != null && !B2Enemy.IsDead)
            {

                // The B2 enemy is left alone while it attacks from A or performs a special attack.
                if (B2Enemy == PrototypePhase4Manager.Instance.CurrentEnemyInA || B2Enemy == PrototypePhase4Manager.Instance.SpeciakAttackEnemy)
                {
                    return;
                }

                if (PrototypePhase4Manager.Instance.LstEnemyToExcu.Contains(this))
                {
                    Debug.Log("been executed. return");
                    return;
                }


                Transform tmpTrans = B2Enemy.OriginTransform;
                // worldPositionStays keeps the B2 enemy where it stands, so the transition carries
                // it from there to its new locator.
                B2Enemy.transform.SetParent(this.OriginTransform, true);

                var tmpStateInfo = B2Enemy._animator.GetComponent<CharacterAnimationStateInfo>();
                tmpStateInfo.SetTransitionGoal(this.OriginTransform);
                B2Enemy.OriginTransform = this.OriginTransform;
                B2Enemy.DoTransition(B2Enemy.DoJumpEndProcess);

                B2Enemy.Idx = this.Idx;
                PrototypePhase4Manager.Instance.arrEnemy[this.Idx] = B2Enemy;
                PrototypePhase4Manager.Instance.arrEnemy[1] = this;
                this.Idx = 1;
                this.OriginTransform = tmpTrans;
            }
        }
    }

    /// <summary>
    /// Runs as the hop's transition callback. Unity overloads the null comparison, so it also
    /// catches a destroyed component; otherwise the root and model are snapped onto the new
    /// locator.
    /// </summary>
    private void DoJumpEndProcess()
    {
        if (this == null || AM == null || AM.gameObject == null) { return; }
        this.transform.localPosition = Vector3.zero;
        this.AM.gameObject.transform.localPosition = Vector3.zero;
    }

    public void TryDoStatusEnemyEffect()
    {
        EnemyData tmpEnemyData = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID];
        // Only enemies whose data carries a debuff get the status fog and material effect.
        if (tmpEnemyData != null && tmpEnemyData.DebuffType != eDebuffType.NONE)
        {
            DoStatusEnemyEffect();
        }
    }

    /// <summary>
    /// Uses the same fog setup as the treasure-goblin fog in InitEnemy, but with the status data,
    /// then starts the status material effect from progress 0. If the model has no such material
    /// effect, only the fog is shown.
    /// </summary>
    private void DoStatusEnemyEffect()
    {
        if (this._statusEffectData != null)
        {
            // String of "Hips"
            string parentName = this._statusEffectData.ParentName;
            GameObject effectPrefab = this._statusEffectData.particles.gameObject;

            // Find Rig Transfrom which should be parent of the fog.
            Transform parentRig = null;
            if (this._rigDictionary != null)
            {
                parentRig = this._rigDictionary.FindRigTransformByName(parentName);
            }

            // instantiate and parent the fog to its own model
            if (parentRig != null && effectPrefab != null)
            {
                this._goStatusEffect = UnityEngine.Object.Instantiate(effectPrefab) as GameObject;
                this._goStatusEffect.transform.parent = parentRig;
                this._goStatusEffect.transform.localPosition = Vector3.zero;
                this._goStatusEffect.transform.localRotation = Quaternion.identity;
            }

            if (this._goStatusEffect != null)
            {
                var effectPlayers = new List<ParticleSystem>();
                effectPlayers.Add(this._goStatusEffect.GetComponent<ParticleSystem>());

                foreach (Transform child in this._goStatusEffect.transform)
                {
                    effectPlayers.Add(child.GetComponent<ParticleSystem>());
                }

                foreach (ParticleSystem player in effectPlayers)
                {
                    if (player != null)
                    {
                        if (player.shape.shapeType == ParticleSystemShapeType.SkinnedMeshRenderer)
                        {
                            var bodyMeshes = this._costumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.BODY);
                            for (int i = 0; i < bodyMeshes.Length; ++i)
                            {
                                if (bodyMeshes[i] as SkinnedMeshRenderer == null)
                                {
                                    continue;
                                }

                                var playerShape = player.shape;
                                playerShape.skinnedMeshRenderer = bodyMeshes[i] as SkinnedMeshRenderer;
                                break;
                            }
                        }
                    }
                }
            }
        }

        // begin to trigger the Halftone effect.
        MaterialEffects matEffs = this._animator.GetComponent<MaterialEffects>();
        MaterialEffect eff = matEffs.GetMaterialEffect(HamsterdamDefine.ME_STATUS_EFFECT_ENEMY);
        if (eff == null)
        {
            return;
        }
        eff.ResetMaterial();
        eff.SetProgressValue(0);
        eff.PlayYoyo(1.0f, -1, float.MinValue);
    }

    /// <summary>
    /// Drives a material effect from the animator's NormalizedTime parameter. A repeating delay
    /// call runs updateCallback, which writes the remapped progress, while destroyCallback undoes
    /// everything. The destroy callback is also registered with the state-change callback manager
    /// for this animator, so either a state change there or StopNormalizedTimeEffect ends the
    /// effect. An unknown effect name does nothing, and several effects can run at once, each with
    /// its own pair in the two lists.
    /// </summary>
    public void PlayNormalizedTimeEffect(string effectName, float customScaleTime, float offsetTime)
    {
        MaterialEffects matEffs = this._animator.GetComponent<MaterialEffects>();
        MaterialEffect eff = matEffs.GetMaterialEffect(effectName);

        if (eff == null)
        {
            return;
        }

        MaterialEffect ntMaterialEffect = eff;
        float ntMaterialEffectOffsetTime = offsetTime; // The offset time when entering 2nd windup.
        float ntMaterialEffectScaleTime = customScaleTime;

        // Both are declared before assignment so each lambda can refer to the other.
        System.Action updateCallback = null;
        System.Action destroyCallback = null;

        updateCallback = () =>
        {
            // If the enemy or its animator is gone, the effect tears itself down instead of
            // updating.
            if (this.gameObject == null || _animator == null)
            {
                destroyCallback.TryInvoke();
                return;
            }

            bool result = this.UpdateNormalizedTimeEffect(ntMaterialEffect, ntMaterialEffectOffsetTime, ntMaterialEffectScaleTime);
            if (!result)
            {
                destroyCallback.TryInvoke();
                return;
            }
        };

        destroyCallback = () =>
        {
            // The Contains check makes the destroy callback idempotent: the first run removes it
            // from the list, so a later run from the state-change manager or
            // StopNormalizedTimeEffect returns at once.
            if (!this._ntMaterialEffectDestroyCallbacks.Contains(destroyCallback))
            {
                return;
            }

            this._ntMaterialEffectUpdateCallbacks.Remove(updateCallback);
            this._ntMaterialEffectDestroyCallbacks.Remove(destroyCallback);
            StateChangeCallbackManager.Get().Unregister(this._animator, destroyCallback);

            HamsterdamExtensions.RemoveDelayCall(this, updateCallback);

            // Resets the effect's material and drops the captured reference, so that effect is not
            // touched again.
            if (ntMaterialEffect != null)
            {
                ntMaterialEffect.ResetMaterial();
                ntMaterialEffect = null;
            }
        };

        // 修正 EnemyCtrlPhase4 重複亮顯問題 #1014
        // 由於只要通過 OnStateEnterItem/OnStateExitItem 過渡，HamsterdamExtensions.SetDelayCall 就不會主動調用其內的回調，造成重複調用 PlayNormalizedTimeEffect 產生耗電能問題。
        // 切換為通過 ResetStateEventHandler 遞交，以確保在消滅拔除 EnemyCtrlPhase4 時開啟該特效的對象能通過 ResetStateEventHandler 使 HamsterdamExtensions 的 delay call 在執行時返回。
        HamsterdamExtensions.SetDelayCall(this, 0f, updateCallback, -1);
        // Registered after the repeating update is set up; the two lists below let OnDestroy and
        // StopNormalizedTimeEffect reach these callbacks later.
        StateChangeCallbackManager.Get().Register(this._animator, destroyCallback);

        // Update callbacks;
        this._ntMaterialEffectUpdateCallbacks.Add(updateCallback);
        this._ntMaterialEffectDestroyCallbacks.Add(destroyCallback);
    }

    /// <summary>
    /// Maps animator time to progress as 1 − t × scale + offset, clamped to 0..1. With t 0.4, scale
    /// 2 and offset 0.1 the result is 1 − 0.8 + 0.1 = 0.3. Progress starts at 1 + offset (clamped
    /// to 1) and reaches 0 once t hits (1 + offset) / scale. A null effect returns false, which
    /// makes the caller tear down.
    /// </summary>
    private bool UpdateNormalizedTimeEffect(MaterialEffect ntMaterialEffect, float ntMaterialEffectOffsetTime, float ntMaterialEffectScaleTime)
    {
        if (ntMaterialEffect == null)
        {
            return false;
        }

        // calculate the remapped progress value.
        float currentTimeValue = this._animator.GetFloat(HashIDs.NormalizedTime);
        float progmapValue =
            1.0f -
            currentTimeValue * ntMaterialEffectScaleTime +
            ntMaterialEffectOffsetTime;
        progmapValue = Mathf.Clamp(progmapValue, 0.0f, 1.0f);

        // set progress value!
        ntMaterialEffect.SetProgressValue(progmapValue);

        return true;
    }

    public void StopNormalizedTimeEffect()
    {
        // Copied because every destroy callback removes itself from the live list.
        IList<System.Action> destroyCallbacks = new List<System.Action>(this._ntMaterialEffectDestroyCallbacks);
        foreach (System.Action destroyCallback in destroyCallbacks)
        {
            destroyCallback();
        }

        this._ntMaterialEffectDestroyCallbacks.Clear();
    }

    /// <summary>
    /// Sets the success material effect to full and plays it backwards. The lambda captures the
    /// variable eff, not its first value; eff is reassigned before PlaySimpleBackwards runs, so
    /// when the callback fires it resets the ME_SUCCESS effect.
    /// </summary>
    public void SuccessfulTapEffect()
    {
        MaterialEffects matEffs = this._animator.GetComponent<MaterialEffects>();
        MaterialEffect eff = matEffs.GetMaterialEffect(HamsterdamDefine.ME_OUTLINE_CLICK_SUCCESS);
        System.Action callback = () =>
        {
            eff.ResetMaterial();
        };

        eff = matEffs.GetMaterialEffect(HamsterdamDefine.ME_SUCCESS);
        eff.SetProgressValue(1.0f);
        eff.PlaySimpleBackwards(float.MinValue, callback);
    }

    public void ClearHurtingEffect()
    {
        MaterialEffects matEffs = this._animator.GetComponent<MaterialEffects>();
        MaterialEffect eff = matEffs.GetMaterialEffect(HamsterdamDefine.ME_HURT);
        eff.SetProgressValue(0.0f);
        eff.ResetMaterial();
    }

    /// <summary>
    /// The hurt tint is the fraction of HP lost: MaxHP 100 and NowHP 25 give (100 − 25) / 100 =
    /// 0.75. Clamp01 keeps overhealed or negative HP within 0..1.
    /// </summary>
    public void UpdateHurtingEffect()
    {
        MaterialEffects matEffs = this._animator.GetComponent<MaterialEffects>();
        MaterialEffect eff = matEffs.GetMaterialEffect(HamsterdamDefine.ME_HURT);
        HPCtrl hpCtrl = EnemyHPCtrl;

        // The effect is the more the whiter
        float maxHP = hpCtrl.MaxHP;
        float currentHP = hpCtrl.NowHP;
        float effect = (maxHP - currentHP) / maxHP;
        effect = Mathf.Clamp01(effect);

        eff.SetProgressValue(effect);
    }

    /// <summary>
    /// Fades the enemy toward the distance fog, using the C strength and color when it stands on
    /// locator C_1 and the B ones otherwise. The runner strategies and the TUT2 test stage skip the
    /// effect.
    /// </summary>
    public void EnableFartherEffect(float duration = 0.3f, float toValue = 0.5f)
    {
        // TEMP - 練習關沒效果～
        if ((GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.TUT2_TEST_STAGE)
         || (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.TEST_RUNNER)
         || (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.RUNNER_BOSS_FIGHT))
        {
            return;
        }

        // check the location of enemy: is the enemy b or c
        if (this.transform.parent == LocatorManager.Get().GetLocator(eLocatorType.C_1))
        {
            this.TweenSelfFog_C(duration);
        }
        else
        {
            this.TweenSelfFog_B(duration);
        }
    }

    /// <summary>
    /// Fades the fog back to strength 0; only the two runner strategies skip this.
    /// </summary>
    public void DisableFartherEffect(float duration = 0.3f)
    {
        // TEMP - 練習關沒效果～
        if ((GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.TEST_RUNNER)
         || (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.RUNNER_BOSS_FIGHT))
        {
            return;
        }

        this.TweenSelfFog_A(duration);
    }

    public void EnableTrailEffect()
    {
    }

    /// <summary>
    /// Looks the trail up by rig name on the model; if there is no such transform, nothing happens.
    /// </summary>
    public void DisableTrailEffect()
    {
        // Set inactive both trail effect here and in Pim#333 is for the normal and fast animation setting...
        RigDictionary ani = this._animator.GetComponent<RigDictionary>();
        Transform trailEffect = ani.FindRigTransformByName("TrailEffect");
        if (trailEffect != null)
            trailEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies one KO (execution) hit. Each KO deals floor(MaxHP / HowManyKOToDead) + 1, so exactly
    /// that many KOs kill: MaxHP 100 over 3 KOs deals 34, leaving 66, then 32, and the third 34
    /// kills. Without the +1, 3 × 33 would leave 1 HP. A surviving enemy plays the survive
    /// animation and resumes attacks 0.8 s later; a killed one is zeroed and cleared from the
    /// manager, and if it was the last enemy the fight ends.
    /// </summary>
    public void BeExecuteToDead()
    {
        PrototypePhase4Manager.Instance.KOsCount += 1;
        PrototypePhase4Manager.Instance.DelayAttackFromBafterTIA = false;
        AchievementDataMgr.Instance.SetStatsDataValue("STATS03", 1);

        AddGetKOsCount();
        // Special large enemies also count toward a separate KO tally.
        if (this.EnemyID.StartsWith("Special") && this.EnemyType == eEnemyType.LARGE)
        {
            PrototypePhase4Manager.Instance.KOsOnJailerLRGCount += 1;
        }

        int hittimes = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].HowManyKOToDead;
        if (SceneMenuMgr.Instance.testMap == true)
        {
            hittimes += ItemDataMgr.Instance.ExecutionTimesParameter;
            // Keeps at least one KO, so the division below never divides by zero.
            hittimes = hittimes <= 0 ? 1 : hittimes;
        }

        float damageAmount = (float)((int)(this.EnemyHPCtrl.MaxHP / hittimes)) + 1;
        if (damageAmount < this.EnemyHPCtrl.NowHP)
        {
            this.SetDamageLabel(eDamageLabelType.KO);
            this.EnemyHPCtrl.ReduceHP(damageAmount, 0.0f);
            this._animator.SetBool(HashIDs.ToExecuSurvive, true);

            // Make sure become starting attack again after Execution by dispose the timer when ToBeDead, and add another timer to start it again.
            HamsterdamExtensions.RemoveDelayCall(this, CallNextAttackAfterExecutionArmorEnemy);
            // The post-execution attack timer is restarted rather than queued a second time.
            HamsterdamExtensions.SetDelayCall(this, 0.8f, CallNextAttackAfterExecutionArmorEnemy);

            // The sole remaining enemy, with none left to spawn and standing at A, goes back to
            // blocking.
            if (PrototypePhase4Manager.Instance.LstEnemySet.Count == 1 && PrototypePhase4Manager.Instance.LstEnemyID.Count == 0 && this.NowLocatorState == eEnemyLocatorStatePh4.Inner)
            {
                this.CallEnterBlockingState();
            }
        }
        else
        {
            this._targetFacing.SetTarget(null);
            this._targetFacing.enabled = false;
            ChainMgrPhase4.Instance.ChainTimeOutDisable();
            this._animator.SetBool(HashIDs.ToExecuDead, true);
            // The negative of the remaining HP is what the HP bar shows as the final damage.
            float damageRemove = this.EnemyHPCtrl.NowHP * -1;
            this.EnemyHPCtrl.SetZeroHP();
            this.SetDamageLabel(eDamageLabelType.KO);
            this.UpdateHPBar(damageRemove);
            this._isInAttackAct = false;
            this._isInCounterStance = false;
            PrototypePhase4Manager.Instance.ClearCurrentTargetEnemy();
            PlayerCtrlPhase4.Instance.StopPlayerIdleTimer();
            PrototypePhase4Manager.Instance.StopWaitingNextEnemyAttack();
            PrototypePhase4Manager.Instance.KOKilledEnemyCount += 1;
            AchievementDataMgr.Instance.SetStatsDataValue("STATS15", 1);
            if (EnemyID.StartsWith("Special"))
            {
                PrototypePhase4Manager.Instance.KOKillJailer = true;
            }
            // Cancelled before re-invoking, so overlapping executions leave only one
            // DoAfterExecute pending.
            this.CancelInvoke("DoAfterExecute");
            Invoke("DoAfterExecute", 0.8f);

            // If this is the last enemy and none are left to spawn, the fight ends on this KO: the
            // HUD is hidden, the camera is reset and plays its exit animation, and the exit panel
            // opens 0.06 s later.
            if (PrototypePhase4Manager.Instance.LstEnemySet.Count == 1 && PrototypePhase4Manager.Instance.LstEnemyID.Count == 0)
            {
                this.IsPimmLastAttack = true;
                PrototypePhase4Manager.Instance.KOEndFight = true;
                UILifeMeter.Instance.GetUIRoot().SetActive(false);
                UICollectedSeed.Get().transform.parent.gameObject.SetActive(false);
                UIKOResource.Instance.grp_KOIcon.SetActive(false);
                UIExecution.Instance.dragExecuBtnCmp.transform.parent.gameObject.SetActive(false);
                Ellerel.CustomCamera.CameraCtrl.Get().CameraRootNode.transform.localPosition = Vector3.zero;
                Ellerel.CustomCamera.CameraCtrl.Get().CameraRootNode.transform.localRotation = Quaternion.identity;
                Ellerel.CustomCamera.CameraCtrl.Get().Camera.transform.localRotation = Quaternion.identity;
                Ellerel.CustomCamera.CameraCtrl.Get().SetAnimationCamera(0.1f);
                Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoFighterExit);
                HamsterdamExtensions.SetDelayCall(this, 0.06f, UIFighterExitPanel.Get().UIOpen);
            }
        }

        // The player's regen-on-KO buff heals, scaled under HEAL_ABSORB the same way as the kill
        // heal.
        if (PlayerCtrlPhase4.Instance.RegenHPByKO > 0.0f)
        {
            HPCtrl PimHPCtrl = PlayerCtrlPhase4.Instance.PimmHPCtrl;
            // HPBuff is low hp bonus ,not include in hponkill
            float healValue = PlayerCtrlPhase4.Instance.RegenHPByKO;
            if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.HEAL_ABSORB))
            {
                healValue = (healValue * PlayerCtrlPhase4.Instance.HealAbsorbStrength / 100);
            }
            PimHPCtrl.IncreaseHP(healValue);
            UILifeMeter.Instance.SetPimmHP(PimHPCtrl.NowHP);

            // The recover particle shows only when something is actually healed, and it is hidden
            // again after 1 s.
            if (healValue > 0.0f)
            {
                HamsterdamEffects.Get().EnableEffect("HPRecover_Particle", PlayerCtrlPhase4.Instance.transform.position);

                HamsterdamExtensions.SetDelayCall(this, 1.0f,
                    () => HamsterdamEffects.Get().DisableEffect("HPRecover_Particle"));
            }
        }

        // Half a second later, a chained execution on another enemy may follow.
        HamsterdamExtensions.SetDelayCall(this, 0.5f, CheckExecutionAddtionalEnemy);

        if (SceneMenuMgr.Instance.testMap)
        {
            CheckRewardSeeds();
        }
    }

    /// <summary>
    /// Restarts the fight after an armored enemy survives an execution. Every living enemy drops
    /// any pending DoIdle trigger, faces the player and has its model rotation zeroed; then the
    /// current target's attack flag is cleared and the manager's next outer attack is called now.
    /// </summary>
    private void CallNextAttackAfterExecutionArmorEnemy()
    {
        if (PrototypePhase4Manager.Instance.LstEnemySet.Count > 0)
        {
            // after the execution, another armored enemy is remained
            // then trigger that enemy to playing attack sequence.

            // fix the bug that mokujin could not break blocking after level up.
            for (int i = 0; i < PrototypePhase4Manager.Instance.LstEnemySet.Count; i++)
            {
                if (PrototypePhase4Manager.Instance.LstEnemySet[i].IsDead)
                {
                    continue;
                }

                PrototypePhase4Manager.Instance.LstEnemySet[i].AM.ResetTrigger(HashIDs.DoIdle);
                PrototypePhase4Manager.Instance.LstEnemySet[i].FaceTarget(PlayerCtrlPhase4.Instance.gameObject);
                PrototypePhase4Manager.Instance.LstEnemySet[i].AM.gameObject.transform.localRotation = UnityEngine.Quaternion.identity;
            }

            if (PrototypePhase4Manager.Instance.CurrentTargetEnemy != null)
            {
                PrototypePhase4Manager.Instance.CurrentTargetEnemy.IsInAttackAct = false;
            }

            PrototypePhase4Manager.Instance.StopWaitingNextEnemyAttack();
            PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay();
        }
    }

    /// <summary>
    /// Chains executions under the player's buff. With more than one enemy and the chain below its
    /// target, the count goes up and the first other enemy in the manager's list is executed; the
    /// count rises before the target is searched for.
    /// </summary>
    private void CheckExecutionAddtionalEnemy()
    {
        if (!PlayerCtrlPhase4.Instance.EnableExecutionAddtionalEnemies)
        {
            return;
        }

        var currentEnemies = PrototypePhase4Manager.Instance.LstEnemySet;
        if (currentEnemies.Count <= 1)
        {
            return;
        }

        if (PlayerCtrlPhase4.Instance.ContinuousExecutionCount >= PlayerCtrlPhase4.Instance.ContinuousExecutionTarget)
        {
            return;
        }

        PlayerCtrlPhase4.Instance.ContinuousExecutionCount++;

        EnemyCtrlPhase4 targetEnemy = null;
        for (int i = 0; i < currentEnemies.Count; i++)
        {
            if (currentEnemies[i] != this)
            {
                targetEnemy = currentEnemies[i];
                break;
            }
        }

        if (targetEnemy != null)
        {
            PrototypePhase4Manager.Instance.CanExecution = true;
            PlayerCtrlPhase4.Instance.Execution(targetEnemy);
        }
    }

    /// <summary>
    /// Test-map reward. Seeds burst from A for an inner enemy, otherwise from its B slot: Idx 0
    /// gives B_1, 1 gives B_2 and any other index B_3, because the second test only runs when the
    /// first did not pick B_1.
    /// </summary>
    private void CheckRewardSeeds()
    {
        if (this.nowLocatorState == eEnemyLocatorStatePh4.Inner)
        {
            PrototypePhase4Manager.Instance.CreateSeedExplosion(eLocatorType.POSITION_A);
        }
        else
        {
            eLocatorType tmpLocType = this.Idx == 0 ? eLocatorType.B_1 : eLocatorType.B_2;
            if (tmpLocType != eLocatorType.B_1)
            {
                tmpLocType = this.Idx == 1 ? eLocatorType.B_2 : eLocatorType.B_3;
            }
            PrototypePhase4Manager.Instance.CreateSeedExplosion(tmpLocType);
        }

        // AddSeeds adds the same 5 seeds the achievement counts, one every 0.1 s.
        StartCoroutine("AddSeeds");

        string AchieveID = "ACHIEVE04";
        AchieveID = StageDataMgr.Instance.GetWorldIDByStageID() == "World002" ? "ACHIEVE05" : AchieveID;
        AchieveID = StageDataMgr.Instance.GetWorldIDByStageID() == "World003" ? "ACHIEVE06" : AchieveID;
        AchievementDataMgr.Instance.SetAchievementDataValue(AchieveID, 5);
    }

    System.Collections.IEnumerator AddSeeds()
    {
        for (int i = 0; i < 5; ++i)
        {
            UICollectedSeed.Get().Plus(1);
            yield return new WaitForSeconds(.1f);
        }
    }

    /// <summary>
    /// Runs 0.8 s after a killing KO. Living enemies are reset as after a surviving execution, and
    /// the enemy now in A, if there is one, starts a regular wind-up.
    /// </summary>
    private void DoAfterExecute()
    {
        for (int i = 0; i < PrototypePhase4Manager.Instance.LstEnemySet.Count; i++)
        {
            if (PrototypePhase4Manager.Instance.LstEnemySet[i].IsDead)
            {
                continue;
            }

            PrototypePhase4Manager.Instance.LstEnemySet[i].AM.ResetTrigger(HashIDs.DoIdle);
            PrototypePhase4Manager.Instance.LstEnemySet[i].FaceTarget(PlayerCtrlPhase4.Instance.gameObject);
            PrototypePhase4Manager.Instance.LstEnemySet[i].AM.gameObject.transform.localRotation = UnityEngine.Quaternion.identity;
        }

        // after execution, null reference
        if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null) PrototypePhase4Manager.Instance.CurrentEnemyInA.RegularWindUp();
    }

    // Guarantee cross counting attack on armored enemy in A position
    // however, kind of feel reliazing, just solve it
    public void CheckCounterInA()
    {
        // No counter roll during these tutorial steps, while the enemy is held idle in A, or while
        // it is dizzy or in its idle show.
        if (NewTutorialMgr.Instance.CurrentState == eTutorialState.REGULAR_ATK
         || NewTutorialMgr.Instance.CurrentState == eTutorialState.TIME_ATK
         || NewTutorialMgr.Instance.CurrentState == eTutorialState.DRAG_ICON)
        {
            return;
        }

        if (DontAttackInA == true)
        {
            return;
        }

        if (_animator.GetBool(HashIDs.ToDizzyState))
            return;

        if (_animator.GetBool(HashIDs.ToIdleState))
            return;

        // perform low probability counter stroke counting
        int randomValue = UnityEngine.Random.Range(0, 100);
        // Probability is a 0..1 fraction and the roll an int from 0 to 99, so 0.15 lets rolls 0–14
        // through, which is 15 %. A played stage uses its world's value instead of the global one.
        float probability = HamsterdamParameter.Instance.UsingParam.CounterInAProbability;
        if (StageDataMgr.Instance.CurrentPlayStage != null)
        {
            // get probabilty from world parameter configs.
            string worldID = StageDataMgr.Instance.GetWorldIDByStageID();
            var param = HamsterdamParameter.Instance.UsingParam.GetFighterParameterByWorldID(worldID);
            probability = param.CounterInAProbability;
        }

        // A hit interrupts the wind-up with the get-hurt counter trigger and marks the enemy as
        // acting.
        if (randomValue < probability * 100f)
        {
            // stop the windup stroke, and roll back to normal idle state.
            this.IsInAttackAct = true;
            this._animator.SetTrigger(HashIDs.DoGetHurtCounter);
        }
    }

    public void TutorialSingleTap()
    {
        this.SingleTapColliderButton(null);
    }

    /// <summary>
    /// Central counter input for taps, swipes, controllers and tutorials; finger may be null and is
    /// not read. After the gates it picks one branch. A DRUNK player fails and dodges; an outer
    /// enemy is thrown, multi-style while the tap count is below the manager's throw limit; an
    /// inner enemy in a dodgeable attack triggers push-and-counter; any other inner enemy is
    /// parried in A. Every branch ends by clearing the drag hooks and turning this enemy's buttons
    /// off.
    /// </summary>
    private void SingleTapColliderButton(Lean.LeanFinger finger)
    {
        // blocking this counter touch ground is dead.
        if ((this.EnemyHPCtrl.NowHP <= 0.0f) || this.isDead)
        {
            return;
        }

        // PimmState block tap effect
        if (PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimGetHurt>()
                || PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimPushAndCounterInA>())
        {
            Debug.Log("Pim is not in the allowed states, return");
            return;
        }

        if (NewTutorialMgr.Instance.CurrentState == eTutorialState.SUPER_COUNTER_MED ||
            NewTutorialMgr.Instance.CurrentState == eTutorialState.SUPER_COUNTER_SML ||
            NewTutorialMgr.Instance.CurrentState == eTutorialState.SUPER_COUNTER_LRG)
        {
            return;
        }


        if (TutorialMgr.Instance.LockInput == true)
        {
            return;
        }

        // The main gate: counters are accepted only while the enemy has its counter window open.
        if (this.IsAbleToBeCounter == false)
        {
            return;
        }

        // override charged status here, enable when parry or throw enemies.
        if (PlayerCtrlPhase4.Instance.IsCharging)
        {
            // A charge in progress is turned into a charge attack instead of being lost to the
            // parry or throw.
            PlayerCtrlPhase4.Instance.IsCharging = false;
            PlayerCtrlPhase4.Instance.ChargeTimer = 0.0f;
            PlayerCtrlPhase4.Instance.AM.SetBool(HashIDs.ToChargeAttack, true);
        }

        PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(this);
        // The counter is raised before the branch test, so with TotalThrowEnemy 3 the first two
        // taps (1, 2) take the multi-throw branch and the third (3) the single throw.
        PrototypePhase4Manager.Instance.AccuThrowEnemy += 1;
        this._isInAttackAct = false;
        // Removes this enemy's telegraph before acting on it.
        UITelegraph.UnRegister(this);

        if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.DRUNK))
        {
            StopNormalizedTimeEffect();
            SuccessfulTapEffect();
            _animator.SetBool(HashIDs.FailAttack, true);
            _animator.SetBool(HashIDs.ToRegularAttack, true);
            // The dodge direction follows the enemy's origin: 1, 2 or 3 for B_1, B_2 and B_3, and
            // 1 for anything else.
            int _posValue = 1;
            _posValue = this.OriginTransform == LocatorManager.Get().GetLocator(eLocatorType.B_1) ? 1 : _posValue;
            _posValue = this.OriginTransform == LocatorManager.Get().GetLocator(eLocatorType.B_2) ? 2 : _posValue;
            _posValue = this.OriginTransform == LocatorManager.Get().GetLocator(eLocatorType.B_3) ? 3 : _posValue;
            PlayerCtrlPhase4.Instance.AM.SetInteger(HashIDs.GenericType, _posValue);
            PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.DoDodge);
        }
        else if (PrototypePhase4Manager.Instance.AccuThrowEnemy < PrototypePhase4Manager.Instance.TotalThrowEnemy
                && this.NowLocatorState == eEnemyLocatorStatePh4.Outer)
        {
            // Stop zoomed-in effect effect
            StopNormalizedTimeEffect();
            SuccessfulTapEffect();
            // Marks the parry and pauses the enemy's animator until CancelPimmParryMe resumes it.
            this.IsPimmParryMe = true;
            this._animator.SetBool(HashIDs.Resume, false);

            // instantly get hurt, use delayed version by ActionQueue.
            if (!SceneMenuMgr.Instance.DelayMultiWindup)
            {
                // Without DelayMultiWindup the throw starts now; with it, the throw is queued
                // instead.
                PlayerCtrlPhase4.Instance.MultiThrowB(this);
                PrototypePhase4Manager.Instance.CurrentWindUpInBEnemies.Remove(this);
            }
            else
            {
                // An enemy at the head of the waiting-to-attack list is not queued; that case is
                // only logged.
                if (PrototypePhase4Manager.Instance.MultiAtkWaitingEnemies.Count > 0
                 && this == PrototypePhase4Manager.Instance.MultiAtkWaitingEnemies[0])
                {
                    Debug.LogError("Error! This should not happen, this enemy is waiting to attack");
                }
                else
                {
                    ActionQueueManager.Get().Enqueue(PlayerCtrlPhase4.Instance, this, Ellerel.Action.CustomStructure.eActionType.MULTI_PARRY);
                    PrototypePhase4Manager.Instance.CurrentWindUpInBEnemies.Remove(this);
                }
            }
        }
        else if (this.NowLocatorState == eEnemyLocatorStatePh4.Outer)
        {
            // Stop zoomed-in effect effect
            StopNormalizedTimeEffect();
            SuccessfulTapEffect();
            this.IsPimmParryMe = true;
            UIExecution.Instance.DisableDragExecuBtn();
            this._animator.SetBool(HashIDs.Resume, false);

            if (!SceneMenuMgr.Instance.DelayMultiWindup)
            {
                // The throw runs through a closure that first checks the enemy still exists, and
                // the closure is called at once.
                System.Action callback = () =>
                {
                    if (this == null || _animator == null)
                    {
                        return;
                    }

                    PlayerCtrlPhase4.Instance.ThrowB(this);
                    PrototypePhase4Manager.Instance.CurrentWindUpInBEnemies.Remove(this);
                    if (StageDataMgr.Instance.NowStageID == "StageTut1-1_3")
                    {
                        TutorialMgr.Instance.CheckMultiCounter_v6();
                    }
                };

                callback();
            }
            else
            {
                // With DelayMultiWindup the parry in B is queued, and the DequeueAndExecute call a
                // few lines down runs it in this same tap.
                ActionQueueManager.Get().Enqueue(PlayerCtrlPhase4.Instance, this, Ellerel.Action.CustomStructure.eActionType.PARRY_IN_B);
                PrototypePhase4Manager.Instance.CurrentWindUpInBEnemies.Remove(this);
                if (StageDataMgr.Instance.NowStageID == "StageTut1-1_3")
                {
                    TutorialMgr.Instance.CheckMultiCounter_v6();
                }
            }

            // Notify the player action-performing stuff.
            ActionQueueManager.Get().DequeueAndExecute();

            // Temp use for tutorial trigger events...
            if (StageDataMgr.Instance.NowStageID == "StageT003")
            {
                TutorialMgr.Instance.CheckCounter();
            }

            if (StageDataMgr.Instance.NowStageID == "StageT004")
            {
                TutorialMgr.Instance.CheckMultiCounter();
            }

            // Use for detecting charges ability
            TutorialMgr.Instance.CheckCounter_v6();
        }
        // player push the outer armored enemy
        else if (this.NowLocatorState == eEnemyLocatorStatePh4.Inner
            && this.IsInState<Character.State.Enemy.EnemyDodgableAttack>())
        {
            // An inner enemy caught in its dodgeable attack is pushed and countered instead of
            // parried.
            StopNormalizedTimeEffect();
            SuccessfulTapEffect();
            PlayerCtrlPhase4.Instance.TryEnterPimPushAndCounterState(this);
        }
        else if (this.NowLocatorState == eEnemyLocatorStatePh4.Inner)
        {
            // Closes the counter window at once, so a second tap cannot parry again.
            this._isAbleToBeCounter = false;

            // Stop zoomed-in effect effect
            StopNormalizedTimeEffect();
            SuccessfulTapEffect();
            this._animator.SetBool(HashIDs.Resume, false);

            PlayerCtrlPhase4.Instance.ParryA(this);

            // remove inner outline effect
            MaterialEffects matEffs = this._animator.GetComponent<MaterialEffects>();
            MaterialEffect eff = matEffs.GetMaterialEffect(HamsterdamDefine.ME_INNER_OUTLINE);
            eff.ResetMaterial();

            // A projectile under the projectile root is sped up by the parameter multiplier while
            // the parry in A plays.
            Transform pjLocator = LocatorManager.Get().GetLocator(eLocatorType.PROJETILE_ROOT);
            ProjectileCtrl tmpProjectile = pjLocator.gameObject.GetComponentInChildren<ProjectileCtrl>();
            if (tmpProjectile != null)
            {
                tmpProjectile.gameObject.GetComponent<Animator>().speed = HamsterdamParameter.Instance.UsingParam.ProjectileSpeedMultiplierWhenParryEnemyInA * 1.0f;
            }

            TutorialMgr.Instance.CheckCounter_v6();
        }
        else
        {
            // Any other locator state only logs, then still reaches the cleanup below.
            Debug.Log("What");
        }

        // Cleanup for every branch past the gates: the drag hook and arrow are cleared and this
        // enemy's buttons deactivated.
        TestUIBouncyDrag.EndDragInEffectAreaEvent = null;
        TestUIDraggedArrow.Get().Deactive();
        this.DeactivateColliderButtons();
    }

    /// <summary>
    /// Tears down the running TIA widget without firing its outcome, because the events are nulled
    /// before the object is destroyed.
    /// </summary>
    public void DestroyCurrentIAPattern()
    {
        Debug.Log("Enter DestroyCurrentIAPattern();");
        if(this._currentRunningIAWidget == null)
        {
            return;
        }

        this._currentRunningIAWidget.OnFailEvents = null;
        this._currentRunningIAWidget.OnSuccessfulEvents = null;
        this._currentRunningIAWidget.OnProgressSuccessfulEvents = null;
        Destroy(this._currentRunningIAWidget.gameObject);
        this._currentRunningIAWidget = null;
        Debug.Log("DestroyCurrentIAPattern();");
    }

    public void SetBlockingIconVisible(bool visible)
    {
        this.BlockingIcon.SetActive(visible);

        if (!visible)
        {
            this.BlockBreakEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Enters blocking after a random delay. The pending call is removed first, so only the latest
    /// request stands.
    /// </summary>
    public void CallEnterBlockingState()
    {
        var tmpDelayTime = UnityEngine.Random.Range(
            HamsterdamParameter.Instance.UsingParam.BlockingStateEnterDelay_Min,
            HamsterdamParameter.Instance.UsingParam.BlockingStateEnterDelay_Max);
        HamsterdamExtensions.RemoveDelayCall(this, EnterBlockingState);
        HamsterdamExtensions.SetDelayCall(this, tmpDelayTime, EnterBlockingState);
    }

    /// <summary>
    /// Puts an armed inner enemy into blocking. It returns if the data forbids blocking, this is
    /// the last attack, or the enemy is unarmed, outer, dead, out of HP or already blocking, and
    /// also during the last-hit slow motion. While the player is executing this enemy, or the enemy
    /// is in its A wind-up, it retries every 0.2 s.
    /// </summary>
    public void EnterBlockingState()
    {
        // can block?
        if (!EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].CanBlock)
        {
            return;
        }

        if (this.IsPimmLastAttack)
        {
            return;
        }

        if (this.ArmedState == 0)
        {
            return;
        }

        if (this.NowLocatorState == eEnemyLocatorStatePh4.Outer)
        {
            return;
        }

        if (this.isDead)
        {
            return;
        }

        // do not allow blocking state if execution under hit-stop scene.
        if (PlayerCtrlPhase4.Instance.IsDoingLastHitSlowMotion)
        {
            return;
        }

        if (this.EnemyHPCtrl.IsDead())
        {
            return;
        }

        // do not allow re-enter blocking state again.
        if (this.AM.GetBool(HashIDs.ToBlockingState))
        {
            return;
        }

        //        远程执行明明设置IsAbleToBeCounter为false了，为啥这边还能进来
        if (PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimExecution>()
            && this == PrototypePhase4Manager.Instance.CurrentTargetEnemy)
        {
            HamsterdamExtensions.SetDelayCall(this, 0.2f, this.EnterBlockingState);
            return;
        }

        if (IsInState<Character.State.Enemy.EnemyRegularWindupA>())
        {
            HamsterdamExtensions.SetDelayCall(this, 0.2f, this.EnterBlockingState);
            return;
        }

        ParameterDescription Param = HamsterdamParameter.Instance.UsingParam;
        // The manager's waiting timer is replaced by a fresh next-outer-attack call, so the B
        // enemies keep attacking while this one blocks.
        PrototypePhase4Manager.Instance.StopWaitingNextEnemyAttack();
        float delaytime = UnityEngine.Random.Range(Param.PosB_Enemy_AtkFrequency_Min, Param.PosB_Enemy_AtkFrequency_Max);
        HamsterdamExtensions.SetDelayCall(this, delaytime, PrototypePhase4Manager.Instance.CallNextOuterEnemyAttack_Delay);
        GetRegularHitInBlockingState = 0;
        // ToBlockingState is the flag FixedUpdate, DoBlockAttack, TakeOutWeapon and this method
        // test.
        this.AM.SetBool(HashIDs.ToBlockingState, true);
        this.AM.SetBool(HashIDs.IsInBlockingEnter, true);
    }

    /// <summary>
    /// Fires when the blocking timer from DoBlockingPush ends, and acts only while the enemy is
    /// alive, has an animator and is still blocking.
    /// </summary>
    public void DoBlockAttack()
    {
        if (this.IsDead)
        {
            return;
        }

        if (this.AM == null)
        {
            return;
        }


        if (!this.AM.GetBool(HashIDs.ToBlockingState))
        {
            return;
        }

        // In the first blocking tutorial, with one enemy left, the explanation is queued 2 s
        // later.
        if (StageDataMgr.Instance.NowStageID.StartsWith("StageTut2-1_1")
            && PrototypePhase4Manager.Instance.LstEnemySet.Count == 1)
        {
            HamsterdamExtensions.SetDelayCall(this, 2.0f, TutorialMgr.Instance.CallBlockingExplain);
        }

        GetRegularHitInBlockingState = 0;

        this.AM.SetBool(HashIDs.ToBlockingAttack, true);

        if (this.EnemyType == eEnemyType.SMALL)
        {
            EnemyEquipments equips = GetEquipments();
            // The small enemy's bottle trail is looked up as "BottleTrailEffect" beside the
            // current hand weapon; if it is absent, Find returns null and .gameObject throws.
            GameObject trailEffect = equips.HandWeapons.GetCurrentEquipment().transform.parent.transform.Find("BottleTrailEffect").gameObject;

            trailEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Starts or restarts the blocking cycle: the block attack is rescheduled, disarm progress
    /// returns to 0 and the ring refills for FixedUpdate to drain.
    /// </summary>
    public void DoBlockingPush()
    {
        if (StageDataMgr.Instance.NowStageID.StartsWith("StageTut2-1_1") && PrototypePhase4Manager.Instance.LstEnemySet.Count == 1)
        {
            TutorialMgr.Instance.LockInput = true;
            HamsterdamExtensions.SetDelayCall(this, 0.8f, TutorialMgr.Instance.CallBlockingExplain);
        }

        float delaytime = UnityEngine.Random.Range(
            HamsterdamParameter.Instance.UsingParam.SecToTriggerBlockingAtk_Min,
            HamsterdamParameter.Instance.UsingParam.SecToTriggerBlockingAtk_Max);
        // Any stage whose ID starts with StageTut2-1 uses a fixed 10 s instead of the random
        // value.
        delaytime = StageDataMgr.Instance.NowStageID.StartsWith("StageTut2-1") ? 10.0f : delaytime;
        // Removing before setting keeps only one block attack pending.
        HamsterdamExtensions.RemoveDelayCall(this, DoBlockAttack);
        HamsterdamExtensions.SetDelayCall(this, delaytime, DoBlockAttack);

        // feel time.
        this.AM.SetFloat(HashIDs.MedBlockingDisarmedProgress, 0.0f);
        this.BlockingDisarmedProgress = 0.0f;
        this.BlockingProgress.fillAmount = 1.0f;
        TutorialMgr.Instance.ResetChargeAttackCountUI();

        GetRegularHitInBlockingState = 0;

        this.AM.SetBool(HashIDs.ToBlockingPush, true);
    }

    /// <summary>
    /// Restores the full ArmedLevel and its equipment; an inner enemy that is not yet blocking
    /// starts blocking again.
    /// </summary>
    public void TakeOutWeapon()
    {
        this.ArmedState = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].ArmedLevel;
        this.CheckSpecialEquipments();

        if (this.NowLocatorState == eEnemyLocatorStatePh4.Inner
            && this.AM.GetBool(HashIDs.ToBlockingState) == false)
        {
            this.CallEnterBlockingState();
        }
    }

    /// <summary>
    /// Opens a special-attack TIA for this enemy. Unlike OpenTIAPattern it checks only the global
    /// pattern UI, not _currentRunningIAWidget. Both outcomes unhide everything, re-enable input,
    /// restore the music and re-block. Failure also lets the special attack land and, when the
    /// manager allows it, calls DelayCallFailOnTimeInputAttack.
    /// </summary>
    public void OpenSpecialAttackIAPattern()
    {
        // The UIIAPatterns.Get() is a special UI since it would removes all its items (patterns) while a Pattern is done
        // which means other process may get nothing from it for a second.
        if (UIIAPatterns.Get().HasPatternRunning())
        {
            return;
        }

        // Note that this is names list of 'desired' TIA patterns
        // we would get the real TIA pattern name accroding to the GameConst, which is defined from stage setting;
        string tiaPatternName = string.Empty;
        IList<string> desiredPatternNames = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].LstSpecialPattern;
        // The int Random.Range excludes its top, so every index is valid; an empty pattern list
        // would make index 0 throw.
        int randomIndex = UnityEngine.Random.Range(0, desiredPatternNames.Count);
        tiaPatternName = desiredPatternNames[randomIndex];

        HPBarVisible(false);
        BaseIAWidget widget = UIIAPatterns.Get().AddPattern(tiaPatternName, HamsterdamUGUIManager.Get().ScreenSpaceCanvas);
        widget.Initial();

        // Special attack TIA do not interactable to other UI.
        HamsterdamUGUIManager.Get().DiableUIInput();

        // The widget must be a UIIAWidgetPattern here, because the cast result is used without a
        // check.
        if(PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.SCARED))
        {
            (widget as UIIAWidgetPattern).DoScaredTIAProcess();
        }

        System.Action DestroyCallback = () =>
        {
            // Destroys the widget only while it is still recorded, so after
            // DestroyCurrentIAPattern has run nothing is destroyed twice.
            if (this._currentRunningIAWidget == null)
            {
                return;
            }

            Destroy(widget.gameObject);
            this._currentRunningIAWidget = null;
        };

        widget.OnSuccessfulEvents += () =>
        {
            // Outcome events are nulled first, so the widget cannot report a second outcome.
            widget.OnFailEvents = null;
            widget.OnSuccessfulEvents = null;
            widget.OnProgressSuccessfulEvents = null;
            HamsterdamExtensions.RemoveDelayCall(this, Test_SpawnScaredTIA);
            PlayerCtrlPhase4.Instance.TimedInputProgressSuccess();
            AnimeLineEffect.Get().DeactivateEffect();
            PrototypePhase4Manager.Instance.ShowAllEnemyMesh();
            PrototypePhase4Manager.Instance.ShowAllGoodieBags();

            HamsterdamExtensions.TryInvoke(Ellerel.Manager.GenericEventManager.Get().EndTIAEvents);
            // NOTE: delay 0.2~0.3 seconds to sync the animation of Enemy, to avoid blocking earlier than expectation.
            // issue.620 perfer use tige of CallEnterBlockingState
            this.CallEnterBlockingState();

            // re-enable ui input
            HamsterdamUGUIManager.Get().DisableTIAInputEffects();
            HamsterdamUGUIManager.Get().EnableUIInput();
            FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("SpecialTIA", 0.0f);
            HPBarVisible(true);

            DestroyCallback();
        };

        widget.OnFailEvents += () =>
        {
            widget.OnFailEvents = null;
            widget.OnSuccessfulEvents = null;
            widget.OnProgressSuccessfulEvents = null;
            HamsterdamExtensions.RemoveDelayCall(this, Test_SpawnScaredTIA);
            // A failed special TIA lets the special attack go through.
            this.SpecialAttack();

            if (PrototypePhase4Manager.Instance.EnemyBackToBWhenFailOnTIA)
            {
                PrototypePhase4Manager.Instance.StopWaitingNextEnemyAttack();
                // The back-to-B delay is 3.5 s for LARGE and 2 s otherwise.
                float backtime = this.EnemyType == eEnemyType.LARGE ?
                    3.5f :
                    2f;
                PrototypePhase4Manager.Instance.DelayCallFailOnTimeInputAttack(backtime);
            }

            AnimeLineEffect.Get().DeactivateEffect();
            PrototypePhase4Manager.Instance.ShowAllEnemyMesh();
            PrototypePhase4Manager.Instance.ShowAllGoodieBags();

            HamsterdamExtensions.TryInvoke(Ellerel.Manager.GenericEventManager.Get().EndTIAEvents);
            // NOTE: delay 0.2~0.3 seconds to sync the animation of Enemy, to avoid blocking earlier than expectation.
            // issue.620 perfer use tige of CallEnterBlockingState
            this.CallEnterBlockingState();

            HamsterdamUGUIManager.Get().DisableTIAInputEffects();
            HamsterdamUGUIManager.Get().EnableUIInput();
            FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("SpecialTIA", 0.0f);
            HPBarVisible(true);

            DestroyCallback();
        };

        widget.OnProgressSuccessfulEvents += (BaseIAWidget progressWidget) =>
        {
        };

        widget.OnStartRunningEvents += (BaseIAWidget progressWidget) =>
        {
            if (progressWidget is UIIAWidgetPattern)
            {
                // Speed-line direction by size: SMALL left, MEDIUM down, LARGE and any other type
                // up.
                var dir = eInputDirection.UP;
                dir = this.EnemyType == eEnemyType.SMALL ? eInputDirection.LEFT : dir;
                dir = this.EnemyType == eEnemyType.MEDIUM ? eInputDirection.DOWN : dir;
                dir = this.EnemyType == eEnemyType.LARGE ? eInputDirection.UP : dir;
                AnimeLineEffect.Get().ActivateEffect(dir, 0);
                PrototypePhase4Manager.Instance.HideAllGoodieBags();
                PrototypePhase4Manager.Instance.HideAllEnemiesMesh(this);
                HamsterdamUGUIManager.Get().EnableTIAInputEffects();

            }

            if (progressWidget is PreciseSwipeArea)
            {
                PreciseSwipeArea swipeWidget = progressWidget as PreciseSwipeArea;

                if (swipeWidget != null)
                {
                    // Make animation in time of swipe succ
                    float tmpDuration = swipeWidget.PreFailDuration;
                    // Half an animation cycle fits the swipe window: PreFailDuration 2 s gives 0.5
                    // / 2 = 0.25.
                    float tmpAnimeSpeed = 0.5f / tmpDuration;
                    this._animator.SetFloat(HashIDs.CommonAnimSpeed, tmpAnimeSpeed);
                }
            }
        };

        widget.StartRunning();
        UIExecution.Instance.DisableDragExecuBtn();
        HamsterdamExtensions.TryInvoke(Ellerel.Manager.GenericEventManager.Get().BeginTIAEvents);
        // Recorded after StartRunning; DestroyCallback and DestroyCurrentIAPattern rely on it.
        this._currentRunningIAWidget = widget;

        // 加一個 新 TIA 要求重複 pattern。待實作
        if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.SCARED))
        {
            Test_SpawnScaredTIA();
            // Under SCARED one extra widget is added now and more every second, until an outcome
            // removes the delay call.
            HamsterdamExtensions.SetDelayCall(this, 1.0f, Test_SpawnScaredTIA, -1, true);
        }

        PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(this);
        PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.DoTIAInitial);
        PlayerCtrlPhase4.Instance.AM.SetInteger(HashIDs.GenericType, 0);
        PlayerCtrlPhase4.Instance.AM.SetInteger(HashIDs.EnemyType, (int)this.EnemyType);

        // Change soundtrack
        FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("SpecialTIA", 1.0f);
    }

    /// <summary>
    /// Opens the regular TIA for this enemy. It picks a pattern, sets up the charge-attack order
    /// for LARGE and MEDIUM, hides the HP bar and tap buttons, wires the outcome events and starts
    /// the widget. Both outcomes make this the enemy in A, clear the special-attack enemy, restore
    /// input and music and call CallEnterBlockingState.
    /// </summary>
    public void OpenTIAPattern()
    {
        if (this._currentRunningIAWidget != null)
        {
            return;
        }

        // The UIIAPatterns.Get() is a special UI since it would removes all its items (patterns) while a Pattern is done
        // which means other process may get nothing from it for a second.
        if (UIIAPatterns.Get().HasPatternRunning())
        {
            return;
        }

        // Pauses the enemy's animator through Resume for the TIA.
        this._animator.SetBool(HashIDs.Resume, false);

        // Note that this is names list of 'desired' TIA patterns
        // we would get the real TIA pattern name accroding to the GameConst, which is defined from stage setting;
        IList<string> desiredPatternNames = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].LstTIAPattern;
        if(PlayerCtrlPhase4.Instance.ShortenTIASequence)
        {
            desiredPatternNames = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].LstTIAPattern_SortenTIAItem;
            // The shortened list is used only when the buff is on and the list is not empty;
            // otherwise the regular list stays.
            desiredPatternNames = desiredPatternNames.Count > 0 ? desiredPatternNames : EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].LstTIAPattern;
        }

        int randomIndex = UnityEngine.Random.Range(0, desiredPatternNames.Count);
        string tiaPatternName = desiredPatternNames[randomIndex];
        BaseIAWidget widget = UIIAPatterns.Get().AddPattern(tiaPatternName, HamsterdamUGUIManager.Get().ScreenSpaceCanvas);

        // initial charge ability
        if (this.EnemyType == eEnemyType.LARGE)
        {
            // Both casts assume the pattern is a UIIAWidgetPattern. LARGE feeds swipe orders into
            // the attack manager, MEDIUM rhythm-button counts.
            UIIAWidgetPattern wWidget = widget as UIIAWidgetPattern;
            System.Collections.Generic.List<int> attackOrders = wWidget.CreateAttackSet_SwipeWidgetOrders();
            TimedInputAttackManager.Get().CreateAttackType(attackOrders);

            // The large-TIA lesson is flagged for this run until it has been taught once; the
            // success handler then saves it.
            if (!StageDataMgr.Instance.AlreadyTeachLrgTIAPattern)
                StageDataMgr.Instance.TeachLrgTIANow = true;
        }
        else if (this.EnemyType == eEnemyType.MEDIUM)
        {
            UIIAWidgetPattern wWidget = widget as UIIAWidgetPattern;
            System.Collections.Generic.List<int> attackOrders = wWidget.CreateAttackSet_RailRoadRhythmButtonCounts();
            TimedInputAttackManager.Get().CreateAttackType(attackOrders);
        }

        HPBarVisible(false);
        TimedInputAttackManager.Get().ResetTIADegreePoint();
        widget.Initial();

        if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.SCARED))
        {
            (widget as UIIAWidgetPattern).DoScaredTIAProcess();
        }

        // Taps are off while the TIA runs, and each outcome turns them back on.
        this.DisableColliderButtons();

        System.Action DestroyCallback = () =>
        {
            Destroy(widget.gameObject);
            this._currentRunningIAWidget = null;
        };

        widget.OnSuccessfulEvents += () =>
        {
            widget.OnFailEvents = null;
            widget.OnSuccessfulEvents = null;
            widget.OnProgressSuccessfulEvents = null;
            // NOTE: delay 0.2~0.3 seconds to sync the animation of Enemy, to avoid blocking earlier than expectation.
            // issue.620 perfer use tige of CallEnterBlockingState
            CallEnterBlockingState();
            StopNormalizedTimeEffect();
            SuccessfulTapEffect();
            this.EnableColliderButtons();
            HamsterdamExtensions.RemoveDelayCall(this, Test_SpawnScaredTIA);
            AnimeLineEffect.Get().DeactivateEffect();
            PrototypePhase4Manager.Instance.ShowAllEnemyMesh();
            PrototypePhase4Manager.Instance.ShowAllGoodieBags();

            // let this is current enemy in A.
            PrototypePhase4Manager.Instance.SetCurrentEnemyInA(this);
            PrototypePhase4Manager.Instance.ClearSpecialAttackEnemy();
            HamsterdamExtensions.TryInvoke(Ellerel.Manager.GenericEventManager.Get().EndTIAEvents);
            PlayerCtrlPhase4.Instance.TimedInputSuccess();

            // re-enable ui input
            HamsterdamUGUIManager.Get().DisableTIAInputEffects();
            HPBarVisible(true);

            // On success the widget lives 0.2 s longer, with the delay keyed on the widget itself;
            // on failure it is destroyed at once.
            HamsterdamExtensions.SetDelayCall(widget, 0.2f, DestroyCallback);
            FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("SpecialTIA", 0.0f);

            // Acheivement func
            string AchieveID = string.Empty;
            AchieveID = this.EnemyType == eEnemyType.SMALL ? "STATS12" : AchieveID;
            AchieveID = this.EnemyType == eEnemyType.MEDIUM ? "STATS13" : AchieveID;
            AchieveID = this.EnemyType == eEnemyType.LARGE ? "STATS14" : AchieveID;
            if (AchieveID != string.Empty)
            {
                AchievementDataMgr.Instance.SetStatsDataValue(AchieveID, 1);
            }

            // remember that the teaching of the pattern has been done
            if (EnemyType == eEnemyType.MEDIUM && !StageDataMgr.Instance.AlreadyTeachTrailPattern)
            {
                // Saved through HamsterSave, so the flag outlasts the session.
                StageDataMgr.Instance.AlreadyTeachTrailPattern = true;

                HamsterSave.SetInt("TeachTrail", 1);
                HamsterSave.Save();
            }

            if (EnemyType == eEnemyType.LARGE)
            {
                // Only a LARGE TIA started while the lesson was pending marks it taught;
                // TeachLrgTIANow is cleared either way.
                if (!StageDataMgr.Instance.AlreadyTeachLrgTIAPattern && StageDataMgr.Instance.TeachLrgTIANow)
                {
                    StageDataMgr.Instance.AlreadyTeachLrgTIAPattern = true;

                    HamsterSave.SetInt("TeachLrgTIA", 1);
                    HamsterSave.Save();
                }

                StageDataMgr.Instance.TeachLrgTIANow = false;
            }
        };

        widget.OnFailEvents += () =>
        {
            widget.OnFailEvents = null;
            widget.OnSuccessfulEvents = null;
            widget.OnProgressSuccessfulEvents = null;

            Debug.Log(widget.name + " Failed");
            TimedInputAttackManager.Get().CleanQueueAttackType();

            // The player's fail handling runs before re-blocking is scheduled.
            PlayerCtrlPhase4.Instance.TimedInputFailed();
            // NOTE: delay 0.2~0.3 seconds to sync the animation of Enemy, to avoid blocking earlier than expectation.
            // issue.620 perfer use tige of CallEnterBlockingState
            CallEnterBlockingState();

            HamsterdamExtensions.RemoveDelayCall(this, Test_SpawnScaredTIA);

            this.EnableColliderButtons();

            // If does not success this attack in proper time,
            // the enemy will go back to B for playing prepare-attack effect and action to give another notice to player.
            if (PrototypePhase4Manager.Instance.EnemyBackToBWhenFailOnTIA)
            {
                PrototypePhase4Manager.Instance.StopWaitingNextEnemyAttack();
                // A failed regular TIA sends the enemy back after 1 s.
                float backtime = 1f;
                PrototypePhase4Manager.Instance.DelayCallFailOnTimeInputAttack(backtime);
            }

            AnimeLineEffect.Get().DeactivateEffect();
            PrototypePhase4Manager.Instance.ShowAllEnemyMesh();
            PrototypePhase4Manager.Instance.ShowAllGoodieBags();

            // let this is current enemy in A.
            PrototypePhase4Manager.Instance.SetCurrentEnemyInA(this);
            PrototypePhase4Manager.Instance.ClearSpecialAttackEnemy();
            HamsterdamExtensions.TryInvoke(Ellerel.Manager.GenericEventManager.Get().EndTIAEvents);

            // re-enable ui input
            HamsterdamUGUIManager.Get().DisableTIAInputEffects();
            HPBarVisible(true);

            DestroyCallback();
            FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("SpecialTIA", 0.0f);
            if (EnemyType == eEnemyType.LARGE)
            {
                StageDataMgr.Instance.TeachLrgTIANow = false;
            }
        };

        // Each successful step puts the player into push-and-counter, unless the player is already
        // in that state or in dodge-and-counter.
        widget.OnProgressSuccessfulEvents += (BaseIAWidget progressWidget) =>
        {
            if (!PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimDodgeAndCounter>()
                && !PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimPushAndCounter>())
            {
                PlayerCtrlPhase4.Instance.TryEnterPimPushAndCounterState(this);
            }

            PlayerCtrlPhase4.Instance.TimedInputProgressSuccess(progressWidget);
        };

        // Charge Timed-Input Motion ref.5,6,7
        PlayerCtrlPhase4.Instance.AM.ResetTrigger(HashIDs.DoTIAAttackFail);
        widget.OnStartRunningEvents += (BaseIAWidget progressWidget) =>
        {
            TIAWIdgetStartProcess(progressWidget);
        };

        widget.StartRunning();
        // LARGE and MEDIUM pop their next attack animation right after the widget starts.
        if (this.EnemyType == eEnemyType.LARGE || this.EnemyType == eEnemyType.MEDIUM)
        {
            this.TryPopNextAttackAnimation();
        }
        UIExecution.Instance.DisableDragExecuBtn();
        HamsterdamExtensions.TryInvoke(Ellerel.Manager.GenericEventManager.Get().BeginTIAEvents);
        this._currentRunningIAWidget = widget;

        if (PlayerCtrlPhase4.Instance.HasDebuff(eDebuffType.SCARED))
        {
            Test_SpawnScaredTIA();
            HamsterdamExtensions.SetDelayCall(this, 1.0f, Test_SpawnScaredTIA, -1, true);
        }

        // Charge Timed-Input Motion ref.5,6,7
#region Charge Timed-Input Motion
        if (this.EnemyType == eEnemyType.LARGE || this.EnemyType == eEnemyType.MEDIUM)
        {
            // LARGE and MEDIUM also start the player's counter state and jump the player's
            // animator straight to the matching initial TIA clip.
            PlayerCtrlPhase4.Instance.TryEnterPimPushAndCounterState(this);
            PlayerCtrlPhase4.Instance.AM.SetInteger(HashIDs.GenericType, 1);
            PlayerCtrlPhase4.Instance.AM.SetInteger(HashIDs.EnemyType, (int)this.EnemyType);
            switch (this.EnemyType)
            {
                case eEnemyType.MEDIUM:
                    // this shell always at the zero of AM; Bottomlayer.
                    PlayerCtrlPhase4.Instance.AM.Play("TIA_MED_Initial");
                    break;
                case eEnemyType.LARGE:
                    // this shell always at the zero of AM; Bottomlayer.
                    PlayerCtrlPhase4.Instance.AM.Play("TIA_LRG_Initial");
                    break;
                default:
                    break;
            }
        }
#endregion

        PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(this);

        // Change soundtrack
        FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("SpecialTIA", 1.0f);
    }

    /// <summary>
    /// Adds one random scared widget to the running TIA; the int range 0..3 picks index 0, 1 or 2.
    /// </summary>
    private void Test_SpawnScaredTIA()
    {
        // Add scared TIA new items
        string[] items = { "ScaredTimedTapButton", "ScaredSwipeButton", "ScaredFranticButton" };
        string thisItemName = items[UnityEngine.Random.Range(0, 3)];

        UIIAPatterns.Get().AddScaredWIdget(_currentRunningIAWidget, thisItemName);
    }

    /// <summary>
    /// Runs as each widget in a TIA starts. The pattern container turns on the speed lines and
    /// hides the other enemies; a child widget instead syncs the enemy's animation to its own
    /// timing.
    /// </summary>
    void TIAWIdgetStartProcess(BaseIAWidget progressWidget)
    {
        if (progressWidget is UIIAWidgetPattern)
        {
            AnimeLineEffect.Get().ActivateEffect(eInputDirection.RIGHT, 1);
            PrototypePhase4Manager.Instance.HideAllGoodieBags();
            PrototypePhase4Manager.Instance.HideAllEnemiesMesh(this);
            HamsterdamUGUIManager.Get().EnableTIAInputEffects();
            return;
        }

        if (this.EnemyType == eEnemyType.SMALL)
        {
            FranticTapButton widget = progressWidget as FranticTapButton;
            if (widget != null) widget.SetTugOfWarTargets(PlayerCtrlPhase4.Instance.AM, this._animator);
        }

        if (this.EnemyType == eEnemyType.MEDIUM)
        {
            RhythmButton widget = progressWidget as RhythmButton;

            if (widget != null)
            {
                // Make animation in time of rhythm btn
                float tmpDuration = widget.PreClickableDuration + widget.PreFailDuration;
                // One animation cycle per rhythm press: a 0.6 s clickable window plus a 0.4 s fail
                // window gives 1 / 1.0 = speed 1.
                float tmpAnimeSpeed = 1.0f / tmpDuration;
                this._animator.SetFloat(HashIDs.CommonAnimSpeed, tmpAnimeSpeed);
            }
        }


        if (this.EnemyType == eEnemyType.LARGE)
        {
            PreciseSwipeArea widget = progressWidget as PreciseSwipeArea;

            if (widget != null)
            {
                // Make animation in time of swipe succ
                float tmpDuration = widget.PreFailDuration;
                // A full cycle fits the swipe window here, so PreFailDuration 0.5 gives speed 2;
                // the special-attack TIA uses 0.5 / duration instead.
                float tmpAnimeSpeed = 1.0f / tmpDuration;
                this._animator.SetFloat(HashIDs.CommonAnimSpeed, tmpAnimeSpeed);
            }
        }
    }

    /// <summary>
    /// Holds the inner enemy idle before it can attack from A. It gives up if the enemy is being
    /// parried, is not in InnerIdle or is the special-attack enemy, if the player is countering or
    /// executing, or if the animator plays any listed state. Otherwise it clears pending hit, parry
    /// and wind-up inputs, forces DoIdle and restarts keepAttackInA 3 s later.
    /// </summary>
    public void delayAttackInA()
    {
        if (this._isPimmParryMe)
        {
            return;
        }

        if (!this.IsInState<Character.State.Enemy.InnerIdle>())
        {
            return;
        }

        if (PrototypePhase4Manager.Instance.SpeciakAttackEnemy == this)
        {
            return;
        }

        if (PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimPushAndCounter>()
         || PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimExecution>())
        {
            return;
        }

        string[] checkAniList ={
           "WindUp&HoldPose",
           "BeThrow",
           "Atk-A_1_WindUp",
           "Atk-A_1_Finish",
           "GetParried",
           "MultiParryFail",
           "GetExecutionHit",
           "GetExecutionHit_Survive",
           "GetExecutionHit_Death"
        };

        // Only base layer 0 is checked, against the hashes of the listed state names.
        int ani_hash = this._animator.GetCurrentAnimatorStateInfo(0).shortNameHash;

        foreach (string ani_name in checkAniList)
        {
            if (ani_hash == Animator.StringToHash(ani_name))
            {
                return;
            }
        }

        this.DontAttackInA = true;

        this.AM.ResetTrigger("DoDodge");
        this.AM.ResetTrigger(HashIDs.ToGetHit);
        this.AM.ResetTrigger(HashIDs.DoGetHurtCounter);
        this.AM.ResetTrigger(HashIDs.DoIdle);
        this.AM.ResetTrigger(HashIDs.ToGetParried);
        this.AM.SetBool(HashIDs.ToRegularWindUp, false);
        this.AM.SetBool(HashIDs.ToGetMultiParried, false);
        // DoIdle was reset above and is set again last, so exactly one fresh trigger remains.
        this.AM.SetTrigger(HashIDs.DoIdle);
        HamsterdamExtensions.RemoveDelayCall(this, this.keepAttackInA);
        HamsterdamExtensions.SetDelayCall(this, 3, this.keepAttackInA);
    }

    /// <summary>
    /// Ends the hold: the enemy winds up again only if it is alive, still in InnerIdle and not
    /// being executed.
    /// </summary>
    public void keepAttackInA()
    {
        if (this.IsDead)
        {
            return;
        }

        // delayed call makes execution failed animation randomly play
        if (!this.IsInState<Character.State.Enemy.InnerIdle>())
        {
            return;
        }

        if (PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimExecution>())
        {
            return;
        }

        this.DontAttackInA = false;
        this.RegularWindUp();
        PrototypePhase4Manager.Instance.DelayAttackFromBafterTIA = false;
    }

    /// <summary>
    /// Starts the paired push-and-counter animations on player and enemy. For a SMALL enemy, a
    /// pooled dummy bottle is attached to the model and plays its intro: SpawnedLevel 1 uses the
    /// beer meshes, anything else the champagne ones.
    /// </summary>
    public void DoPushAndCounterPerformance()
    {
        PlayerCtrlPhase4.Instance.AM.SetTrigger(HashIDs.DoTIAAttack);
        PlayerCtrlPhase4.Instance.AM.SetInteger(HashIDs.EnemyType, (int)this.EnemyType);
        this._animator.SetTrigger(HashIDs.DoGetSequentialPushAndCounter);
        this._animator.SetInteger(HashIDs.GenericType, 0);
        this._animator.SetInteger(HashIDs.EnemyType, (int)this.EnemyType);

        // special case for executed by player when small guy use wine bottle to 1-hit P.
        if (this.EnemyType == eEnemyType.SMALL)
        {
            GameObject pbObject = ObjectPoolManager.Get().GetObjectForType(Ellerel.Utility.CustomStructure.eObjetPoolType.ANI_SML_TIA_DUMMY_BOTTLES, false);
            pbObject.transform.SetParent(this._animator.transform);
            pbObject.transform.localPosition = Vector3.zero;
            pbObject.transform.localRotation = Quaternion.identity;

            BottleWeaponCtrl bottle = pbObject.GetComponent<BottleWeaponCtrl>();

            if (bottle != null)
            {
                bottle.SetOwner(this);

                // Get armedstate for random 1 and nil case
                int armedState = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].SpawnedLevel;
                if (armedState == 1)    // 1 is default 小兵的啤酒瓶
                {
                    bottle.SetMeshMaterial("Beer_Bottle", "Beer_Broken_Bottle");
                }
                else                    // 2 is the list in excel
                {
                    bottle.SetMeshMaterial("Champagne_Bottle", "Champagne_Broken_Bottle");
                }

                bottle.PlayIntro();
            }


        }
    }

    public void OpenDizzyStar()
    {
        this.DizzyStarVisible(true);
    }

    /// <summary>
    /// Cancels both pending exit timers; ToBeDead and OnDestroy call this.
    /// </summary>
    public void StopExitIdleStateTimer()
    {
        HamsterdamExtensions.RemoveDelayCall(this, this.DoExitIdleState);
        HamsterdamExtensions.RemoveDelayCall(this, this.DoExitDizzyState);
    }

    private bool isBreakBlockingDizzy = false;
    /// <summary>
    /// Leaves dizzy now or after delayTime. When the dizzy came from breaking a block and the enemy
    /// is still armed, DoExitDizzyState schedules blocking again; the flag is stored because the
    /// exit may run later.
    /// </summary>
    public void ExitDizzyState(bool _isBreakBlockingDizzy, float delayTime = 0.0f)
    {
        if (this.IsDead)
        {
            return;
        }
        this.isBreakBlockingDizzy = _isBreakBlockingDizzy;
        if (delayTime > 0.0f)
        {
            HamsterdamExtensions.SetDelayCall(this, delayTime, this.DoExitDizzyState);
        }
        else
        {
            DoExitDizzyState();
        }
    }

    private void DoExitDizzyState()
    {
        this._animator.SetBool(HashIDs.ToDizzyState, false);
        this.DizzyStarVisible(false);
        // A block attack still pending from before the dizzy is cancelled.
        HamsterdamExtensions.RemoveDelayCall(this, DoBlockAttack);

        if (isBreakBlockingDizzy && ArmedState > 0)
        {
            CallEnterBlockingState();
        }
    }

    /// <summary>
    /// Leaves the idle show now or after delayTime; a dead enemy is left as it is.
    /// </summary>
    public void ExitIdleState(float delayTime = 0.0f)
    {
        if (this.IsDead)
        {
            return;
        }

        if (delayTime > 0.0f)
        {
            HamsterdamExtensions.SetDelayCall(this, delayTime, this.DoExitIdleState);
        }
        else
        {
            this.DoExitIdleState();
        }
    }

    private void DoExitIdleState()
    {
        this._animator.SetBool(HashIDs.ToIdleState, false);
    }

    /// <summary>
    /// Looks on this object only, not its children, and caches the result once it is found.
    /// </summary>
    public EnemyEquipments GetEquipments()
    {
        if (this._equipments == null)
        {
            this._equipments = this.GetComponent<EnemyEquipments>();
        }

        return this._equipments;
    }

    /// <summary>
    /// Disarm achievements: any SMALL enemy counts, while MEDIUM and LARGE count only with the
    /// listed weapons.
    /// </summary>
    private void CheckDisarmedRelatedAchievement()
    {
        EnemyData data = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID];
        switch (this.EnemyType)
        {
            case eEnemyType.SMALL:
                AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE11", 1);
                break;
            case eEnemyType.MEDIUM:
                if (data.Weapon == eWeaponType.BOARD)
                {
                    AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE12", 1);
                }
                if (data.Weapon == eWeaponType.PAN)
                {
                    AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE13", 1);
                }
                break;
            case eEnemyType.LARGE:
                if (data.Weapon == eWeaponType.SEWER_COVER)
                {
                    AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE14", 1);
                }
                if (data.Weapon == eWeaponType.RIOT_SHIELD)
                {
                    AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE15", 1);
                }
                break;
        }
    }

    /// <summary>
    /// Drops one weapon tier and refreshes equipment and controller; reaching 0 counts a disarmed
    /// enemy and its achievement.
    /// </summary>
    public void DoDisarmed()
    {
        this.ArmedState -= 1;
        this.CheckSpecialEquipments();

        if (this.ArmedState == 0)
        {
            PrototypePhase4Manager.Instance.NumberOfDisarmEnemies++;
            CheckDisarmedRelatedAchievement();
        }
    }

    /// <summary>
    /// Triggers the rearm animation once the fight is calm enough. A dead, animator-less or
    /// last-attack enemy does not rearm. Otherwise it retries in 3 s while a TIA runs, in 2 s while
    /// a perfect-TIA execution is pending, and in 1 s while the player counters or executes, any
    /// outer enemy is not idle at B or is in transition, or this enemy attacks, is parried,
    /// transits, is dizzy or idles.
    /// </summary>
    public void ReArm()
    {
        if(this.IsDead)
        {
            return;
        }

        // NOTE: An emergency solution for NRE: not found.
        if(this.AM == null)
        {
            return;
        }

        // enemy already throw last weapon
        if (_isPimmLastAttack)
            return;

        // 解決ReArm無法觸發動畫問題，延後動畫開啟時間~
        // ReArm 優先度降低，等待困住對手的TIA結束
        if (UIIAPatterns.Get().HasPatternRunning())
        {
            HamsterdamExtensions.SetDelayCall(this, 3.0f, this.ReArm);
            return;
        }
        if (PlayerCtrlPhase4.Instance.WaitingForExecutionByPerfectTIA)
        {
            HamsterdamExtensions.SetDelayCall(this, 2.0f, this.ReArm);
            return;
        }
        // 特殊攻擊動畫過程進行弱點/反擊演出，延後動畫開啟時間~
        // 氣絕演出?
        //		execution was not in any state from any particular animation
        if (PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimDodgeAndCounter>()
         || PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimPushAndCounter>()
            || PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimExecution>()
         || PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimParryB>()
         || PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimParryB_Retreat>()
            || PlayerCtrlPhase4.Instance.IsInState<Character.State.Pim.PimPushAndCounterInA>())
        {
            HamsterdamExtensions.SetDelayCall(this, 1.0f, this.ReArm);
            return;
        }

        PrototypePhase4Manager PrototypePhase4 = PrototypePhase4Manager.Instance;
        IList<EnemyCtrlPhase4> outerEnemies = PrototypePhase4.GetOuterEnemies();
        // 敵軍可能同時進入 outer 狀態，等待都回到 idle 狀態才進行 rearm
        foreach (EnemyCtrlPhase4 enemy in outerEnemies)
        {
            // Every outer enemy must be in its B idle state and not in a transition.
            if (!enemy.IsInAnimationState(Ellerel.Animation.CustomStructure.eAnimationStateHashType.ENEMY_IDLE_B)
             || enemy.IsInAnimationTransition())
            {
                HamsterdamExtensions.SetDelayCall(this, 1.0f, this.ReArm);
                return;
            }
        }

        // 攻擊表演過程
        // NOTE: 不需等待？
        if (this.IsInAttackAct)
        {
            HamsterdamExtensions.SetDelayCall(this, 1.0f, this.ReArm);
            return;
        }

        // 反擊過程中
        // NOTE: 不需等待？
        if (this.IsPimmParryMe)
        {
            HamsterdamExtensions.SetDelayCall(this, 1.0f, this.ReArm);
            return;
        }

        // 位置變換過程中？
        if (this.IsTransiting)
        {
            HamsterdamExtensions.SetDelayCall(this, 1.0f, this.ReArm);
            return;
        }

        // 氣絕演出
        if (this.AM.GetBool(HashIDs.ToDizzyState))
        {
            HamsterdamExtensions.SetDelayCall(this, 1.0f, this.ReArm);
            return;
        }

        // 發呆演出
        if (this.AM.GetBool(HashIDs.ToIdleState))
        {
            HamsterdamExtensions.SetDelayCall(this, 1.0f, this.ReArm);
            return;
        }

        // Only the trigger is set; this method does not change ArmedState.
        this.AM.SetTrigger(HashIDs.DoReArm);
    }

    public bool IsInState<T>()
    {
        return this._charStateMachine.IsInState<T>();
    }

    public string GetStateName()
    {
        return this._charStateMachine.DebugName;
    }

    public CharacterStateMachine GetCharacterStateMachine()
    {
        return this._charStateMachine;
    }

    /// <summary>
    /// Binds this enemy's HP-bar prefab. It builds one segment per KO from children named pic_Bar1
    /// to pic_BarN, where N is HowManyKOToDead, so the prefab needs that many; if a path is absent,
    /// GetComponent throws. The blocking UI references also come from the prefab, and the bar
    /// starts hidden.
    /// </summary>
    public void SetHPBarObj(GameObject Obj)
    {
        this.UIHPBarObj = Obj;
        this.LstHPBar.Clear();
        this.Grp_HPBar = this.UIHPBarObj.transform.Find("pic_BarBG").gameObject;
        this.BarSlider = this.Grp_HPBar.transform.Find("Slider").GetComponent<Slider>();

        for (int i = 0; i < EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].HowManyKOToDead; ++i)
        {
            Image tmpImgae = this.UIHPBarObj.transform.Find("pic_BarBG/Slider/Fill Area/pic_Bar" + (i + 1).ToString()).GetComponent<Image>();
            tmpImgae.fillAmount = 1;
            this.LstHPBar.Add(tmpImgae);
        }

        this.lab_Damage = this.UIHPBarObj.transform.Find("lab_Damage").gameObject;
        this.lab_Damage_outline = this.UIHPBarObj.transform.Find("lab_Damage/lab_Damage_outline").GetComponent<TextMeshProUGUI>();
        this.lab_Damage_outline.text = "";
        this.grp_BonusDamage = this.UIHPBarObj.transform.Find("lab_Damage/Text FX Anim").gameObject;
        this.lab_BonusDamage = this.grp_BonusDamage.transform.Find("lab_Damage_Bonus").GetComponent<TextMeshProUGUI>();
        this.lab_BonusDamage.text = "";
        this.DamageAnimator = this.grp_BonusDamage.GetComponent<Animator>();

        this.BlockingIcon = this.UIHPBarObj.transform.Find("pic_BlockingIcon").gameObject;
        this.BlockBreakEffect = this.BlockingIcon.transform.Find("Block Break").gameObject;
        this.BlockingProgress = this.BlockingIcon.transform.Find("pic_Center").GetComponent<Image>();
        this.BlockingAttackTimer = this.BlockingIcon.transform.Find("pic_Progress").GetComponent<Image>();

        this.HPBarVisible(false);
    }

    eDamageLabelType currentDamageLabelType;
    /// <summary>
    /// Stores the label type for UpdateHPBar's bonus check and loads the font size and show time
    /// for it.
    /// </summary>
    public void SetDamageLabel(eDamageLabelType type)
    {
        currentDamageLabelType = type;
        Ellerel.Parameter.CustomStructure.DamageLabelParam param = HamsterdamParameter.Instance.UsingParam.GetDamageLabelData(type);

        this.DamageFontSize =  param.FontSize;
        this.DamageLabelShowTime = param.ShowTime;
    }

    /// <summary>
    /// Refreshes the KO segments. For damage (a negative change) it also spawns a floating number
    /// and restarts the label hide timer. Nothing happens during tutorials.
    /// </summary>
    public void UpdateHPBar(float HPChangeValue)
    {
        if(NewTutorialMgr.Instance.CurrentState != eTutorialState.NONE)
        {
            return;
        }

        CheckHPBarFillAmount();
        if (HPChangeValue < 0)
        {
            JumpingDamage(HPChangeValue);

            // delay-call over
            HamsterdamExtensions.RemoveDelayCall(this, this.DeactiveDamageLabel);
            HamsterdamExtensions.SetDelayCall(this, this.DamageLabelShowTime, this.DeactiveDamageLabel);

            // Perfect attacks below the bonus threshold show a bonus label keyed by the current
            // attack point, except at point 3.
            if (currentDamageLabelType == eDamageLabelType.PERFECT_ATK
                && !(ChainMgrPhase4.Instance.MetAttackBonusThreshold)
                && (ChainMgrPhase4.Instance.NowAttackPoint != 3))
            {
                this.lab_BonusDamage.text = HPChangeValue.ToString();
                // Switching the group off and on restarts its animator for each new hit.
                this.grp_BonusDamage.SetActive(false);
                this.grp_BonusDamage.SetActive(true);
                this.DamageAnimator.SetInteger("AttackBonusPoint", ChainMgrPhase4.Instance.NowAttackPoint);
            }

            // Reaching the threshold consumes the flag and shows the label with point 0.
            if (ChainMgrPhase4.Instance.MetAttackBonusThreshold)
            {
                ChainMgrPhase4.Instance.MetAttackBonusThreshold = false;
                this.lab_BonusDamage.text = HPChangeValue.ToString();
                this.grp_BonusDamage.SetActive(false);
                this.grp_BonusDamage.SetActive(true);
                this.DamageAnimator.SetInteger("AttackBonusPoint", 0);
            }
        }
    }

    /// <summary>
    /// Spawns a floating damage number beside the label. It rises from y −15 to 3 in 0.1875 s while
    /// fading in, with alpha (y + 15) / 18, so 0.5 at y −6. It then sinks to −10 in 0.5625 s while
    /// fading out, with alpha 1 − (3 − y) / 13, so 0.5 at y −3.5, and is destroyed.
    /// </summary>
    private void JumpingDamage(float HPChangeValue)
    {
        GameObject JumpingDamage = Instantiate(PrototypePhase4Manager.Instance.UIHPDamageLabel);
        JumpingDamage.transform.SetParent(this.lab_Damage.transform.parent);
        JumpingDamage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-0.8f, -10f);
        JumpingDamage.transform.localScale = new Vector3(1f, 1f, 1f);
        // As first sibling it draws behind the later UI siblings.
        JumpingDamage.transform.SetAsFirstSibling();
        GameObject currentAniDamageLabel = JumpingDamage.transform.Find("lab_Damage_outline").gameObject;
        currentAniDamageLabel.GetComponent<TextMeshProUGUI>().fontSize = this.DamageFontSize;
        currentAniDamageLabel.GetComponent<TextMeshProUGUI>().text = HPChangeValue.ToString();
        //-3.9~-15
        RectTransform DamageLabelRT = currentAniDamageLabel.transform as RectTransform;
        DamageLabelRT.anchoredPosition = new Vector2(-3.9f, -15f);
        currentAniDamageLabel.transform.localScale = new Vector3(1f, 1f, 1f);
        // Each number gets a random tilt of up to 10° either way.
        currentAniDamageLabel.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, UnityEngine.Random.RandomRange(-10f, 10f)));

        // The label keeps its own color; only alpha is animated.
        Color NowColor = currentAniDamageLabel.GetComponent<TextMeshProUGUI>().color;
        DOTween.To(() => { return DamageLabelRT.anchoredPosition; },
                   (value) => { DamageLabelRT.anchoredPosition = value; },
                   new Vector2(-3.9f, 3), 0.1875f)
        .SetEase(Ease.Linear)
        .OnUpdate(() => {
            var TweenValue = (DamageLabelRT.anchoredPosition.y - -15f) / 18f;
            float lerpValue = Mathf.Lerp(0, 1, TweenValue);
            currentAniDamageLabel.GetComponent<TextMeshProUGUI>().color = new Color(NowColor.r, NowColor.g, NowColor.b, lerpValue);
        })
        .OnComplete(() =>
        {
            DamageLabelRT.anchoredPosition = new Vector2(-3.9f, 3);
            currentAniDamageLabel.GetComponent<TextMeshProUGUI>().color = new Color(NowColor.r, NowColor.g, NowColor.b, 1f);
            Tween tweenDamageBack;
            tweenDamageBack = DOTween.To(() => { return DamageLabelRT.anchoredPosition; },
                                         (value) => { DamageLabelRT.anchoredPosition = value; },
                                         new Vector2(-3.9f, -10), 0.5625f)
            .SetEase(Ease.Linear)
            .OnUpdate(() =>
            {
                var TweenValue = (3f - DamageLabelRT.anchoredPosition.y) / 13f;
                float lerpValue = Mathf.Lerp(1, 0, TweenValue);
                currentAniDamageLabel.GetComponent<TextMeshProUGUI>().color = new Color(NowColor.r, NowColor.g, NowColor.b, lerpValue);

            })
            .OnComplete(() =>
            {
                DamageLabelRT.anchoredPosition = new Vector2(-3.9f, -10);
                currentAniDamageLabel.GetComponent<TextMeshProUGUI>().color = new Color(NowColor.r, NowColor.g, NowColor.b, 0f);
                Destroy(JumpingDamage);
            });

        });
    }

    /// <summary>
    /// Hide-timer end: clears the label text and hides the bonus group.
    /// </summary>
    void DeactiveDamageLabel()
    {
        this.lab_Damage_outline.text = "";
        this.grp_BonusDamage.SetActive(false);
    }

    /// <summary>
    /// Sets the fog color on every costume material that has the property. Reading
    /// renderer.materials gives each renderer its own material instances.
    /// </summary>
    public void SetSelfFogColor(Color color)
    {
        int colorShaderID = Ellerel.Animation.CustomStructure.ShaderIds.GetId("_SelfFogColor");
        var meshRenders = _costumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.ALL);

        for (int i = 0, len = meshRenders.Length; i < len; ++i)
        {
            Renderer renderer = meshRenders[i];
            for (int j = 0, len2 = renderer.materials.Length; j < len2; ++j)
            {
                Material material = renderer.materials[j];
                if (!material.HasProperty(colorShaderID))
                {
                    continue;
                }

                material.SetColor(colorShaderID, color);
            }
        }
    }
    /// <summary>
    /// Position A uses the B color with strength 0, which removes the fog.
    /// </summary>
    public void TweenSelfFog_A(float duration)
    {
        SetSelfFogColor(StageDataMgr.Instance.GetFarEnemyColor_PosB());
        this.TweenSelfFogEffect(0.0f, duration);
    }
    public void TweenSelfFog_B(float duration)
    {
        SetSelfFogColor(StageDataMgr.Instance.GetFarEnemyColor_PosB());
        this.TweenSelfFogEffect(StageDataMgr.Instance.GetEnemyB_Strength(), duration);
    }
    public void TweenSelfFog_C(float duration)
    {
        SetSelfFogColor(StageDataMgr.Instance.GetFarEnemyColor_PosC());
        this.TweenSelfFogEffect(StageDataMgr.Instance.GetEnemyC_Strength(), duration);
    }

    /// <summary>
    /// Kills the running fog tween and resets the hurt, success and inner-additive effects. It then
    /// tweens from the strength on the first fog material to the target over duration, writing the
    /// value to all materials on each update.
    /// </summary>
    void TweenSelfFogEffect(float strength, float duration)
    {
        if(this._distanceEffectTween != null)
        {
            this._distanceEffectTween.Kill();
        }

        MaterialEffects matEffs = this._animator.GetComponent<MaterialEffects>();
        MaterialEffect eff;
        eff = matEffs.GetMaterialEffect(HamsterdamDefine.ME_HURT);
        eff.ResetMaterial();
        eff = matEffs.GetMaterialEffect(HamsterdamDefine.ME_SUCCESS);
        eff.ResetMaterial();
        eff = matEffs.GetMaterialEffect(HamsterdamDefine.ME_INNER_ADDITIVE);
        eff.ResetMaterial();

        // Tween on
        var renderers = this._costumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.ALL);
        float nowValue = this.GetFirstSelfFogStrength(renderers);
        this._distanceEffectTween =
            DOTween.To(() => { return nowValue; },
                      (float value) => { nowValue = value; },
                       strength,
                       duration)
            .OnUpdate(() =>
            {
                this.SetSelfFogStrength(renderers, nowValue);
            });
    }

    /// <summary>
    /// Returns the first matching material's value, or 0 when no costume material has the property.
    /// </summary>
    float GetFirstSelfFogStrength(Renderer[] renderers)
    {
        int strengthShaderID = Ellerel.Animation.CustomStructure.ShaderIds.GetId("_SelfFogStrength");

        for (int i = 0, len = renderers.Length; i < len; ++i)
        {
            Renderer renderer = renderers[i];
            for (int j = 0, len2 = renderer.materials.Length; j < len2; ++j)
            {
                Material material = renderer.materials[j];
                if (!material.HasProperty(strengthShaderID))
                {
                    continue;
                }

                return material.GetFloat(strengthShaderID);
            }
        }

        return 0.0f;
    }

    void SetSelfFogStrength(Renderer[] renderers, float strength)
    {
        int strengthShaderID = Ellerel.Animation.CustomStructure.ShaderIds.GetId("_SelfFogStrength");

        for (int i = 0, len = renderers.Length; i < len; ++i)
        {
            Renderer renderer = renderers[i];
            for (int j = 0, len2 = renderer.materials.Length; j < len2; ++j)
            {
                Material material = renderer.materials[j];
                if (!material.HasProperty(strengthShaderID))
                {
                    continue;
                }

                material.SetFloat(strengthShaderID, strength);
            }
        }
    }

    /// <summary>
    /// Single-emitter version of the fog setup: only the root ParticleSystem is bound to a skinned
    /// body mesh.
    /// </summary>
    private void TempSpecialLrgGuyEffect()
    {
        if (this._specialEffectData != null)
        {
            // String of "Hips"
            string parentName = this._specialEffectData.ParentName;
            GameObject effectPrefab = this._specialEffectData.particles.gameObject;

            // Find Rig Transfrom which should be parent of the fog.
            Transform parentRig = null;
            if (this._rigDictionary != null)
            {
                parentRig = this._rigDictionary.FindRigTransformByName(parentName);
            }

            // instantiate and parent the fog to its own model
            if (parentRig != null && effectPrefab != null)
            {
                this._goSpecialEffect = UnityEngine.Object.Instantiate(effectPrefab) as GameObject;
                this._goSpecialEffect.transform.parent = parentRig;
                this._goSpecialEffect.transform.localPosition = Vector3.zero;
                this._goSpecialEffect.transform.localRotation = Quaternion.identity;
            }

            if (this._goSpecialEffect != null)
            {
                ParticleSystem effectPlayer = this._goSpecialEffect.GetComponent<ParticleSystem>();
                if (effectPlayer != null)
                {
                    if (effectPlayer.shape.shapeType == ParticleSystemShapeType.SkinnedMeshRenderer)
                    {
                        var bodyMeshes = this._costumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.BODY);
                        for (int i = 0; i < bodyMeshes.Length; ++i)
                        {
                            if (bodyMeshes[i] as SkinnedMeshRenderer == null)
                            {
                                continue;
                            }

                            var playerShape = effectPlayer.shape;
                            playerShape.skinnedMeshRenderer = bodyMeshes[i] as SkinnedMeshRenderer;
                            break;
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the additive color on every costume material that has the property.
    /// </summary>
    private void SetAdditiveColor(Color color)
    {
        int ShaderID = Ellerel.Animation.CustomStructure.ShaderIds.GetId("_AdditiveColor");
        var meshRenders = this._costumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.ALL);

        for (int i = 0, len = meshRenders.Length; i < len; ++i)
        {
            Renderer renderer = meshRenders[i];
            for (int j = 0, len2 = renderer.materials.Length; j < len2; ++j)
            {
                Material material = renderer.materials[j];
                if (!material.HasProperty(ShaderID))
                {
                    continue;
                }

                material.SetColor(ShaderID, color);
            }
        }
    }

    /// <summary>
    /// Splits HP into KO segments. MaxHP 90 with 3 KOs gives 30 per segment; at NowHP 50, HitTime
    /// is 1 and the remainder 20, so the first bar is full, the second becomes the slider fill at
    /// 20 / 30 ≈ 0.67 and the third is empty. At exactly 60 HP the first two bars are full and the
    /// third is the slider at 0.
    /// </summary>
    private void CheckHPBarFillAmount()
    {
        int HowManyAtkToDead = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].HowManyKOToDead;
        float PerDamage = this.EnemyHPCtrl.MaxHP / HowManyAtkToDead;
        float RemainDamage = this.EnemyHPCtrl.NowHP % PerDamage;
        int HitTime = (int)(this.EnemyHPCtrl.NowHP / PerDamage);

        for (int i = 0; i < this.LstHPBar.Count; ++i)
        {
            if (i + 1 <= HitTime)
            {
                this.LstHPBar[i].fillAmount = 1;
            }
            else if (i + 1 == HitTime + 1)
            {
                this.BarSlider.fillRect = this.LstHPBar[i].rectTransform;
                this.BarSlider.value = RemainDamage / PerDamage;
            }
            else
            {
                this.LstHPBar[i].fillAmount = 0;
            }
        }
    }

    /// <summary>
    /// Works only when the enemy HP-bar test flag is on; hiding also hides the blocking icon.
    /// </summary>
    public void HPBarVisible(bool open)
    {
        if (!SceneMenuMgr.Instance.testEnemyHPBar)
        {
            return;
        }

        if (this.UIHPBarObj != null)
        {
            this.UIHPBarObj.SetActive(open);
            // The inner group is forced on, so only UIHPBarObj controls visibility.
            this.Grp_HPBar.SetActive(true);
            if(!open)
            {
                this.SetBlockingIconVisible(false);
            }
        }
    }

    /// <summary>
    /// Showing re-applies the current weapon and controller; hiding turns off every hand weapon.
    /// </summary>
    public void SpecialEqupimentVisible(bool open)
    {
        if (this.ArmorCtrl != null)
        {
            this.ArmorCtrl.gameObject.SetActive(open);
        }

        if (this.HelmetCtrl != null)
        {
            this.HelmetCtrl.gameObject.SetActive(open);
        }

        // close skin weapons in melee fighter stage
        if (open)
        {
            this.CheckSpecialEquipments();
        }
        else
        {
            EnemyEquipments equips = this.GetEquipments();
            if (equips != null)
            {
                equips.HandWeapons.DeactiaveAllEquipments();
            }
        }
    }
    /// <summary>
    /// A dead enemy never shows the stars.
    /// </summary>
    public void DizzyStarVisible(bool open)
    {
        if(this._dizzyStarEffect == null)
        {
            return;
        }

        if (this.IsDead)
        {
            this._dizzyStarEffect.SetActive(false);
            return;
        }

        this._dizzyStarEffect.SetActive(open);
    }

    /// <summary>
    /// Shows the weapon for the current state and picks the controller: the default one at
    /// ArmedState 0 and the weapon one otherwise, for SMALL, MEDIUM and LARGE. Other types keep
    /// their controller.
    /// </summary>
    public void CheckSpecialEquipments()
    {
        EnemyEquipments equips = this.GetEquipments();

        if (equips != null)
        {
            equips.HandWeapons.DeactiaveAllEquipments();

            ParameterDescription Param = HamsterdamParameter.Instance.UsingParam;
            eEnemyEquipmentType weaponType = EnemyDataMgr.Instance.GetCurrentWeaponEquipmentType(this);
            GameObject currentEqu = equips.HandWeapons.ActiveEquipment(weaponType);

            if (this.EnemyType == eEnemyType.SMALL)
            {
                this.AM.runtimeAnimatorController = this.ArmedState == 0 ?
                   Param.SMLParam.DefaultAniController :
                   Param.SMLParam.WeaponAniController;
            }

            if (this.EnemyType == eEnemyType.MEDIUM)
            {
                this.AM.runtimeAnimatorController = this.ArmedState == 0 ?
                    Param.MEDParam.DefaultAniController :
                    Param.MEDParam.WeaponAniController;
            }

            if (this.EnemyType == eEnemyType.LARGE)
            {
                this.AM.runtimeAnimatorController = this.ArmedState == 0 ?
                 Param.LRGParam.DefaultAniController :
                 Param.LRGParam.WeaponAniController;
            }
        }
    }

    /// <summary>
    /// Scales a damage value for a leveled enemy of CheckType. LARGE multiplies by SpecialAbility
    /// (10 × 0.5 = 5), but when the player's AdditionalDamageToArmor is above 0 it replaces that
    /// with the unscaled value × buff (10 × 1.5 = 15). MEDIUM multiplies by SpecialAbility. Results
    /// are truncated, and SMALL and other types have no case, so their value passes through
    /// unchanged.
    /// </summary>
    public void SpecialAbilityCheck(eEnemyType CheckType, ref int value)
    {
        if (this.EnemyType != CheckType)
        {
            return;
        }

        if (this.CurrentLevel > 0)
        {
            switch (this.EnemyType)
            {
                case eEnemyType.LARGE:
                    int originalValue = value;
                    float dmgBuff = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].SpecialAbility;
                    value = (int)(dmgBuff * value);

                    if (PlayerCtrlPhase4.Instance.AdditionalDamageToArmor > 0.0f)
                    {
                        value = (int)(originalValue * PlayerCtrlPhase4.Instance.AdditionalDamageToArmor);
                    }
                    break;
                case eEnemyType.MEDIUM:
                    float dmgCutDown = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].SpecialAbility;
                    value = (int)(dmgCutDown * value);
                    break;
            }
        }
    }

    /// <summary>
    /// Deals one 5-damage tick now, then further ticks 1 s apart. The count passed to the delay
    /// call is floor(ComboDealsDoTBuff), at least 0, so a buff of 2.7 gives 2.
    /// </summary>
    public void GetDotItemEffect()
    {
        DoDotEffect();
        int DotEffectTimes = Mathf.Max(Mathf.FloorToInt(PlayerCtrlPhase4.Instance.ComboDealsDoTBuff), 0);
        HamsterdamExtensions.RemoveDelayCall(this, this.DoDotEffect);
        HamsterdamExtensions.SetDelayCall(this, 1.0f, this.DoDotEffect, DotEffectTimes);
    }

    /// <summary>
    /// Deals 5 damage, capped to leave 1 HP: NowHP 3 takes 2, and NowHP below 1 takes 0, so damage
    /// over time never kills.
    /// </summary>
    private void DoDotEffect()
    {
        float HPChangeValue = 5;

        if (HPChangeValue > this.EnemyHPCtrl.NowHP)
        {
            HPChangeValue = this.EnemyHPCtrl.NowHP - 1;
            HPChangeValue = (HPChangeValue < 0) ? 0 : HPChangeValue;
        }

        this.EnemyHPCtrl.ReduceHP(HPChangeValue, 0f);
    }

    // Test for minigame settling & MedalMenu update
    private void KillJailProcess()
    {
        // Bumps the runner catch count, updates the cage-key UI and spawns its icon from the
        // head's position.
        SceneMenuMgr.Instance.testNewRunner_CatchCount += 1;
        UICageKeyCount.Get().CurrentKeyCount = SceneMenuMgr.Instance.testNewRunner_CatchCount;
        UICageKeyCount.Get().UpdateView();
        UICageKeyCount.Get().SpawnIconToCageUI(this.RigDictionary.FindRigTransformByName("Head").position);
    }

    /// <summary>
    /// Hooks controller input for the slot this enemy holds. The enemy in A gets the gamepad A
    /// event plus the in-A motion handler placed first on move-left; B1 (arrEnemy[0]) gets
    /// move-left, B2 move-up, and B3 both move-up and move-right. Motion hooks are removed before
    /// being added, so each appears once, and ActivateColliderButtons clears the gamepad hooks
    /// before calling this.
    /// </summary>
    private void RegistControllerEvent()
    {
        if (this == PrototypePhase4Manager.Instance.CurrentEnemyInA)
        {
            GamepadController.OnCounterEnemyA += ControllerCounterMe;
            MotionController.Get().LeftJoyConMoveLeftEvent -= ControllerCounterMeInA;
            MotionController.Get().LeftJoyConMoveLeftEvent = new System.Action(ControllerCounterMeInA) + MotionController.Get().LeftJoyConMoveLeftEvent;
        }
        else if (this == PrototypePhase4Manager.Instance.arrEnemy[0])
        {
            GamepadController.OnCounterEnemyB1 += ControllerCounterMe;
            MotionController.Get().LeftJoyConMoveLeftEvent -= ControllerCounterMe;
            MotionController.Get().LeftJoyConMoveLeftEvent += ControllerCounterMe;

        }
        else if (this == PrototypePhase4Manager.Instance.arrEnemy[1])
        {
            GamepadController.OnCounterEnemyB2 += ControllerCounterMe;
            MotionController.Get().LeftJoyConMoveUpEvent -= ControllerCounterMe;
            MotionController.Get().LeftJoyConMoveUpEvent += ControllerCounterMe;
        }
        else if (this == PrototypePhase4Manager.Instance.arrEnemy[2])
        {
            GamepadController.OnCounterEnemyB3 += ControllerCounterMe;
            MotionController.Get().LeftJoyConMoveUpEvent -= ControllerCounterMe;
            MotionController.Get().LeftJoyConMoveRightEvent -= ControllerCounterMe;
            MotionController.Get().LeftJoyConMoveUpEvent += ControllerCounterMe;
            MotionController.Get().LeftJoyConMoveRightEvent += ControllerCounterMe;
        }
    }

    /// <summary>
    /// Removes every hook any slot could have added, whatever slot the enemy holds now.
    /// </summary>
    private void ClearControllerEvent()
    {
        GamepadController.OnCounterEnemyA -= ControllerCounterMe;
        GamepadController.OnCounterEnemyB1 -= ControllerCounterMe;
        GamepadController.OnCounterEnemyB2 -= ControllerCounterMe;
        GamepadController.OnCounterEnemyB3 -= ControllerCounterMe;

        MotionController.Get().LeftJoyConMoveLeftEvent -= ControllerCounterMeInA;
        MotionController.Get().LeftJoyConMoveLeftEvent -= ControllerCounterMe;
        MotionController.Get().LeftJoyConMoveRightEvent -= ControllerCounterMe;
        MotionController.Get().LeftJoyConMoveUpEvent -= ControllerCounterMe;
        MotionController.Get().LeftJoyConMoveDownEvent -= ControllerCounterMe;
    }

    /// <summary>
    /// Applies this enemy's hit to the player according to the attack type. Each multiplier
    /// truncates to int in turn: 10 × 1.5 = 15, then × 0.8 = 12. A regular attack marked FailAttack
    /// deals nothing, a special attack hurts only while SpecialGetHitCount is 0, and a TIA hit also
    /// fails the no-miss bonus objective.
    /// </summary>
    public void DoReducePimmHpProcess()
    {
        int damageValue = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].NormalDmg;

        switch (this._currentAttackType)
        {
            case eEnemyAttackType.REGULAR_ATTACK_A:
            case eEnemyAttackType.REGULAR_ATTACK_B:
            default:
                if (this._animator.GetBool(HashIDs.FailAttack))
                {
                    return;
                }

                // 因應小兵武器調整傷害
                SpecialAbilityCheck(eEnemyType.SMALL, ref damageValue);

                if (PlayerCtrlPhase4.Instance.MoreDamageForSlowWindup > 0.0f)
                {
                    damageValue = (int)(damageValue * PlayerCtrlPhase4.Instance.MoreDamageForSlowWindup);
                }

                if (PlayerCtrlPhase4.Instance.ReduceDamageFromRegularATKBuff > 0.0f)
                {
                    damageValue = (int)(damageValue * PlayerCtrlPhase4.Instance.ReduceDamageFromRegularATKBuff);
                }

                if (PlayerCtrlPhase4.Instance.EffectAllDamageBuff > 0.0f)
                {
                    damageValue = (int)(damageValue * PlayerCtrlPhase4.Instance.EffectAllDamageBuff);
                }

                // TEMP FIX for tutorial
                if (StageDataMgr.Instance.NowStageID == "StageTut2-1_1")
                {
                    // This tutorial stage sets regular damage to 0.
                    damageValue = 0;
                }

                PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(damageValue);
                break;

            case eEnemyAttackType.SPECIAL_ATTACK:
                if (this.SpecialGetHitCount == 0)
                {
                    damageValue = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].SpecialDmg;
                    if (PlayerCtrlPhase4.Instance.EffectAllDamageBuff > 0.0f)
                    {
                        damageValue = (int)(damageValue * PlayerCtrlPhase4.Instance.EffectAllDamageBuff);
                    }

                    SpecialAbilityCheck(eEnemyType.SMALL, ref damageValue);
                    PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(damageValue);
                }
                break;

            case eEnemyAttackType.TIMED_INPUT_ATTACK:
                damageValue = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].TIADmg;
                SpecialAbilityCheck(eEnemyType.SMALL, ref damageValue);
                if (PlayerCtrlPhase4.Instance.ReduceTIADamage > 0.0f)
                {
                    damageValue = (int)(damageValue * PlayerCtrlPhase4.Instance.ReduceTIADamage);
                }

                if (PlayerCtrlPhase4.Instance.SlowerTIAButMoreDmg > 0.0f)
                {
                    damageValue = (int)(damageValue * PlayerCtrlPhase4.Instance.SlowerTIAButMoreDmg);
                }

                if (PlayerCtrlPhase4.Instance.EffectAllDamageBuff > 0.0f)
                {
                    damageValue = (int)(damageValue * PlayerCtrlPhase4.Instance.EffectAllDamageBuff);
                }

                // The test flag overrides all the TIA multipliers with twice the special damage.
                if (SceneMenuMgr.Instance.TestFocusPCOnArmorEnemy)
                    damageValue = EnemyDataMgr.Instance.dic_EnemyData[this.EnemyID].SpecialDmg * 2;

                PlayerCtrlPhase4.Instance.PimmHPCtrl.ReduceHP(damageValue);

                // bonus objective checker
                CheckBonusObjctive_NoMissTIA_EquipItemNoMissTIA();
                break;
        }
    }

    /// <summary>
    /// Clears the no-miss-TIA bonus when this enemy's TIA hits. A NO_MISS_TIA objective with
    /// threshold "x" fails for any enemy, and "lrg", "med" or "sml" only for that size; the loop
    /// stops at the first NO_MISS_TIA. An EQUIP_ITEM_NO_MISS_TIA objective fails for any enemy.
    /// </summary>
    void CheckBonusObjctive_NoMissTIA_EquipItemNoMissTIA()
    {
        if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.TEST_ANIMATION)
        {
            return;
        }

        if (StageDataMgr.Instance.CurrentPlayStage == null)
        {
            return;
        }

        for (int i = 0; i < StageDataMgr.Instance.CurrentPlayStage.Stage.arrBonusObjective.Count; ++i)
        {
            CHALLENGE_TYPE tmpType = StageDataMgr.Instance.CurrentPlayStage.Stage.arrBonusObjective[i];
            string tmpThreshold = StageDataMgr.Instance.CurrentPlayStage.Stage.BonusObjectiveThreshold[i];

            if (tmpType == CHALLENGE_TYPE.NO_MISS_TIA)
            {
                // The "x" test runs before lower-casing, so only a lower-case "x" matches it.
                if (tmpThreshold == "x")
                {
                    PrototypePhase4Manager.Instance.NoMissTIA = false;
                }
                else
                {
                    switch (tmpThreshold.ToLower())
                    {
                        case "lrg": if (this.EnemyType == eEnemyType.LARGE)
                            {
                                PrototypePhase4Manager.Instance.NoMissTIA = false;
                            }
                            break;
                        case "med": if (this.EnemyType == eEnemyType.MEDIUM)
                            {
                                PrototypePhase4Manager.Instance.NoMissTIA = false;
                            }
                            break;
                        case "sml": if (this.EnemyType == eEnemyType.SMALL)
                            {
                                PrototypePhase4Manager.Instance.NoMissTIA = false;
                            }
                            break;
                    }
                }

                break;
            }
            else if (tmpType == CHALLENGE_TYPE.EQUIP_ITEM_NO_MISS_TIA)
            {
                PrototypePhase4Manager.Instance.NoMissTIA = false;
            }
        }
    }

    /// <summary>
    /// Counts KOs on this enemy and keeps the manager's record at the highest count any enemy has
    /// reached.
    /// </summary>
    public void AddGetKOsCount()
    {
        this.getKOsCount += 1;
        if (this.getKOsCount > PrototypePhase4Manager.Instance.KOsOnSameEnemyCount)
        {
            PrototypePhase4Manager.Instance.KOsOnSameEnemyCount = this.getKOsCount;
        }
    }

    /// <summary>
    /// Same record-keeping for regular big hits; the two methods after it do the same for perfect
    /// and charged big hits.
    /// </summary>
    public void AddGetRegularBigHitCount()
    {
        this.getRegularBigHitCount += 1;
        if (this.getRegularBigHitCount > PrototypePhase4Manager.Instance.RegularBigHitOnSameEnemyCount)
        {
            PrototypePhase4Manager.Instance.RegularBigHitOnSameEnemyCount = this.getRegularBigHitCount;
        }
    }

    public void AddGetPerfectBigHitCount()
    {
        this.getPerfectBigHitCount += 1;
        if (this.getPerfectBigHitCount > PrototypePhase4Manager.Instance.PerfectBigHitOnSameEnemyCount)
        {
            PrototypePhase4Manager.Instance.PerfectBigHitOnSameEnemyCount = this.getPerfectBigHitCount;
        }
    }

    public void AddGetChargesBigHitCount()
    {
        this.getChargesBigHitCount += 1;
        if (this.getChargesBigHitCount > PrototypePhase4Manager.Instance.ChargesBigHitOnSameEnemyCount)
        {
            PrototypePhase4Manager.Instance.ChargesBigHitOnSameEnemyCount = this.getChargesBigHitCount;
        }
    }
    #endregion
}
