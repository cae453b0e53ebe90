using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Ellerel.Parameter.CustomStructure;

#if UNITY_EDITOR
using UnityEditor;

#endif

public class ParameterDescription : ScriptableObject
{
    public float ChainTimeout  = 0f;
    public int   PimmHP        = 0;

    public int PimmAttackDamage;
    [SerializeField]
    private PimmPerfectAtkDmgSetting _pimmPerfectAttackDamage;

    public PimmPerfectAtkDmgSetting PimmPerfectAttackDamage => _pimmPerfectAttackDamage;

    public int PimmPushAndCounterDamage;

    public int PimmCounterAttackDamage = 80;

    [SerializeField]
    private float _blockingStateEnterDelay_Min = 2;
    [SerializeField]
    private float _blockingStateEnterDelay_Max = 3;

    public float PimmChargeAtkThreshold_Medium;
    public float PimmChargeAtkThreshold_Full;

    // 技能充能特效
    [SerializeField] private GameObject _chargingEffect_Init;
    [SerializeField] private GameObject _chargingEffect_Charging;
    [SerializeField] private GameObject _chargingEffect_Full;

    public GameObject ChargingEffect_Init
    {
        get { return this._chargingEffect_Init; }
    }

    public GameObject ChargingEffect_Charging
    {
        get { return this._chargingEffect_Charging; }
    }

    public GameObject ChargingEffect_Full
    {
        get { return this._chargingEffect_Full; }
    }

    public float BlockingStateEnterDelay_Min
    {
        get { return this._blockingStateEnterDelay_Min; }
    }

    public float BlockingStateEnterDelay_Max
    {
        get { return this._blockingStateEnterDelay_Max; }
    }
    [Header("Test Blocking state related")]
    public float       PosB_Enemy_AtkFrequency_Min; 
    public float       PosB_Enemy_AtkFrequency_Max;
    
    [Range(0, 1)]
    [SerializeField]
    public float toDizzyProbability = 0.5f;

    public float ToDizzyProbability
    {
        get { return this.toDizzyProbability; }
    }
    
    public float SecToTriggerBlockingAtk_Min;     
    public float SecToTriggerBlockingAtk_Max;    
    public int   HitsToTriggerPush_Min;      
    public int   HitsToTriggerPush_Max;

    public int ChargeAttackDamage_Medium;
    public int ChargeAttackDamage_Full;

    [SerializeField]
    private List<BlockingDisArmedParameters> EnemyBlockingDisArmedParameters;

    [Header("Fighter parameters for each world")]
    [Tooltip("Fighter parameters for each world")]
    public ProgressionFighterStructure[] FighterParameterPerWorld  = null;
    
    public float       OverallAtkFrequency_Min          ;
    public float       OverallAtkFrequency_Max          ;
    
    public float       NextAtkDelayWhenEnemyDie         ;
    [SerializeField]
    private float       _testSwipeToCounterDistance;

    public float testSwipeToCounterDistance => _testSwipeToCounterDistance;

    [SerializeField]
    private MultiAttacks enemyMultiAttacks;
    
    public int BrickAtkDamage;
    [Range(0,90)]
    public float ProjectileSwipeAngle;
    public float ProjectileSpeedMultiplierWhenParryEnemyInA ;

    public float dizzyTimer = 2.5f;

    public float DizzyTimer => dizzyTimer;

    public EnemyParam SMLParam;
    public EnemyParam MEDParam;
    public EnemyParam LRGParam;
    public int        HighValueEnemyMultiplier;

    public float ExecutionIconDragTimer;
    public float ExecutionDraggingTimeScale;

    public float AtkInAPimmIdleTime;
    public float CounterInAProbability;


    [Header("Params of stamina in battle.")]
    [Tooltip("Will decay per second, and recover in some chances.")]
    public BattleStaminaParamStructure BattleStaminaParams;

    public bool OnlyOneEnemyInFighter => _onlyOneEnemyInFighter;
    [SerializeField]
    private bool _onlyOneEnemyInFighter;
    
    [Header("Slowdown of simultaneous attack")]
    [Tooltip("When system called all assigned enemies windup, then: ")]
    public SlowdownParamsOfMultiAttack SlowdownParameters;

    [Header("Enemies Prefab")]
    public EnemyPrefabPair[] EnemyPrefab            = null;
    public GameObject[]      HealthBarPrefab        = null;

    [Header("Enemies behaviours")]
    [Tooltip("I think this is a temp structure, we might expand this in the future.")]
    public TreasureGoblinBehaviour TreasureGoblinProbability;
    public EnemyDizzyIdleTimeParametr EnemyDizzyIdleTime;
    
    [Header("Runner related - Common parameters and Old Runner")]
    public RunnerParametersStructure RunnerParameters;
    
    [Header("New Runner Balancing control")]
    public float RunnerTime;
    public float PimmSpeedMultiplier;
    public RunnerEnemyStructure RegularEnemy;
    public RunnerEnemyStructure Jailer;
    public BonusRunnerCitizenSettingStructure[] BonusRunnerStageCitizens;
    [Range(0, 1)]
    public float JumpingProbability;
    public float JumpingCheckTime;
    public float SlowDownMultiplierWhenPimmPass;
    public bool  EnableScaleHeadWhenPimmPass;
    public bool  EnableSlideDustWhenPimmPass;
    public int GetAllBonusCitizensCount(string StageID)
    {
        for (int i = 0; i < BonusRunnerStageCitizens.Length; i++)
        {
            if (BonusRunnerStageCitizens[i].RootStageID == StageID)
                return BonusRunnerStageCitizens[i].CitizensCount;
        }

        return 0;
    }

    public string GetBonusStageRootStageNumber(string StageID)
    {
        for (int i = 0; i < BonusRunnerStageCitizens.Length; i++)
        {
            if (BonusRunnerStageCitizens[i].RootStageID == StageID)
                return BonusRunnerStageCitizens[i].RootStageNumber;
        }

        return string.Empty;
    }

    #region Curved World
    
    [Header("== Curved World Params For Phases ==")]

    public CurvedWorldParams CurvedWorldParams;
    #endregion

    #region Boss1 Params
    [Header("== Boss Fight 1 ==")]
    public Boss1Structure Boss1Parameter;
    #endregion
    
    #region Boss2 Params

    [Header("== Boss Fight 2 ==")]
    
    #region Phase1
    [Header("Runner Boss - Phase1")]
    public float              Phase1_TimeToBridge;
    public float              Phase1_BridgeCount;
    public float DamageToPimm;
    public float ObstacleSlowDown_Speed;
    public float ObstacleSlowDown_RecoveryOverTime;
    public RunnerEnemyStructure RunnerBoss;
    public float                DistanceToBossBoost;
    
    public GameObject HamsterBallPrefab;
    public GameObject MarloHamsterBallPrefab;
    
    public float BrokenPiecesMass;
    public float BrokenPiecesDisappearTimer;
    public float RandomExplosionForce_X_Max;
    public float RandomExplosionForce_X_Min;
    public float RandomExplosionForce_Y_Max;
    public float RandomExplosionForce_Y_Min;
    public float RandomExplosionForce_Z_Max;
    public float RandomExplosionForce_Z_Min;
    #endregion

    #region Phase2
    [Header("Runner Boss - Phase2")]
    public float          B2P2_PimmGetHitInvincibilityTime;
    public GameObject AdditionalBossPrefab;
    public float Phase2BossDamage;

    [Header("-- Status 1 : only boss --")]
    public int   Status1_TargetAttackTimes;
    
    [Header("-- Status 2 : boss and Sml car --")]
    public int   Status2_TargetAttackTimes;
    
    [Header("-- Status 3 : boss and Med car --")]
    public int   Status3_TargetAttackTimes;
    
    [Header("-- Status 4 : boss and Lrg car, end by time --")]
    public float Status4_Timer;
    public float Status1_AtkFrequency_Min;
    public float Status1_AtkFrequency_Max;
    public float Status2_AtkFrequency_Min;
    public float Status2_AtkFrequency_Max;
    public float BossChangeLaneFrequency_Min;
    public float BossChangeLaneFrequency_Max;
    public float SmlCarDamage;
    public float SmlCarChangeLaneFrequency_Min;
    public float SmlCarChangeLaneFrequency_Max;
    public float Status3_AtkFrequency_Min;
    public float Status3_AtkFrequency_Max;
    public float MedCarDamage;
    public float MedCarChangeLaneFrequency_Min;
    public float MedCarChangeLaneFrequency_Max;
    public float Status4_AtkFrequency_Min;
    public float Status4_AtkFrequency_Max;
    public float LrgCarDamage;
    public float LrgCarChangeLaneFrequency_Min;
    public float LrgCarChangeLaneFrequency_Max;
    #endregion

    #region Phase3
    [Header("Runner Boss - Phase3")]
    public SecondBossFightPhase3Structure SecondBossFightPhase3Parameter;
    #endregion
    
    
    #endregion

    #region BF3

    [Header("== Third Boss  ==")]
    public ThirdBossFightStructure ThirdBossFightParameter;
    public ThirdBossFightPhase2Structure ThirdBossFightPhase2Parameter;
    public ThirdBossFightPhase3Structure ThirdBossFightPhase3Parameter;

    #endregion

    #region MF1

    [Header("== First Mini Boss  ==")]
    public FirstMiniBossFightStructure FirstMiniBossFightParameter;

    #endregion
    
    #region MF2

    [Header("== Second Mini Boss  ==")]
    public SecondMiniBossFightStructure SecondMiniBossFightParameter;

    #endregion

    #region MF3

    [Header("== Third Mini Boss  ==")]
    public ThirdMiniBossFightStructure ThirdMiniBossFightParameter;

    #endregion

    // === Hit Stop ===
    [Header("Hit Stop parameters")] 
    public HitStopParamStructure HitStopParams = null;


    // Poisoning
    [Header("Poison Parameters")]
    public float DoT_DmgPerSec;
    public float DoT_EffectSec;

    // Fear
    public float Fear_AddPercentOfRequireHit;
    public float Fear_EffectSec;

    [Header("Drunk Statsu Parameters")]
    public DrunkStatusStructure DrunkStatusParameter;
    
    [Header("GoodieBag Parameters")]
    public GoodieBagParameters GoodieBagParameter;

    [Header("Fighter related")]
    public PushAndCounterStructure PushAndCounterParameter;
    
    public ExecutionParameterStructure ExecutionResourcesParameter;

    public DamageLabelParam[]            DamageLabelParameter;
    public ComboCounterParameters[]      ComboUIParameters;

    //Attacking Bonus Point System
    public AttackBonusPointParameterStructure AttackBonusSystemParameter;
    
    [Header("TIA Reward Parameters")] 
    public int TIAMaxRewardSeeds;
    
    #region Tutorial Parameters


    
    [Header("Tutorial B3 position setting")]
    [SerializeField]
    private Vector3 _tutorialB3Position;
    [SerializeField]
    private Vector3 _tutorialB3Rotation;

    public Vector3 TutorialB3Position =>_tutorialB3Position;
    public Vector3 TutorialB3Rotation => _tutorialB3Rotation;
    
    #endregion

    public ComboCounterParameters GetComboCounterData(int ComboNumber)
    {
        for (int i = 0; i < ComboUIParameters.Length; i++)
        {
            if (ComboNumber > ComboUIParameters[i].ComboTo)
                continue;

            return ComboUIParameters[i];
        }
        
        return ComboUIParameters[ComboUIParameters.Length - 1];
    }
    public DamageLabelParam GetDamageLabelData(eDamageLabelType type)
    {
        for (int i = 0; i < DamageLabelParameter.Length; i++)
        {
            if (DamageLabelParameter[i].DamageType == type)
                return DamageLabelParameter[i];
        }
        
        return null;
    }

    public MultiAttacks GetUsingEnemyRegularAttacks()
    {   
        MultiAttacks multiAttacks = this.enemyMultiAttacks;

        if (StageDataMgr.Instance.CurrentPlayStage != null)
        {
            var worldID = StageDataMgr.Instance.GetWorldIDByStageID();
            ProgressionFighterStructure test = this.GetFighterParameterByWorldID(worldID);
            multiAttacks             = test.enemyMultiAttacks;
        }


        // 處理掉超過兩隻同時打的資料
        var list = multiAttacks.AttackSets.OrderByDescending(set => set.EnemiesCount).ToList();
        foreach (var attackSet in list)
        {
            if (attackSet.EnemiesCount >= 3)
            {
                attackSet.EnemiesCount = 2;
            }
        }

        multiAttacks.AttackSets = list.ToArray();
        
        // 處理掉超過兩隻同時打的資料 End

        return multiAttacks;
    }

    #region Last Hit Related

    [Header("Last Hit Related")]
    public LastHitSlowMotionStructure LastHitSlowMotionParameters;

    #endregion

    public MultiAttacks EnemyMultiAttacks
    {
        get { return enemyMultiAttacks; }
        set { enemyMultiAttacks = value; }
    }

    public GameObject GetEnemyPrefab(eEnemyType type)
    {
        for (int i = 0; i < this.EnemyPrefab.Length; i++)
        {
            if (EnemyPrefab[i].EnemyType == type)
                return EnemyPrefab[i].PrefabObject;
        }
        
        return null;
    }

    #region BF World-based setting

    public ProgressionFighterStructure GetFighterParameterByWorldID(string WorldID)
    {
        for (int i = 0; i < this.FighterParameterPerWorld.Length; i++)
        {
            if (FighterParameterPerWorld[i].WorldID == WorldID)
                return FighterParameterPerWorld[i];
        }

        return null;
    }

    #endregion

    public BlockingDisArmedParameters GetDisArmedParameters(eEnemyType type)
    {
        for (int i = 0; i < EnemyBlockingDisArmedParameters.Count; i++)
        {
            if (EnemyBlockingDisArmedParameters[i].EnemyType == type)
                return EnemyBlockingDisArmedParameters[i];
        }

        Debug.LogError(type + " DisArmedParameters undefined");
        return null;
    }

    #region UI Resolution Related
    [Header("UI Resolution Related")]

    [SerializeField]
    private bool _enableViewportChange = true;
    [SerializeField]
    private bool _enableCanvasScalerChange = true;
    [SerializeField]
    private bool _enablePartialUIPositionChange = true;

    public bool EnableViewportChange
    {
        get { return _enableViewportChange; }
    }
    public bool EnableCanvasScalerChange
    {
        get { return _enableCanvasScalerChange; }
    }
    public bool EnablePartialUIPositionChange
    {
        get { return _enablePartialUIPositionChange; }
    }
    #endregion
    
    #region UI Realted
    [Header("UI Related")] 
    
    [SerializeField] 
    private bool  _enableHPBarScaleX = true;

    [SerializeField]
    private float _pimmHPBarTweenDuration = 0.5f;
    
    [Range(0, 1)]
    [SerializeField]
    private float _dynamicZoomInLerpParameter = 0.2f;

    [SerializeField] 
    private float _flashCutEffectDuration = 0.3f;
    
    public float FlashCutEffectDuration
    {
        get { return _flashCutEffectDuration; }
    }
    
    public bool EnableHPBarScaleX => _enableHPBarScaleX;
    public float PimmHPBarTweenDuration => _pimmHPBarTweenDuration;
    public float DynamicZoomInLerpParameter => _dynamicZoomInLerpParameter;
    #endregion
    
    #region Test Related
    [SerializeField]
    private bool _testKOCurve = false;
    [SerializeField]
    private float _testDotsSpeed = 0.5f;
    public bool TestKOCurve => _testKOCurve;
    public float TestDotsSpeed => _testDotsSpeed;
    #endregion
    
    #region Backup from old parameters_defination
    [Header("Base TimeScales")]
    public float FightingSceneBaseTimeScale = 1;
    public float RunnerSceneBaseTimeScale = 1;

    [Header("------------------------------------------")]
    [Tooltip("This variable means the min latency between each attack from B")]
    public float Minimum_Outer_Attack_Latency = 2.0f;

    [Header("Params of attacks in A.")]
    [Tooltip(
        "The 'least common multiple' of dizzy punch from Pim, work every X times of this variable.")]
    public int DizzyPuncLCM = 10;

    [Tooltip(
        "After the enemy entering position A, the is the latency for checking if it's able to do a regular attack in A.")]
    public float EnemyCheckAbleToDoRegualrWindUpALatency = 0.5f;

    [Tooltip(
        "If it's able to do a regular attack in A for the enemy, this is the delay time of trying to do this action.")]
    public float EnemyTryToDoRegualrWindUpADelay = 1f;

    public List<GameObject> LstEnemyGroup = new List<GameObject>();

    public List<BattleEnemyID> StageToBattleEnemy = new();
    #endregion
}
