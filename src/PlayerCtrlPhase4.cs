/*
 * Runs the player character during a phase-4 fight. It passes combat calls from enemies and the UI
 * to handlers through public Action events, holds buff values that other systems read, runs the
 * charge-attack timer, debuffs and invincibility blinking, and plays the fighter entry and exit
 * sequences. Awake registers the static Instance and caches components; Start scales HP and damage
 * from HamsterdamParameter and puts the charging particles on the left hand. Debuffs are bit flags
 * in _debuffStatus: GetPoison sets one, schedules its removal with a delayed call or a coroutine,
 * and adds a head particle plus a material effect that takes turns with the others. Regular
 * attacks pick an animation index, add bonus points and use CheckIsTheLastHit to start the
 * slow-motion finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using JetBrains.Annotations;
using Ellerel.UI.CustomStructure;
using Ellerel.UI;
using Ellerel.CustomCamera;
using Ellerel.Utility;
using VacuumShaders.CurvedWorld;
using Ellerel.Utility.CustomStructure;
using System.Linq;
using System.Collections;

public class PlayerCtrlPhase4 : BaseCharacterCtrl
{
    /// <summary>
    /// Invoked through TryInvoke 0.3 s after the entry count-down finishes, as the last step of the
    /// entry sequence started by DoFighterEntry or DoFighterCountDown.
    /// </summary>
    public System.Action OnFighterEntryComplete;
    /// <summary>
    /// Switches the state machine by type. While the machine is in PimExecution, CheckIsTheLastHit
    /// never reports a last hit.
    /// </summary>
    public void EnterPimExecution() { _charStateMachine.SetState(typeof(Character.State.Pim.PimExecution)); }
    /// <summary>
    /// Each event below is raised by the public method of the matching name, and only when at least
    /// one handler is attached. The class does not react to them itself, so the behaviour lives
    /// with the subscribers.
    /// </summary>
    public System.Action<GameObject> FaceTargetEvent;
    public System.Action<EnemyCtrlPhase4, GameObject> ExecutionEvent;
    public System.Action<EnemyCtrlPhase4> ThrowBEvent;
    public System.Action<EnemyCtrlPhase4> MultiThrowBEvent;
    public System.Action<EnemyCtrlPhase4> ParryAEvent;
    public System.Action<EnemyCtrlPhase4> TryEnterPimPushAndCounterStateEvent;
    public System.Action<EnemyCtrlPhase4> KickProjectileEvent;
    public System.Action<EnemyCtrlPhase4, ePimmGetHitType> GetHitEvent;
    public System.Action TimedInputFailedEvent;
    public System.Action TimedInputSuccessEvent;
    public System.Action<BaseIAWidget> TimedInputProgressSuccessEvent;
    public System.Action<string> ChangeStateEvent;
    public System.Action TransitionEndAnimEvent;
    public System.Action<AnimationEvent> EnemyGetPushAndCounterAnimEvent;
    public System.Action<AnimationEvent> EnemySpecialGetHitAnimEvent;
    public System.Action<AnimationEvent> EnemyGetPushAndCounter_EndAnimEvent;
    public System.Action<eDebuffType> GetPoisonEvent;

    /// <summary>
    /// IsTouchedGround compares this transform's world Y with 3.0, which decides between the intro
    /// and regular attack sequences when REGULAR_ATTACK_CHOICE is 4.
    /// </summary>
    [SerializeField]
    Transform _groundedRef;
    /// <summary>
    /// Put back onto the Animator whenever PrototypePhase4Strategy raises its enter event,
    /// replacing any controller swapped in meanwhile.
    /// </summary>
    [SerializeField]
    RuntimeAnimatorController defaultAnimatorController;

    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance wins. Many methods below reach
    /// buffs and HP through Instance rather than this.
    /// </summary>
    public static PlayerCtrlPhase4 Instance { get; private set; }

    /// <summary>
    /// SetParam sets the max HP before Start calls InitHP, and the UI life meter is kept in step
    /// with NowHP after every heal in this class.
    /// </summary>
    public HPCtrl PimmHPCtrl;

    /// <summary>
    /// Multiplies the parameter HP in SetParam, and the int cast truncates: PimmHP 100 with buff
    /// 1.25 gives max HP 125, and with 1.255 it still gives 125.
    /// </summary>
    public float HPItemBuff = 1.0f;
    /// <summary>
    /// Recomputed by SetParam from PimmAttackDamage × AttackDamageBuff, so changing
    /// AttackDamageBuff has no effect until SetParam runs again.
    /// </summary>
    public int PimmAttackDamage;
    public float AttackDamageBuff = 1.0f;
    public int PimmPerfectAttackDamage;
    public float PerfectAttackDamageBuff = 1.0f;
    public int PimmPushAndCounterDamage;
    /// <summary>
    /// When above zero, DoRegularAttack heals by this amount on each perfect attack. While
    /// HEAL_ABSORB is active the amount is scaled by HealAbsorbStrength as a percentage.
    /// </summary>
    public float PerfectAttackRegenHPBuff;       //Endura buff

    public float TIASuccessRegenHPBuff;           //assurance buff

    public float PerfectTIARegenHPBuff;             //immersion buff

    public int PerfectTIAGetKOPointsBuff;           //finesse buff

    public float MoreKOPointsPerActionBuff;      //expenditure buff

    public float RegenHPByKO;                        //Reclaimed health buff
    public float ReduceTIADamage;                  //limited damage buff
    public float ReduceDamageFromRegularATKBuff;  //resort to violence buff
    public float EffectAllDamageBuff;                 //mind negation buff
    public float ReduceDmgFromBlockingPushBuff;   //brace buff
    public float ReduceDmgFromBossAndBombBuff;    //cognizant buff

    public float SlowerTIAButMoreDmg;               //burgeoning buff
    public float FlourishRegenHPBuff;                //invigoration buff
    public int FlourishExecutionPointBuff;          //drive buff
    public bool EnablePushAndCounter;               //willingness buff
    public bool EnableExecutionForPerfectTIA;       //fervor buff

    public bool WaitingForExecutionByPerfectTIA;

    public bool EnablePerfectTIAIncreaseDamage;    //vigilance buff

    public bool EnableExecutionAddtionalEnemies;    //forceful interjection buff
    int _continuousExecutionCount;
    public int ContinuousExecutionCount { get { return _continuousExecutionCount; } set { _continuousExecutionCount = value; } }
    public int ContinuousExecutionTarget;            //continous merge execution

    public bool ShortenTIASequence;                 //involvement buff
    public float SlowerEnemyWindup;                //surging buff
    public float MoreDamageForSlowWindup;        //unassailable buff

    public float AdditionalDamageToArmor;           //despotism buff

    /// <summary>
    /// This flag and the other Immunity flags make GetPoison return before anything happens for the
    /// matching debuff type.
    /// </summary>
    public bool ImmunityDrunk;                    //mind wavelength merge buff

    public bool ImmunityFear;                     //swagger merge buff

    public bool ImmunityBlind;                     //lookaway merge buff

    /// <summary>
    /// Read in ResetExecutionProcess to decide whether the second execution button and CanExecution
    /// survive a reset.
    /// </summary>
    public bool Enable2ndExecution;                 //Specialist buff

    public bool GoodieBagsItemBuff;                //comfort food buff

    public bool GoodieBagsStayLonger;              //Acclimated merge buff

    public bool NoGoodieBags;                        //wake-up Siren buff

    public bool LongerRearmTimeBuff;               //Tenacity buff

    public float ComboRegenHPBuff;                //Unprecedented buff
    public int ComboRegenHPBuff_Count;           //Unprecedented merge buff

    public int ComboGetKOPointsBuff;                //Unprecedented merge buff
    public int ComboGetKOPointsBuff_Count;       //ClimateContondrum merge buff2

    public float ComboDealsDoTBuff;                //ClimateContondrum merge buff

    public int CombDealsDoTBuff_Count;            //weatheredEscape merge buff
    public bool Immunity_HEAL_ABSORB;             //DF merge buff

    public bool Immunity_KO_ABSORB;                //DF merge buff2
    /// <summary>
    /// Set by StartCountingComplete once AlwaysDOT has applied its long DOT, so that DOT cannot be
    /// replaced afterwards.
    /// </summary>
    public bool Immunity_DOT;

    /// <summary>
    /// GetPoison halves the duration when this is set: a 6 s debuff lasts 3 s. DRUNK and SCARED are
    /// not affected, because their lengths come from parameters.
    /// </summary>
    public bool StatusEffectLessTimeBuff;        //clarity buff

    /// <summary>
    /// At the end of the count-down, StartCountingComplete applies DOT with strength 1 for 3000 s.
    /// </summary>
    public bool AlwaysDOT;                          //slow burn buff

    public bool EnemyLessWeapon;                    //forewarning buff

    /// <summary>
    /// CheckIsTheLastHit adds 10 to its predicted damage only when this equals exactly 3; other
    /// values add nothing.
    /// </summary>
    public int JCSetBuff;               //PimmAttack+10

    /// <summary>
    /// The Animator found in the children during Awake. It is null before Awake runs.
    /// </summary>
    public Animator AM { get { return _animator; } }

    /** Charging system ----*/
    public float ChargeTimer { get { return _chargeTimer; } set { _chargeTimer = value; } }
    /// <summary>
    /// Update adds to this only while charging. It is never reset here, so callers must clear it
    /// through ChargeTimer before a new charge.
    /// </summary>
    private float _chargeTimer = 0f;

    public bool IsDoingLastHitSlowMotion { get { return _isDoingLastHitSlowMotion; } set { _isDoingLastHitSlowMotion = value; } }
    /// <summary>
    /// Set true when LastHitSlowMotion starts. Only the property setter sets it back to false.
    /// </summary>
    private bool _isDoingLastHitSlowMotion = false;

    public GameObject ChargingEffect_Init { get { return ChargingParticle_Init; } set { ChargingParticle_Init = value; } }
    /// <summary>
    /// InitAllChargingParticle replaces whatever is serialized here with a fresh clone of the
    /// parameter prefab, so an inspector value does not survive Start.
    /// </summary>
    [SerializeField]
    GameObject ChargingParticle_Init;

    public GameObject ChargingEffect_Charging { get { return ChargingParticle_Charging; } set { ChargingParticle_Charging = value; } }
    [SerializeField]
    GameObject ChargingParticle_Charging;

    public GameObject ChargingEffect_Full { get { return ChargingParticle_Full; } set { ChargingParticle_Full = value; } }
    [SerializeField]
    GameObject ChargingParticle_Full;

    /// <summary>
    /// Counts whole seconds of the DRUNK coroutine DoTEffect. It is reset to 0 each time DRUNK is
    /// applied.
    /// </summary>
    float DotEffectTime;
    /// <summary>
    /// Interval between DoBlink toggles. At 0.03 s the costume flips about 33 times a second while
    /// invincible.
    /// </summary>
    float _accuBlinkingDelayTime = 0.03f;


    /// <summary>
    /// Caches components that later methods use without null checks. The static strategy event
    /// subscription made here must be undone in OnDestroy, or the static event would keep calling a
    /// destroyed object.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        _animator = GetComponentInChildren<Animator>();
        _costumeCtrl = GetComponent<CostumeCtrl>();
        _debuffParticles = new Dictionary<eDebuffType, GameObject>();
        _charStateMachine = GetComponent<CharacterStateMachine>();
        _rigDictionary = GetComponentInChildren<RigDictionary>();

        PrototypePhase4Strategy.OnEnterPrototypePhase4StrategyEvent += OnEnterPrototypePhase4StrategyHandler;
    }

    void OnEnterPrototypePhase4StrategyHandler()
    {
        AM.runtimeAnimatorController = defaultAnimatorController;
    }

    /// <summary>
    /// SetParam runs before InitHP so that InitHP sees the buffed max HP. InitAllChargingParticle
    /// depends on AM, which Awake has already cached.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        SetParam();
        PimmHPCtrl.InitHP();
        InitAllChargingParticle();

        if (SceneMenuMgr.Instance.ProgressPrototype)
        {
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Mirrors the subscription made in Awake.
        PrototypePhase4Strategy.OnEnterPrototypePhase4StrategyEvent -= OnEnterPrototypePhase4StrategyHandler;
    }

    /// <summary>
    /// Reads the active parameter set. Each product is truncated to int: PimmAttackDamage 25 with
    /// AttackDamageBuff 1.1 gives 27. Push-and-counter damage uses the same AttackDamageBuff.
    /// </summary>
    public void SetParam()
    {
        PimmHPCtrl.SetMaxHP((int)(HamsterdamParameter.Instance.UsingParam.PimmHP * HPItemBuff));
        UILifeMeter.Instance.MaxHP = PimmHPCtrl.MaxHP;
        PimmAttackDamage = (int)(HamsterdamParameter.Instance.UsingParam.PimmAttackDamage * AttackDamageBuff);
        PimmPushAndCounterDamage = (int)(HamsterdamParameter.Instance.UsingParam.PimmPushAndCounterDamage * AttackDamageBuff);
    }

    /// <summary>
    /// Clones the three charging prefabs and parents them to the "LeftHand" rig transform, which
    /// must exist in a RigDictionary on the Animator's object. Each clone gets zero local position,
    /// a -90° X rotation and unit scale, and all three start inactive.
    /// </summary>
    void InitAllChargingParticle()
    {
        RigDictionary trAnim = AM.GetComponent<RigDictionary>();
        Transform trHand = trAnim.FindRigTransformByName("LeftHand");



        ChargingEffect_Init = UnityEngine.Object.Instantiate<GameObject>(HamsterdamParameter.Instance.UsingParam.ChargingEffect_Init);
        ChargingEffect_Init.transform.SetParent(trHand);
        ChargingEffect_Init.transform.localPosition = Vector3.zero;
        ChargingEffect_Init.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 0, 0));
        ChargingEffect_Init.transform.localScale = new Vector3(1f, 1f, 1f);

        ChargingEffect_Charging = UnityEngine.Object.Instantiate<GameObject>(HamsterdamParameter.Instance.UsingParam.ChargingEffect_Charging);
        ChargingEffect_Charging.transform.SetParent(trHand);
        ChargingEffect_Charging.transform.localPosition = Vector3.zero;
        ChargingEffect_Charging.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 0, 0));
        ChargingEffect_Charging.transform.localScale = new Vector3(1f, 1f, 1f);

        ChargingEffect_Full = UnityEngine.Object.Instantiate<GameObject>(HamsterdamParameter.Instance.UsingParam.ChargingEffect_Full);
        ChargingEffect_Full.transform.SetParent(trHand);
        ChargingEffect_Full.transform.localPosition = Vector3.zero;
        ChargingEffect_Full.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 0, 0));
        ChargingEffect_Full.transform.localScale = new Vector3(1f, 1f, 1f);

        ChargingEffect_Init.SetActive(false);
        ChargingEffect_Charging.SetActive(false);
        ChargingEffect_Full.SetActive(false);
    }

    /// <summary>
    /// Cancels any delayed hide left by DisableChargingParticleDuringAttack first, otherwise that
    /// timer could switch off the Init effect of the new charge. Then Init and Charging are shown
    /// and Full stays hidden.
    /// </summary>
    public void ActiveStartChargingEffect()
    {
        this.RemoveDelayCall(DisableInitAndFullChargedEffect);
        DisableInitAndFullChargedEffect();
        ChargingEffect_Init.SetActive(true);
        ChargingEffect_Charging.SetActive(true);
    }

    /// <summary>
    /// Hides all three effects at once and puts Charging back to unit scale for the next charge.
    /// </summary>
    public void DisableChargingParticle()
    {
        ChargingEffect_Charging.SetActive(false);
        ChargingEffect_Charging.transform.localScale = new Vector3(1f, 1f, 1f);
        DisableInitAndFullChargedEffect();
    }

    /// <summary>
    /// Hides Charging at once but leaves Init and Full visible for 2 s. Removing the pending call
    /// first means repeated attacks restart the 2 s window instead of stacking hides.
    /// </summary>
    public void DisableChargingParticleDuringAttack()
    {
        ChargingEffect_Charging.SetActive(false);
        ChargingEffect_Charging.transform.localScale = new Vector3(1f, 1f, 1f);
        this.RemoveDelayCall(DisableInitAndFullChargedEffect);
        this.SetDelayCall(2f, DisableInitAndFullChargedEffect);
    }

    void DisableInitAndFullChargedEffect()
    {
        ChargingEffect_Init.SetActive(false);
        ChargingEffect_Full.SetActive(false);
    }

    /// <summary>
    /// The charge logic runs only while both the TestBlockingState menu flag and IsCharging are
    /// true. Two thresholds move the animator from charging to full charge, and the animator bools
    /// make each step fire once.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (SceneMenuMgr.Instance.TestBlockingState && IsCharging)
        {
            _chargeTimer += Time.deltaTime;

            // The ToCharging bool stops this step from repeating. With thresholds of 0.5 and 1.5,
            // charging starts when the timer passes 0.5 s.
            if (_chargeTimer >= HamsterdamParameter.Instance.UsingParam.PimmChargeAtkThreshold_Medium
                && AM.GetBool(HashIDs.ToCharging) == false)
            {
				ChainMgrPhase4.Instance.ChainTimeOutDisable ();
                AM.SetTrigger(HashIDs.ChargingTrigger);
                AM.SetBool(HashIDs.ToCharging, true);
                AM.SetBool(HashIDs.ToChargeAttack, false);
            }

            // Requires ToCharging to be set already. A single long frame that crosses both
            // thresholds triggers both steps in that frame, because the first block sets
            // ToCharging before this check.
            if (_chargeTimer >= HamsterdamParameter.Instance.UsingParam.PimmChargeAtkThreshold_Full
                && AM.GetBool(HashIDs.ToCharging) == true
                && AM.GetBool(HashIDs.ToFullCharged) == false)
            {
                AM.SetBool(HashIDs.ToFullCharged, true);
            }
        }


    }

    /// <summary>
    /// Set and cleared by LockRegularAttack and UnlockRegularAttack. DoRegularAttack does not check
    /// it itself; callers read IsRegularAttackLocked.
    /// </summary>
    bool _isAttackLock;
    /// <summary>
    /// Set by EnableInvincible and cleared by DisableInvincible. DoBlink stops rescheduling itself
    /// once this is false.
    /// </summary>
    bool _isInvincible;
    bool isPerfectAttackTiming = false;

    bool isAbleToDodgeProjectile = false;

    internal CharacterStateMachine CharacterStateMachine { get { return _charStateMachine; } }

    CharacterStateMachine _charStateMachine;
    Animator _entryScooterAnimator;
    RigDictionary _rigDictionary;
    CostumeCtrl _costumeCtrl;
    BaseIAWidget _currentRunningIAWidget;

    /// <summary>
    /// Position in REGULAR_ATTACK_SEQUENCE, shared by attack choices 3 and 4, so switching choice
    /// continues the cycle instead of restarting it.
    /// </summary>
    int _currentAttackIndex;
    int _currentIntroAttackIndex;
    public bool IsCharging;

    /// <summary>
    /// The order in which the material-effect and idle-animation cycles visit active debuffs.
    /// Debuffs are flags, so several can be active at once.
    /// </summary>
    static readonly eDebuffType[] DEBUFF_ORDER = new eDebuffType[]
    {
        eDebuffType.BLINDED,
        eDebuffType.DOT,
        eDebuffType.DRUNK,
        eDebuffType.HEAL_ABSORB,
        eDebuffType.KO_ABSORB,
        eDebuffType.SCARED
    };

    IDictionary<eDebuffType, GameObject> _debuffParticles;
    /// <summary>
    /// Bit flags of the active debuffs. NONE means no bits are set, and HasDebuff tests a single
    /// bit.
    /// </summary>
    eDebuffType _debuffStatus;
    /// <summary>
    /// These strengths are set by GetPoison. HealAbsorbStrength is used as a percentage: a 5 HP
    /// heal at strength 40 becomes 2 HP. _dotStrength is the HP removed on each DOT tick.
    /// </summary>
    float _koAbsorbStrength;
    float _healAbsorbStrength;
    float _dotStrength;
    /// <summary>
    /// Round-robin cursors that start at 0. The first call increments before testing, so the first
    /// pass checks DOT at index 1 first and BLINDED at index 0 last.
    /// </summary>
    int _curDebuffMEIndex;
    int _curDebuffIdleIndex;

    /// <summary>
    /// Values written to the AttackType animator parameter. With choice 3 the last entry is
    /// replaced by a random 8 or 9.
    /// </summary>
    static int[] REGULAR_ATTACK_SEQUENCE = new int[]
    {
        0, 1, 2, 3, 4, 5
    };

    /// <summary>
    /// Used instead of the regular sequence when choice 4 is active and the player is on the
    /// ground, alternating 9 and 10.
    /// </summary>
    static int[] INTRO_ATTACK_SEQUENCE = new int[]
    {
        9, 10
    };

    public CostumeCtrl CostumeCtrl { get { return _costumeCtrl; } }
    public float KoAbsorbStrength { get { return _koAbsorbStrength; } }
    public float HealAbsorbStrength { get { return _healAbsorbStrength; } }
    public bool IsInvincible { get { return _isInvincible; } }
    public bool IsPerfectAttackTiming { get { return isPerfectAttackTiming; } set { isPerfectAttackTiming = value; } }
    public bool IsAbleToDodgeProjectile { get { return isAbleToDodgeProjectile; } set { isAbleToDodgeProjectile = value; } }
    public void FaceTarget(GameObject target)
    {
        if (FaceTargetEvent != null)
        {
            FaceTargetEvent(target);
        }
    }

    /// <summary>
    /// Hits after the game has ended are dropped. Otherwise NeverGetHit is cleared even when no
    /// handler is attached.
    /// </summary>
    public void GetHit(EnemyCtrlPhase4 enemy, ePimmGetHitType eGetHitType)
    {
        if (PrototypePhase4Manager.Instance.IsGameEnd)
        {
            return;
        }

        PrototypePhase4Manager.Instance.NeverGetHit = false;

        if (GetHitEvent != null)
        {
            GetHitEvent(enemy, eGetHitType);
        }
    }

    public System.Action GetCrashEvent;

    public void GetCrash()
    {
        if (GetCrashEvent != null)
        {
            GetCrashEvent();
        }
    }

    public void ThrowB(EnemyCtrlPhase4 enemy)
    {
        if (ThrowBEvent != null)
        {
            ThrowBEvent(enemy);
        }
        PlayerIdleTimer();
    }

    public void MultiThrowB(EnemyCtrlPhase4 enemy)
    {
        if (MultiThrowBEvent != null)
        {
            MultiThrowBEvent(enemy);
        }
        PlayerIdleTimer();
    }

    /// <summary>
    /// The last-hit check runs only when a handler is attached. If the counter would finish the
    /// sole enemy, the camera zooms, HP is locked and the enemy's pending DoIdle trigger is cleared
    /// before the event is raised. CheckIsTheLastHit has already marked the enemy and sent it to
    /// idle.
    /// </summary>
    public void ParryA(EnemyCtrlPhase4 enemy)
    {
        if (ParryAEvent != null)
        {
            if (CheckIsTheLastHit(eExecutionPointType.REGULAR_COUNTER))
            {
                ParryAFightExitProcess();
                PimmHPCtrl.Lock();
                enemy.AM.ResetTrigger(HashIDs.DoIdle);
            }

            ParryAEvent(enemy);
        }
        PlayerIdleTimer();
    }

    /// <summary>
    /// The zoom starts at once and the slow motion follows 0.5 s later.
    /// </summary>
    void ParryAFightExitProcess()
    {
        DynamicZoomIn();
        this.SetDelayCall(0.5f, LastHitSlowMotion);
    }

    public void TryEnterPimPushAndCounterState(EnemyCtrlPhase4 enemy)
    {
        if (TryEnterPimPushAndCounterStateEvent != null)
        {
            TryEnterPimPushAndCounterStateEvent(enemy);
        }
        PlayerIdleTimer();
    }

    public void KickProjectile(EnemyCtrlPhase4 enemy)
    {
        if (KickProjectileEvent != null)
        {
            KickProjectileEvent(enemy);
        }
    }

    /// <summary>
    /// Stops the idle wind-up coroutine before the execution event, so an enemy does not wind up
    /// during the execution.
    /// </summary>
    public void Execution(EnemyCtrlPhase4 enemy, GameObject ExecutionIcon = null)
    {
        StopPlayerIdleTimer();
        if (ExecutionEvent != null)
        {
            ExecutionEvent(enemy, ExecutionIcon);
        }
    }

    public void TimedInputSuccess()
    {
        if (TimedInputSuccessEvent != null)
        {
            TimedInputSuccessEvent();
        }
    }

    public void TimedInputFailed()
    {
        if (TimedInputFailedEvent != null)
        {
            TimedInputFailedEvent();
        }
    }

    public void TimedInputProgressSuccess(BaseIAWidget widget = null)
    {
        if (TimedInputProgressSuccessEvent != null)
        {
            TimedInputProgressSuccessEvent(widget);
        }
    }


    public string GetCurrentStateName()
    {
        return _charStateMachine.DebugName;
    }

    public void TransitionEndAnim()
    {
        if (TransitionEndAnimEvent != null)
        {
            TransitionEndAnimEvent();
        }
    }

    public bool IsInState<T>()
    {
        return _charStateMachine.IsInState<T>();
    }

    public void PlayerIdleTimer()
    {
    }

    /// <summary>
    /// Stopping by name only affects coroutines started with the string overload, which is how
    /// IdleTimer restarts itself.
    /// </summary>
    public void StopPlayerIdleTimer()
    {
        StopCoroutine("IdleTimer");
    }

    /// <summary>
    /// Waits AtkInAPimmIdleTime seconds, then makes the enemy in A wind up, restarts itself and
    /// logs a grey label on the debug timeline. With no enemy in A the loop ends; with a parameter
    /// of 0 or less it waits one frame and ends.
    /// </summary>
    IEnumerator IdleTimer()
    {
        if (HamsterdamParameter.Instance.UsingParam.AtkInAPimmIdleTime > 0)
        {
            yield return new WaitForSeconds(HamsterdamParameter.Instance.UsingParam.AtkInAPimmIdleTime);
            if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null)
            {
                PrototypePhase4Manager.Instance.CurrentEnemyInA.RegularWindUp();
                StartCoroutine("IdleTimer");

                DebugTimeLinePanel.Get().CreateLabel("Enemy windup on A by AtkInAPimmIdleTime", 0f).SetWidth(25f).SetBGColor(Color.grey);
            }
        }
        else
        {
            yield return 0;
        }
    }

    /// <summary>
    /// Uses a fixed world height of 3.0 units rather than a physics check.
    /// </summary>
    public bool IsTouchedGround()
    {
        return _groundedRef.transform.position.y <= 3.0f;
    }

    public bool HasNoDebugg()
    {
        return _debuffStatus == eDebuffType.NONE;
    }

    /// <summary>
    /// Tests one bit of the flags, so HasDebuff(DOT) stays true while other debuffs are also
    /// active.
    /// </summary>
    public bool HasDebuff(eDebuffType type)
    {
        return _debuffStatus.BitCheck(type);
    }

    /// <summary>
    /// Immunities are checked first, and an immune type leaves every state untouched, including
    /// NeverGetStatusEffect. Each type then sets its own flag, timer and portrait, and every type
    /// that gets past the immunities ends by updating the debuff text and attaching its visuals
    /// through AddDebuffEffect.
    /// </summary>
    public void GetPoison(eDebuffType type, float strength, float duration)
    {
        if (Instance.ImmunityDrunk && type == eDebuffType.DRUNK)
        {
            return;
        }

        if (Instance.ImmunityFear && type == eDebuffType.SCARED)
        {
            return;
        }

        if (Instance.ImmunityBlind && type == eDebuffType.BLINDED)
        {
            return;
        }

        if (Instance.Immunity_HEAL_ABSORB && type == eDebuffType.HEAL_ABSORB)
        {
            return;
        }

        if (Instance.Immunity_KO_ABSORB && type == eDebuffType.KO_ABSORB)
        {
            return;
        }

        if (Instance.Immunity_DOT && type == eDebuffType.DOT)
        {
            return;
        }

        PrototypePhase4Manager.Instance.NeverGetStatusEffect = false;

        if (Instance.StatusEffectLessTimeBuff)
        {
            duration /= 2f;
        }

        // Removing the pending stop before scheduling a new one makes a reapplication extend the
        // debuff rather than letting the earlier timer end it early. The new strength replaces the
        // old one.
        if (type == eDebuffType.KO_ABSORB)
        {
            _koAbsorbStrength = strength;
            DoKOAbsorbEffect();
            this.RemoveDelayCall(StopKOAbsorbEffect);
            this.SetDelayCall(duration, StopKOAbsorbEffect);
            UILifeMeter.Instance.SetStatusPortrait(PIMM_PORTRAIT.KO_ABSORB);
        }
        else if (type == eDebuffType.HEAL_ABSORB)
        {
            _healAbsorbStrength = strength;
            DoHealAbsorbEffect();
            this.RemoveDelayCall(StopHealAbsorbEffect);
            this.SetDelayCall(duration, StopHealAbsorbEffect);
            UILifeMeter.Instance.SetStatusPortrait(PIMM_PORTRAIT.HEAL_ABSORB);
        }
        else if (type == eDebuffType.DOT)
        {
            _dotStrength = strength;
            DoDotEffect();

            // One tick is applied at once, and ticks are then scheduled at 1 s intervals. The
            // count is the whole seconds of the duration, never below zero: 3.7 s gives 3.
            // StopDotEffect also cancels any tick still pending.
            int iDuration = Mathf.Max(Mathf.FloorToInt(duration), 0);
            this.RemoveDelayCall(DoDotEffect);
            this.RemoveDelayCall(StopDotEffect);
            this.SetDelayCall(1f, DoDotEffect, iDuration); // 最後多一次以補正
            this.SetDelayCall(duration, StopDotEffect);
            UILifeMeter.Instance.SetStatusPortrait(PIMM_PORTRAIT.DOT);
        }
        else if (type == eDebuffType.DRUNK)
        {
            // DRUNK ignores the duration argument and lasts DoT_EffectSec seconds. Restarting the
            // coroutine from a zero count makes a second DRUNK begin its full length again.
            DotEffectTime = 0;
            StopCoroutine("DoTEffect");   
            StartCoroutine("DoTEffect");
            PlayerStatusManager.Get().ActiveEffect(eDebuffType.DRUNK);
            PrototypePhase4Manager.Instance.PimGetDrunkStatus();
            AM.SetFloat(HashIDs.PimIdleType, 1f);
        }
        else if (type == eDebuffType.SCARED)
        {
            // SCARED also ignores duration; FearEffect takes its length from Fear_EffectSec.
            // Restarting stops the earlier run before it could restore the resource maximum.
            PlayerStatusManager.Get().ActiveEffect(eDebuffType.SCARED);
            StopCoroutine("FearEffect");
            StartCoroutine("FearEffect");
            AM.SetFloat(HashIDs.PimIdleType, 2f);
        }
        else if (type == eDebuffType.BLINDED)
        {
            // Cancels the pending unblind first, so reapplying BLINDED restarts its timer.
            this.RemoveDelayCall(StopBlindedEffect);
            DoBlindedEffect();
            this.SetDelayCall(duration, StopBlindedEffect);
            AM.SetFloat(HashIDs.PimIdleType, 3f);
        }

        UILifeMeter.Instance.Temp_UpdateDebuffText();
        AddDebuffEffect(type);
    }

    /// <summary>
    /// Attaches the type's particle to the "Head" rig. An existing particle of the same type is
    /// destroyed first, so reapplying never stacks copies. When no prefab exists the key stays with
    /// a null value, which still counts toward the total checked in RemoveDebuffEffect. Then the
    /// idle parameter is set and the material-effect cycle is started.
    /// </summary>
    void AddDebuffEffect(eDebuffType type)
    {
        var headRigT = _rigDictionary.FindRigTransformByName("Head");
        if (headRigT != null)
        {
            if (_debuffParticles.ContainsKey(type) == false)
            {
                _debuffParticles[type] = null;
            }
            var debuffT = _debuffParticles[type];
            if (debuffT != null)
            {
                GameObject.Destroy(debuffT);
            }
            var debuffPrefabT = HamsterdamEffects.Get().GetDebuffEffectPrefab(type);
            if (debuffPrefabT != null)
            {
                debuffT = GameObject.Instantiate<GameObject>(debuffPrefabT);
                debuffT.transform.parent = headRigT;
                debuffT.transform.localPosition = Vector3.zero;

                _debuffParticles[type] = debuffT;
            }
        }

        SetDebuffIdleAnimation(type);

        PlayNextDebuffMaterialEffect();
        // Plays the next material effect now and schedules another after 0.55 s, passing -1 as the
        // repeat argument of SetDelayCall.
        this.SetDelayCall(0.55f, PlayNextDebuffMaterialEffect, -1);
    }

    /// <summary>
    /// Does nothing for an untracked type. Otherwise it destroys the particle, drops the key and
    /// resets that type's material. When no debuff entries remain, it returns the idle to 0 and
    /// cancels both cycling calls.
    /// </summary>
    void RemoveDebuffEffect(eDebuffType type)
    {
        if (!_debuffParticles.ContainsKey(type))
        {
            return;
        }
        var debuffT = _debuffParticles[type];
        if (debuffT != null)
        {
            GameObject.Destroy(debuffT);
        }
        _debuffParticles[type] = null;
        _debuffParticles.Remove(type);

        var effName = GetDebuffMaterialEffectName(type);
        var mats = _animator.GetComponent<MaterialEffects>();
        var me = mats.GetMaterialEffect(effName);
        me.ResetMaterial();

        if (_debuffParticles.Count == 0)
        {
            SetDebuffIdleAnimation(eDebuffType.NONE);
            this.RemoveDelayCall(PlayNextDebuffIdleAnimation);
            this.RemoveDelayCall(PlayNextDebuffMaterialEffect);
        }
    }

    /// <summary>
    /// Advances the cursor around DEBUFF_ORDER and wraps at the end, stopping at the first active
    /// debuff. With DOT and SCARED active and the cursor on DOT, it misses DRUNK, HEAL_ABSORB and
    /// KO_ABSORB and lands on SCARED. After 51 misses, about eight and a half laps with nothing
    /// active, it logs, resets the idle and cancels its own delayed call.
    /// </summary>
    void PlayNextDebuffMaterialEffect()
    {
        eDebuffType nextDebuff = eDebuffType.NONE;
        int count = 0;
        while (nextDebuff == eDebuffType.NONE)
        {
            _curDebuffMEIndex++;
            if (_curDebuffMEIndex >= DEBUFF_ORDER.Length)
            {
                _curDebuffMEIndex = 0;
            }

            if (HasDebuff(DEBUFF_ORDER[_curDebuffMEIndex]))
            {
                nextDebuff = DEBUFF_ORDER[_curDebuffMEIndex];
                break;
            }

            count++;
            if (count > 50)
            {
                Debug.LogWarning("A loop in PlayNextDebuffMaterialEffect has execute more than 50 times, this is not correct");
                SetDebuffIdleAnimation(eDebuffType.NONE);
                this.RemoveDelayCall(PlayNextDebuffMaterialEffect);
                return;
            }
        }
        // The chosen effect restarts from progress 0 each turn, so the debuffs take turns instead
        // of blending.
        var effName = GetDebuffMaterialEffectName(nextDebuff);
        var mats = _animator.GetComponent<MaterialEffects>();
        var me = mats.GetMaterialEffect(effName);
        me.ResetMaterial();
        me.SetProgressValue(0f);
        me.PlaySimpleForward();
    }

    /// <summary>
    /// Uses the same round-robin as the material effect but with its own cursor, so idle and
    /// material may show different debuffs at the same moment.
    /// </summary>
    void PlayNextDebuffIdleAnimation()
    {
        eDebuffType nextDebuff = eDebuffType.NONE;
        int count = 0;
        while (nextDebuff == eDebuffType.NONE)
        {
            _curDebuffIdleIndex++;
            if (_curDebuffIdleIndex >= DEBUFF_ORDER.Length)
            {
                _curDebuffIdleIndex = 0;
            }

            if (HasDebuff(DEBUFF_ORDER[_curDebuffIdleIndex]))
            {
                nextDebuff = DEBUFF_ORDER[_curDebuffIdleIndex];
                break;
            }

            count++;
            if (count > 50)
            {
                Debug.LogError("A loop in PlayNextDebuffIdleAnimation has execute more than 50 times, this is not correct");
                SetDebuffIdleAnimation(eDebuffType.NONE);
                this.RemoveDelayCall(PlayNextDebuffIdleAnimation);
                return;
            }
        }
        SetDebuffIdleAnimation(nextDebuff);
    }

    /// <summary>
    /// Maps DOT to 3, KO_ABSORB to 2 and HEAL_ABSORB to 1. Every other value, including NONE, maps
    /// to 0, the plain idle.
    /// </summary>
    void SetDebuffIdleAnimation(eDebuffType debuff)
    {
        switch (debuff)
        {
            case eDebuffType.DOT:
                AM.SetFloat(HashIDs.PimIdleType, 3f);
                break;
            case eDebuffType.KO_ABSORB:
                AM.SetFloat(HashIDs.PimIdleType, 2f);
                break;
            case eDebuffType.HEAL_ABSORB:
                AM.SetFloat(HashIDs.PimIdleType, 1f);
                break;
            default:
                AM.SetFloat(HashIDs.PimIdleType, 0f);
                break;
        }
    }

    /// <summary>
    /// Returns the MaterialEffects key for a debuff type, and an empty string for NONE or any
    /// unlisted type.
    /// </summary>
    string GetDebuffMaterialEffectName(eDebuffType type)
    {
        switch (type)
        {
            case eDebuffType.DOT:
                return HamsterdamDefine.ME_DEBUFF_DOT;
            case eDebuffType.DRUNK:
                return HamsterdamDefine.ME_DEBUFF_DRUNK;
            case eDebuffType.SCARED:
                return HamsterdamDefine.ME_DEBUFF_SCARED;
            case eDebuffType.BLINDED:
                return HamsterdamDefine.ME_DEBUFF_BLINDED;
            case eDebuffType.KO_ABSORB:
                return HamsterdamDefine.ME_DEBUFF_KO_ABSORB;
            case eDebuffType.HEAL_ABSORB:
                return HamsterdamDefine.ME_DEBUFF_HEAL_ABSORB;
        }
        return string.Empty;
    }

    /// <summary>
    /// Always resets the chain and the attack bonus points. The rest runs only when IsResetByGetHit
    /// is set in the execution resource parameters.
    /// </summary>
    public void ResetExecutionProcess()
    {
        ChainMgrPhase4.Instance.ResetChain();
        ChainMgrPhase4.Instance.ResetAttackBonusPoint();
        
        if (HamsterdamParameter.Instance.UsingParam.ExecutionResourcesParameter.IsResetByGetHit)
        {
            if (UIExecution.Instance.IsDragExecuBtn())
            {
                UIExecution.Instance.dragExecuBtnCmp.EndDragProcess();
                UIExecution.Instance.dragExecuBtnCmp_2nd.EndDragProcess();
            }
            // The resource count must be read before ClearResourceCount below, which would always
            // make it 0. The second button is closed only when resources were already empty and a
            // stored execution exists.
            if (Enable2ndExecution)
            {
                if (ChainMgrPhase4.Instance.NowResourceCount == 0)
                {
                    if (UIExecution.Instance.HaveStoredExecution) //Execute popup available
                    {
                        UIExecution.Instance.ExecuBtn2ndOpen(false);
                    }
                }
            }
            ChainMgrPhase4.Instance.ClearResourceCount();
            UIKOResource.Instance.UpdateResourceBar();
            PrototypePhase4Manager.Instance.CanExecution = false;
            UIExecution.Instance.ExecuBtnOpen(false);
            // Re-enables CanExecution just after it was cleared, so with Enable2ndExecution a
            // stored execution stays usable after a reset.
            if (Enable2ndExecution)
            {
                if (UIExecution.Instance.HaveStoredExecution) //Execute popup available
                {
                    PrototypePhase4Manager.Instance.CanExecution = true;
                }
            }
        }
    }

    /// <summary>
    /// Restarts the regen loop by name, so StopHPOverTime can stop it and a second call never runs
    /// two loops.
    /// </summary>
    public void DoRegenHPOverTime()
    {
        StopCoroutine("RegenHP");
        StartCoroutine("RegenHP");
    }
    public void StopHPOverTime()
    {
        StopCoroutine("RegenHP");
    }
    /// <summary>
    /// Every second, heals 5 HP if below max; under HEAL_ABSORB at strength 40 this becomes 2 HP.
    /// It then restarts itself, so the loop only ends through StopHPOverTime.
    /// </summary>
    IEnumerator RegenHP()
    {
        yield return new WaitForSeconds(1f);

        if (PimmHPCtrl.NowHP < PimmHPCtrl.MaxHP)
        {
            float healingHP = 5f;
            if (Instance.HasDebuff(eDebuffType.HEAL_ABSORB))
            {
                healingHP = (healingHP * Instance.HealAbsorbStrength) / 100f;
            }
            PimmHPCtrl.IncreaseHP(healingHP);
            UILifeMeter.Instance.SetPimmHP(PimmHPCtrl.NowHP);
        }
        DoRegenHPOverTime();
    }




	#region fighter phase in/out section

	/// <summary>
	/// First entry step. It parks the state machine in a DummyState and parents a pooled scooter
	/// under Pim_WorldJoint. Player, scooter, camera and every enemy get DoFighterEntry with
	/// GenericType 0. The screen is blacked out, the effect canvas is moved onto the blocker's
	/// camera, the HUD is hidden, and a fake loading runs until FakeLoadingComplete.
	/// </summary>
	public void DoFighterEntry()
	{
		_charStateMachine.SetState(new DummyState());
        FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("Intensity", 0f);
        FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().RunnerParams.ScooterLoopEvent);

		// Transform.Find returns null if this hierarchy path changes, and the curved-world pivot
		// would then be set to null.
		Transform pimmBipSpineT = this.transform.Find("PlayerGraphics/Pim_WorldJoint/spine1_loResSpine1");
		CurvedWorld_Assistant.SetPivot(pimmBipSpineT);

		var spawnerT = this.transform.Find("PlayerGraphics/Pim_WorldJoint");
		GameObject entryScooterObj = ObjectPoolManager.Get().GetObjectForType ( eObjetPoolType.FIGHTER_ENTRY_SCOOTER );
		entryScooterObj.transform.SetParent(spawnerT);
		entryScooterObj.transform.localPosition = Vector3.zero;
		entryScooterObj.transform.localRotation = Quaternion.identity;
		_entryScooterAnimator = entryScooterObj.GetComponent<Animator>();

		// PimAnimator
		_animator.SetTrigger(HashIDs.DoFighterEntry);
		_animator.SetInteger(HashIDs.GenericType, 0);
		_entryScooterAnimator.SetTrigger(HashIDs.DoFighterEntry);
		_entryScooterAnimator.SetInteger(HashIDs.GenericType, 0);

		// CameraAnimator
		CameraCtrl.Get().SetAnimationCamera();
		CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoFighterEntry);
		CameraCtrl.Get().Animator.SetInteger(HashIDs.GenericType, 0);

		// EnemyAnimator
		foreach (var e in PrototypePhase4Manager.Instance.LstEnemySet)
		{
			e.AM.SetTrigger(HashIDs.DoFighterEntry);
			e.AM.SetInteger(HashIDs.GenericType, 0);
		}

        BlackBlockerEffect.Get().Initial();
		BlackBlockerEffect.Get().SetAlpha(1f);
		BlackBlockerEffect.Get().Activate();

        string worldID = StageDataMgr.Instance.GetWorldIDByStageString();
        // Any world ID other than the three listed keeps the CANAL default.
        eDistrict district = eDistrict.CANAL;

        if (worldID.CompareTo("World001") == 0)
            district = eDistrict.CANAL;
        else if (worldID.CompareTo("World002") == 0)
            district = eDistrict.WASTELAND;
        else if (worldID.CompareTo("World003") == 0)
            district = eDistrict.FOUNDARY;

        AnimeLineEffect.Get().ActiveFighterEntry(district);

        // 用set layer recursive[?]移動 UI_EffectContainer 的layer方便用PA camera直接攝影
        HamsterdamUGUIManager.Get().EffectCanvas.gameObject.SetLayerRecursive(LayerMask.NameToLayer("UI"));
        // 用set worldCamera[?]來套用render path[?setting並給予正確的depth(這一行一定要放在layer設定後否則面被砍掉)
        HamsterdamUGUIManager.Get().EffectCanvas.worldCamera = BlackBlockerEffect.Get().CloneCamera;
        BlackBlockerEffect.Get().SetVisible(HamsterdamUGUIManager.Get().EffectCanvas.gameObject);
        // The effect canvas is made visible to the blocker at once, and the player 0.2 s later.
        this.SetDelayCall(0.2f, ()=> 
        {
            BlackBlockerEffect.Get().SetVisible(this.gameObject);
        });

        UILifeMeter.Instance.GetUIRoot().SetActive(false);
        UICollectedSeed.Get().transform.parent.gameObject.SetActive(false);
        UIKOResource.Instance.grp_KOIcon.SetActive(false);

        UIFighterEntryPanel.Get().SetChallengeMessage();
        UIFighterEntryPanel.Get().DoFakeLoading(FakeLoadingComplete);
    }

    /// <summary>
    /// A shorter entry with no loading or tap. The blocker fades out after 0.2 s, and
    /// FighterEntryReady runs 1 s after that.
    /// </summary>
    public void DoFighterCountDown()
    {
        BlackBlockerEffect.Get().Initial();
        BlackBlockerEffect.Get().SetAlpha(1f);
        BlackBlockerEffect.Get().Activate();

        _charStateMachine.SetState(new DummyState());
        foreach (var e in PrototypePhase4Manager.Instance.LstEnemySet)
        {
            e.AM.SetTrigger(HashIDs.DoFighterEntry);
            e.AM.SetInteger(HashIDs.GenericType, 0);
        }

        this.SetDelayCall(0.2f, () =>
        {
            BlackBlockerEffect.Get().FadeOut();      
            this.SetDelayCall(1f, FighterEntryReady);
        });
    }

    /// <summary>
    /// Zeroes the camera rig's local pose before playing DoCelebrate on both the camera and the
    /// player, so the animation starts from a known origin.
    /// </summary>
    public void DoFighterExit_Celebrate()
    {
        CameraCtrl.Get().CameraRootNode.transform.localPosition = Vector3.zero;
        CameraCtrl.Get().CameraRootNode.transform.localRotation = Quaternion.identity;
        CameraCtrl.Get().Camera.transform.localRotation = Quaternion.identity;
        CameraCtrl.Get().SetAnimationCamera();
        CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoCelebrate);
        AM.SetTrigger(HashIDs.DoCelebrate);
    }

	/// <summary>
	/// Waits for a tap. Taps, the gamepad A button (only when a controller is connected) and the
	/// four JoyCon snaps all lead to the same handler. The scene-change hook removes these
	/// callbacks if the scene is left before any tap.
	/// </summary>
	void FakeLoadingComplete()
	{
		UIFighterEntryPanel.Get().ShowTapToStartText();
		foreach (var e in PrototypePhase4Manager.Instance.LstEnemySet)
		{
			e.DisableFartherEffect(0f);
		}

		Lean.LeanTouch.OnFingerTap += OnFighterEntryTapScreen;
		if (GlobalManager.Instance.IsConnectXBoxController())
			GamepadController.OnPressButtonA += OnFighterEntryTapScreen;

		MotionController.Get ().RightJoyConSnapDownEvent += OnFighterEntryTapScreen;
		MotionController.Get ().RightJoyConSnapLeftEvent += OnFighterEntryTapScreen;
		MotionController.Get ().RightJoyConSnapRightEvent += OnFighterEntryTapScreen;
		MotionController.Get ().RightJoyConSnapUpEvent += OnFighterEntryTapScreen;
		LoadSceneManager.DoBeforeGoToNextSceneEvent += RemoveFighterEntryCallbacks;
	}

	/// <summary>
	/// Lets the parameterless controller events reach the finger-tap handler.
	/// </summary>
	void OnFighterEntryTapScreen()
	{
		OnFighterEntryTapScreen(null);
	}

	/// <summary>
	/// Taps are ignored while the loading page or pause menu is open. Callbacks are removed first
	/// so a second tap cannot run the second entry phase again. This phase sets GenericType 1 on
	/// player, scooter and camera and moves the effect canvas back to the Default layer and the
	/// main camera, undoing DoFighterEntry.
	/// </summary>
	void OnFighterEntryTapScreen(Lean.LeanFinger finger)
	{
		if (UILoadingPage.Instance != null) {
			if (UILoadingPage.Instance.win_LoadingPage.activeSelf) {
				return;
			}
		}

		if (UIPauseMenu.Instance != null) {
			if (UIPauseMenu.Instance.win_PauseMenu.activeSelf) {
				return;
			}
		}

		RemoveFighterEntryCallbacks();

		if (_entryScooterAnimator != null)
		{
			var dustAnimT = _entryScooterAnimator.transform.Find("Ani_grp/Base/FighterSceneEntryScooterDust_01");
			if (dustAnimT != null)
			{
				dustAnimT.gameObject.SetActive(false);
			}
		}


        FMODAudioManager.Get().PlayOneShot(FMODAudioManager.GetDefaultDesc().CoreCombatFMODParams.EntryPlayerTapScreenEvent);
        FMODAudioManager.Get().SetParameterOnMainCoreFightMusic("Intensity", 1f);

        UIFighterEntryPanel.Get().FadeChallengeMessage();
		UIFighterEntryPanel.Get().HideTapToStartText();

		_animator.SetTrigger(HashIDs.DoFighterEntry);
		_animator.SetInteger(HashIDs.GenericType, 1);
		_entryScooterAnimator.SetTrigger(HashIDs.DoFighterEntry);
		_entryScooterAnimator.SetInteger(HashIDs.GenericType, 1);

		CameraCtrl.Get().SetAnimationCamera();
		CameraCtrl.Get().Animator.SetTrigger(HashIDs.DoFighterEntry);
		CameraCtrl.Get().Animator.SetInteger(HashIDs.GenericType, 1);

		BlackBlockerEffect.Get().FadeOut(0.2f);
		AnimeLineEffect.Get().DeactivateEffect();

        HamsterdamUGUIManager.Get().EffectCanvas.gameObject.SetLayerRecursive(LayerMask.NameToLayer("Default"));
        // 用set worldCamera[?]來套用render path[?setting
        HamsterdamUGUIManager.Get().EffectCanvas.worldCamera = Camera.main;
	}

	/// <summary>
	/// Delayed callback. (ENTRY STEP 2)
	/// </summary>
	public void FighterEntryReady()
	{
        // Second entry step. It stops the scooter loop and moves the curved-world pivot back to
        // the player. Each enemy starts its own entry phase after a random delay of 0–1 s, so they
        // do not move in unison.
        FMODAudioManager.Get().StopLoopSound(FMODAudioManager.GetDefaultDesc().RunnerParams.ScooterLoopEvent);
        CurvedWorld_Assistant.SetPivot(transform);

        foreach (EnemyCtrlPhase4 e in PrototypePhase4Manager.Instance.LstEnemySet)
        {
            // Copying the loop variable gives each lambda its own enemy; some older C# compilers
            // share one foreach variable across every closure.
            var enemy = e;
            var secs = UnityEngine.Random.value;
            this.SetDelayCall(secs, ()=> 
            {
                enemy.AM.SetTrigger(HashIDs.DoFighterEntry);
                enemy.AM.SetInteger(HashIDs.GenericType, 1);
            });
        }
        
		UILifeMeter.Instance.GetUIRoot().SetActive(true);
		UICollectedSeed.Get().transform.parent.gameObject.SetActive(true);
		// The KO icon group stays hidden on the stage with ID "StageF102" but is restored
		// everywhere else.
		if (StageDataMgr.Instance.NowStageID != "StageF102")
		{
			UIKOResource.Instance.grp_KOIcon.SetActive(true);
		}

		UIFighterEntryPanel.Get().DoStartCountingByAnimator(StartCountingComplete);
	}


	/// <summary>
	/// Callback method of UI STATE, counting. (ENTRY STEP 3)
	/// </summary>
	void StartCountingComplete()
	{
		// Last entry step, run when the count-down finishes. It removes the blocker, starts each
		// enemy's status and farther effects, applies AlwaysDOT, and fires OnFighterEntryComplete
		// 0.3 s later.
		BlackBlockerEffect.Get().Deactive();
		foreach (var e in PrototypePhase4Manager.Instance.LstEnemySet)
        {
            e.TryDoStatusEnemyEffect();
            e.EnableFartherEffect(0.29f, 0.5f);
        }

        if (Instance.AlwaysDOT)
        {
            // GetPoison must run before Immunity_DOT is set, because GetPoison returns early for
            // DOT once that immunity is on.
            Instance.GetPoison(eDebuffType.DOT, 1f, 3000f);
            Instance.Immunity_DOT = true;
        }


        this.SetDelayCall(0.3f, () =>
        {
            HamsterdamExtensions.TryInvoke(OnFighterEntryComplete);
        });
    }

    void RemoveFighterEntryCallbacks()
    {
        // Unsubscribing a handler that was never added does nothing in C#, so the gamepad removal
        // needs no connection check.
        Lean.LeanTouch.OnFingerTap -= OnFighterEntryTapScreen;
        GamepadController.OnPressButtonA -= OnFighterEntryTapScreen;

        MotionController.Get().RightJoyConSnapDownEvent -= OnFighterEntryTapScreen;
        MotionController.Get().RightJoyConSnapLeftEvent -= OnFighterEntryTapScreen;
        MotionController.Get().RightJoyConSnapRightEvent -= OnFighterEntryTapScreen;
        MotionController.Get().RightJoyConSnapUpEvent -= OnFighterEntryTapScreen;
    }

	#endregion




	#region Strategy Helper Section

	void DoKOAbsorbEffect()
	{
		// Only sets the flag. The strength and the stop timer are handled in GetPoison.
		FlagsExtensions.SetBit(ref _debuffStatus, eDebuffType.KO_ABSORB);
	}

	/// <summary>
	/// Clears the flag, refreshes the debuff text and portrait, then removes the particle and
	/// material effect.
	/// </summary>
	void StopKOAbsorbEffect()
	{
		FlagsExtensions.UnsetBit(ref _debuffStatus, eDebuffType.KO_ABSORB);
		UILifeMeter.Instance.Temp_UpdateDebuffText();
		UILifeMeter.Instance.BackToHealthPortrait();
		RemoveDebuffEffect(eDebuffType.KO_ABSORB);
	}

	void DoHealAbsorbEffect()
	{
		FlagsExtensions.SetBit(ref _debuffStatus, eDebuffType.HEAL_ABSORB);
	}

	void StopHealAbsorbEffect()
	{
		FlagsExtensions.UnsetBit(ref _debuffStatus, eDebuffType.HEAL_ABSORB);
		UILifeMeter.Instance.Temp_UpdateDebuffText();
		UILifeMeter.Instance.BackToHealthPortrait();
		RemoveDebuffEffect(eDebuffType.HEAL_ABSORB);
	}

	/// <summary>
	/// Runs once immediately and then on each scheduled tick. Setting the bit again is harmless,
	/// and every run removes _dotStrength HP.
	/// </summary>
	void DoDotEffect()
	{
		FlagsExtensions.SetBit(ref _debuffStatus, eDebuffType.DOT);
		var dot = _dotStrength;
		PimmHPCtrl.ReduceHP(dot, 1f);
	}

	/// <summary>
	/// Pending ticks are cancelled before the flag is cleared, so no tick can land after the stop.
	/// </summary>
	void StopDotEffect()
	{
		this.RemoveDelayCall(DoDotEffect);
		FlagsExtensions.UnsetBit(ref _debuffStatus, eDebuffType.DOT);
		UILifeMeter.Instance.Temp_UpdateDebuffText();
		UILifeMeter.Instance.BackToHealthPortrait();
		RemoveDebuffEffect(eDebuffType.DOT);
	}

	/// <summary>
	/// Sets the flag and starts the player status visual. StopBlindedEffect undoes both and returns
	/// the idle to 0.
	/// </summary>
	void DoBlindedEffect()
	{
        FlagsExtensions.SetBit(ref _debuffStatus, eDebuffType.BLINDED);
		PlayerStatusManager.Get().ActiveEffect(eDebuffType.BLINDED);
	}

	void StopBlindedEffect()
	{
        FlagsExtensions.UnsetBit(ref _debuffStatus, eDebuffType.BLINDED);
		UILifeMeter.Instance.Temp_UpdateDebuffText();
		PlayerStatusManager.Get().DeactiveEffect(eDebuffType.BLINDED);
		AM.SetFloat(HashIDs.PimIdleType, 0);
		RemoveDebuffEffect(eDebuffType.BLINDED);
	}

	/// <summary>
	/// Each pass deals DoT_DmgPerSec only if HP would stay above 1: at 6 HP a 5 damage tick is
	/// skipped, so DRUNK never brings HP to 1 or below. With DoT_EffectSec 5 it ticks at 0–4 s and
	/// ends at 5 s, clearing the flag, the status visual and every enemy's FailAttack.
	/// </summary>
	IEnumerator DoTEffect()
	{
        FlagsExtensions.SetBit(ref _debuffStatus, eDebuffType.DRUNK);
        var param = HamsterdamParameter.Instance.UsingParam;
        var hp = Instance.PimmHPCtrl;
        if (hp.NowHP - param.DoT_DmgPerSec > 1f)
        {
            var dmgDot = param.DoT_DmgPerSec;
            hp.ReduceHP(dmgDot, 0f);
			UILifeMeter.Instance.SetPimmHP(hp.NowHP);
		}

		yield return new WaitForSeconds(1f);
		DotEffectTime++;
		if (DotEffectTime < param.DoT_EffectSec)
		{
			StartCoroutine("DoTEffect");
		}
		else
		{
			UILifeMeter.Instance.Temp_UpdateDebuffText();           
			FlagsExtensions.UnsetBit(ref _debuffStatus, eDebuffType.DRUNK);
			PlayerStatusManager.Get().DeactiveEffect(eDebuffType.DRUNK);
			PrototypePhase4Manager.Instance.PimRemoveDrunkStatus();
			foreach (var e in PrototypePhase4Manager.Instance.LstEnemySet)
			{
				e.AM.SetBool(HashIDs.FailAttack, false);
			}
			AM.SetFloat(HashIDs.PimIdleType, 0);
			RemoveDebuffEffect(eDebuffType.DRUNK);
		}
	}

	/// <summary>
	/// Raises the KO resource maximum by Fear_AddPercentOfRequireHit percent for Fear_EffectSec
	/// seconds: a threshold of 10 at 50% becomes 15. It always starts from the base threshold and
	/// restores it, so a restarted fear never compounds.
	/// </summary>
	IEnumerator FearEffect()
	{
        FlagsExtensions.SetBit(ref _debuffStatus, eDebuffType.SCARED);
        var param = HamsterdamParameter.Instance.UsingParam;

		UIKOResource.Instance.MaxResourceValue = param.ExecutionResourcesParameter.ExecutionResourcesThreshold;
		UIKOResource.Instance.MaxResourceValue += (int)((UIKOResource.Instance.MaxResourceValue * param.Fear_AddPercentOfRequireHit) / 100f);
		yield return new WaitForSeconds(param.Fear_EffectSec);
		UIKOResource.Instance.MaxResourceValue = param.ExecutionResourcesParameter.ExecutionResourcesThreshold;

		PlayerStatusManager.Get().DeactiveEffect(eDebuffType.SCARED);
		UILifeMeter.Instance.Temp_UpdateDebuffText();
		FlagsExtensions.UnsetBit(ref _debuffStatus, eDebuffType.SCARED);
		AM.SetFloat(HashIDs.PimIdleType, 0);
		RemoveDebuffEffect(eDebuffType.SCARED);
	}
    #endregion





    /// <summary>
    /// The attack counts as perfect if the animator already flags PerfectAttack or the timing
    /// window is open. The attack animation is chosen from REGULAR_ATTACK_CHOICE. With no living
    /// enemy in A, only the animation side runs. Otherwise bonus points, the target, perfect
    /// rewards, tutorial counters and the last-hit finish are handled in that order.
    /// </summary>
    public void DoRegularAttack()
    {
        EnemyCtrlPhase4 enemy = PrototypePhase4Manager.Instance.CurrentEnemyInA;

        bool enablePerfectAttack = AM.GetBool(HashIDs.PerfectAttack) ? true : IsPerfectAttackTiming;
        AM.SetBool(HashIDs.ToRegularAttack, true);
        AM.SetBool(HashIDs.PerfectAttack, enablePerfectAttack);

		if (AM.GetInteger ("REGULAR_ATTACK_CHOICE") == 3) 
		{
			var chainCount = ChainMgrPhase4.Instance.NowChainCount;
			var attackType = 0;
			// With choice 3 the cycle emits 0 to 4, and when the index reaches the last slot it
			// resets and emits 8 or 9 at random, so 5 is never sent in this mode.
			if (_currentAttackIndex == REGULAR_ATTACK_SEQUENCE.Length - 1)
			{
				_currentAttackIndex = 0;
				attackType = UnityEngine.Random.value > 0.5f ? 8 : 9;
			}
			else
			{
				attackType = REGULAR_ATTACK_SEQUENCE[_currentAttackIndex];
				_currentAttackIndex = (_currentAttackIndex + 1) >= REGULAR_ATTACK_SEQUENCE.Length ? 0 : _currentAttackIndex + 1;
			}
			AM.SetInteger(HashIDs.AttackType, attackType);
		} 
		else if(AM.GetInteger ("REGULAR_ATTACK_CHOICE") == 4)
		{
			var attackType = 0;
			// With choice 4, grounded attacks alternate 9 and 10, while airborne ones walk the
			// full 0–5 sequence. Any other choice leaves AttackType unchanged.
			if(IsTouchedGround())
			{
				attackType = INTRO_ATTACK_SEQUENCE[_currentIntroAttackIndex];
				_currentIntroAttackIndex = (_currentIntroAttackIndex + 1) >= INTRO_ATTACK_SEQUENCE.Length ? 0 : _currentIntroAttackIndex + 1;
			}
			else
			{
				attackType = REGULAR_ATTACK_SEQUENCE[_currentAttackIndex];
				_currentAttackIndex = (_currentAttackIndex + 1) >= REGULAR_ATTACK_SEQUENCE.Length ? 0 : _currentAttackIndex + 1;	
			}
			AM.SetInteger(HashIDs.AttackType, attackType);
		}
        Instance.PlayerIdleTimer();

        if (enemy == null || enemy.IsDead)
        {
            return;
        }

        if (enablePerfectAttack)
        {
            ChainMgrPhase4.Instance.AddAttackBonusPoint(eAttackPointType.PERFECT_ATK);
        }
        else
        {
            ChainMgrPhase4.Instance.AddAttackBonusPoint(eAttackPointType.REGULAR_ATK);
        }

        PrototypePhase4Manager.Instance.ClearCurrentTargetEnemy();
        PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(enemy);

        if (enablePerfectAttack)
        {
            // The PERFECT text is skipped while the enemy is blocking. The heals below still
            // apply.
            if (!PrototypePhase4Manager.Instance.CurrentEnemyInA.AM.GetBool(HashIDs.ToBlockingState))
            {
                UIHitMessage.Get().ShowText(eHitMessage.PERFECT, true);
            }
            //short name : STA
            if (SceneMenuMgr.Instance.UsingStamina)
            {
                var param = HamsterdamParameter.Instance.UsingParam;
                var hp = Instance.PimmHPCtrl;
                float addStamina = param.BattleStaminaParams.PerfectTimeRewardAmount;

                if (Instance.HasDebuff(eDebuffType.HEAL_ABSORB))
                {
                    addStamina = (addStamina * Instance.HealAbsorbStrength) / 100f;
                }

                hp.IncreaseHP(addStamina);

                UILifeMeter.Instance.SetPimmHP(hp.NowHP);
            }

            if (Instance.PerfectAttackRegenHPBuff > 0)
            {
                var hp = Instance.PimmHPCtrl;
                var hpBuff = Instance.PerfectAttackRegenHPBuff;
                if (Instance.HasDebuff(eDebuffType.HEAL_ABSORB))
                {
                    hpBuff = (hpBuff * Instance.HealAbsorbStrength) / 100f;
                }

                hp.IncreaseHP(hpBuff);
                UILifeMeter.Instance.SetPimmHP(hp.NowHP);
            }
        }

        if (NewTutorialMgr.Instance.CurrentState == eTutorialState.TIME_ATK)
        {
            if (enablePerfectAttack)
            {
                NewTutorialMgr.Instance.PerfectTimeAtkCount++;
            }
            else
            {
                NewTutorialMgr.Instance.NormalAtkCount++;
            }
        }

        // The test flag plays the slow motion on every regular attack and skips the last-hit check
        // entirely.
        if (HamsterdamParameter.Instance.UsingParam.LastHitSlowMotionParameters.TestInEachRegularAtk)
        {
            this.SetDelayCall(0.03f, LastHitSlowMotion);
        }
        else if (CheckIsTheLastHit(eExecutionPointType.REGULAR_ATK))
        {
            DynamicZoomIn();
            var enemyCtrl = PrototypePhase4Manager.Instance.LstEnemySet[ 0 ];
            enemyCtrl.ToIdle();
            PimmHPCtrl.Lock();
            this.SetDelayCall(0.03f, LastHitSlowMotion);
        }
    }

    /// <summary>
    /// Hides the HUD and switches off the first enemy's SetCameraAnimatorParameterState behaviours.
    /// The camera root is then moved toward the midpoint of the player's LeftFoot and the enemy's
    /// Stomach.
    /// </summary>
    public void DynamicZoomIn(Action callback = null)
    {
        UILifeMeter.Instance.GetUIRoot().SetActive(false);
        UICollectedSeed.Get().transform.parent.gameObject.SetActive(false);
        UIKOResource.Instance.grp_KOIcon.SetActive(false);
        UIExecution.Instance.dragExecuBtnCmp.transform.parent.gameObject.SetActive(false);

        var e = PrototypePhase4Manager.Instance.LstEnemySet[0];
        if (e != null)
        {
            var behaviours = e.AM.GetBehaviours<SetCameraAnimatorParameterState>();
            foreach (var behaviour in behaviours)
            {
                behaviour.Enable = false;
            }
        }

        var animRigDict = Instance.AM.GetComponent<RigDictionary>();
        var enemyRigDict = PrototypePhase4Manager.Instance.LstEnemySet[0].AM.GetComponent<RigDictionary>();
        Vector3 centerPos = (animRigDict.FindRigTransformByName("LeftFoot").position + enemyRigDict.FindRigTransformByName ("Stomach").position) / 2f;
        Vector3 horPos = new Vector3(CameraCtrl.Get().Camera.transform.position.x, centerPos.y, centerPos.z);
        // The lerp runs from a point at the camera's X toward that midpoint. With camera X 4,
        // midpoint X 0 and a parameter of 0.25, the target X is 3.
        Vector3 dynamicPos = Vector3.Lerp(horPos, centerPos, HamsterdamParameter.Instance.UsingParam.DynamicZoomInLerpParameter);
        CameraCtrl.Get().DynamicZoomCameraRoot(dynamicPos, centerPos, 0.02f, this, callback);
    }


    /// <summary>
    /// Predicts whether the given hit would kill the sole enemy, and only when exactly one enemy is
    /// present and the ID list is empty. A true result has side effects: the enemy is marked
    /// IsPimmLastAttack and sent to idle, so this is not a pure query.
    /// </summary>
    public bool CheckIsTheLastHit(eExecutionPointType type)
    {
        if (PrototypePhase4Manager.Instance.LstEnemySet.Count == 1
            && PrototypePhase4Manager.Instance.LstEnemyID.Count == 0)
        {
            EnemyCtrlPhase4 soleEnemy = PrototypePhase4Manager.Instance.LstEnemySet[0];
            int damage = 0;

            // While the enemy is blocking, only the blocking-enter phase can be a last hit.
            if (soleEnemy.AM.GetBool(HashIDs.ToBlockingState))
            {
                if (!soleEnemy.AM.GetBool(HashIDs.IsInBlockingEnter))
                {
                    return false;
                }
            }

            if (type == eExecutionPointType.REGULAR_ATK || type == eExecutionPointType.PERFECT_TIME_ATK)
            {
                float normalDamage = EnemyDataMgr.Instance.dic_EnemyData[soleEnemy.EnemyID].DmgFromNormal;
                float perfectDamage = EnemyDataMgr.Instance.dic_EnemyData[soleEnemy.EnemyID].DmgFromPerfectTimed;
                bool enablePerfectAttack = Temp_IsInPerfectAttackAnimation();
                enablePerfectAttack = enablePerfectAttack ? true : this.IsPerfectAttackTiming;

                // Perfect hits start from the chain's additive damage and normal hits from
                // PimmAttackDamage, then the enemy's multiplier is applied and truncated. For
                // example 20 × 1.5 gives 30, a JCSetBuff of 3 makes it 40, and the bonus threshold
                // adds DamageBonus.
                damage = enablePerfectAttack ? ChainMgrPhase4.Instance.GetPerfectAtkAdditiveDamage() : PimmAttackDamage;
                damage = enablePerfectAttack ? (int)(damage * perfectDamage) : (int)(damage * normalDamage);

                if (Instance.JCSetBuff == 3)
                {
                    damage += 10;
                }

                if (ChainMgrPhase4.Instance.MetAttackBonusThreshold == true)
                {
                    damage += (int)HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.DamageBonus;
                }
            }

            if (type == eExecutionPointType.CHARGE_ATK)
            {
                if (soleEnemy.AM.GetBool(HashIDs.ToBlockingState))
                {
                    return false;
                }

                // A full charge uses ChargeAttackDamage_Full and anything less uses Medium. A
                // charge attack into a blocking enemy never counts as a last hit.
                damage = AM.GetBool(HashIDs.ToFullCharged) ? HamsterdamParameter.Instance.UsingParam.ChargeAttackDamage_Full : HamsterdamParameter.Instance.UsingParam.ChargeAttackDamage_Medium;

                if (Instance.JCSetBuff == 3)
                {
                    damage += 10;
                }

                if (ChainMgrPhase4.Instance.MetAttackBonusThreshold == true)
                {
                    damage += (int)HamsterdamParameter.Instance.UsingParam.AttackBonusSystemParameter.DamageBonus;
                }
            }

            if (type == eExecutionPointType.REGULAR_COUNTER)
            {
                float normalDamage = EnemyDataMgr.Instance.dic_EnemyData[soleEnemy.EnemyID].DmgFromNormal;
                damage = (int)(Instance.PimmAttackDamage * normalDamage);
            }

            // Other execution point types reach this line with damage 0, so only
            // SpecialAbilityCheck or an enemy already at 0 HP can make them a last hit.
            soleEnemy.SpecialAbilityCheck (eEnemyType.LARGE, ref damage);

            if (soleEnemy.EnemyHPCtrl.NowHP <= damage)
            {
                if (!this.IsInState<Character.State.Pim.PimExecution>())
                {
                    soleEnemy.IsPimmLastAttack = true;
                    soleEnemy.ToIdle();
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Slows the player time scale, and BackToNormalTimeScale restores it after the configured
    /// Duration.
    /// </summary>
    public void LastHitSlowMotion()
    {
        _isDoingLastHitSlowMotion = true;
        
        Timer.SetPlayerTimeScale ( HamsterdamParameter.Instance.UsingParam.LastHitSlowMotionParameters.LastHitTimeScale );

        this.SetDelayCall(HamsterdamParameter.Instance.UsingParam.LastHitSlowMotionParameters.Duration, BackToNormalTimeScale );
    }

    /// <summary>
    /// Restores a time scale of 1, zeroes the camera rig and plays DoFighterExit, then opens the
    /// exit panel 0.06 s later.
    /// </summary>
    void BackToNormalTimeScale()
    {
        Timer.SetPlayerTimeScale ( 1 );
        CameraCtrl.Get().CameraRootNode.transform.localPosition = Vector3.zero;
        CameraCtrl.Get().CameraRootNode.transform.localRotation = Quaternion.identity;
        CameraCtrl.Get().Camera.transform.localRotation = Quaternion.identity;
        CameraCtrl.Get().SetAnimationCamera();
        CameraCtrl.Get().Animator.SetTrigger (HashIDs.DoFighterExit);

        this.SetDelayCall ( 0.06f, UIFighterExitPanel.Get().UIOpen );  
    }

    public void LockRegularAttack()
    {
        _isAttackLock = true;
    }

    public void UnlockRegularAttack()
    {
        _isAttackLock = false;
    }

    public bool IsRegularAttackLocked()
    {
        return _isAttackLock;
    }

    /// <summary>
    /// Sets the flag, starts the blink loop and schedules the end of invincibility after
    /// invincibleTime seconds.
    /// </summary>
    public void EnableInvincible(float invincibleTime)
    {
        _isInvincible = true;
        DoBlink();
        this.SetDelayCall(invincibleTime, DisableInvincible);
    }

    /// <summary>
    /// Removing the pending call means an early manual call also cancels the scheduled one.
    /// </summary>
    public void DisableInvincible()
    {
        this.RemoveDelayCall(DisableInvincible);
        _isInvincible = false;
    }

    /// <summary>
    /// Flips the costume between shown and hidden every _accuBlinkingDelayTime. Once invincibility
    /// ends it forces the meshes visible and stops, so the player never stays hidden.
    /// </summary>
    void DoBlink()
    {
        if (CostumeCtrl.GetCurrentCostume().IsActivated())
        {
            HideMeshes();
        }
        else
        {
            ShowMeshes();
        }

        if (!_isInvincible)
        {
            ShowMeshes();
            return;
        }

        this.SetDelayCall(_accuBlinkingDelayTime,
            DoBlink);
    }

    private void ShowMeshes()
    {
        CostumeCtrl.GetCurrentCostume().Actiavte();
        CostumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.ALL).ForEach(mesh => mesh.gameObject.SetActive(true));
    }

    private void HideMeshes()
    {
        CostumeCtrl.GetCurrentCostume().Deactivate();
        CostumeCtrl.GetCurrentCostume().GetMeshes(eBitCostumePart.ALL).ForEach(mesh => mesh.gameObject.SetActive(false));
    }

    /// <summary>
    /// Compares the short-name hash of the current layer-0 state with the six perfect
    /// regular-attack states. The hashes are computed again on every call.
    /// </summary>
    public bool Temp_IsInPerfectAttackAnimation()
    {
        string[] arrAnimName = new[]
        {
            "RegAtk_01_Perfect",
            "RegAtk_02_Perfect",
            "RegAtk_03_Perfect",
            "RegAtk_04_Perfect",
            "RegAtk_05_Perfect",
            "RegAtk_06_Perfect"
        };

        int currentHash = AM.GetCurrentAnimatorStateInfo(0).shortNameHash;
        foreach (string s in arrAnimName)
        {
            if (currentHash == Animator.StringToHash(s))
            {
                return true;
            }
        }

        return false;
    }
}
