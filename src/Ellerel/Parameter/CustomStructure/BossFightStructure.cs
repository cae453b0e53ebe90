/*
 * Holds Inspector-tuned parameters for boss and mini-boss fights as Unity-serializable classes
 * whose private SerializeField values are exposed through properties. The classes nest: a
 * first-mini-boss structure holds fight data, which holds basic and final throwing sets, which
 * hold three-lane throwing indexes. The second mini-boss pairs per-phase data with bomb-flying
 * structures that hold four-height throwing patterns. The third mini-boss reuses the three-lane
 * index type for its stage bomb patterns, and a ratio class picks a cage type by weighted random
 * draw. Apart from those helpers and one setter on the blocked ratio, members only return stored
 * values.
 */
using System.Collections.Generic;
using Ellerel.Character.CustomStructure;
using Ellerel.Utility.CustomStructure;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// Phase 2 settings for the third boss; every property is a plain getter over one field, so
    /// nothing here changes a value at runtime.
    /// </summary>
    [System.Serializable]
    public class ThirdBossFightPhase2Structure
    {
        [SerializeField, Tooltip("How many sections does a crate group have?")]
        private IntTwoValueAtttribute _minMaxCratesForGroup;

        [SerializeField, Tooltip("How many gap sections between each crate group?")]
        private IntTwoValueAtttribute _minMaxGap;

        [SerializeField]
        private int _citizenAmountOnScaffold = 4;

        [SerializeField]
        private int _citizenSpawnAmount = 4;

        /// <summary>
        /// Regular and fury variants come in pairs here and below; by default fury mode gets a
        /// higher reset gate (6 versus 2) and half the attack latency (2 versus 4).
        /// </summary>
        [SerializeField]
        private int _resetingAttackGate = 2;

        [SerializeField]
        private int _furyResetingAttackGate = 6;

        [SerializeField]
        private int _universeAttackDamage = 10;

        [SerializeField]
        private float _delayAttackAfterRotating = 0.67f;

        /// <summary>
        /// By default the fury-mode scaffold gate (1) sits below the end-phase gate (2).
        /// </summary>
        [SerializeField]
        private int _furyModeScaffoldGate = 1;

        [SerializeField]
        private int _endPhaseScaffoldGate = 2;

        [SerializeField]
        private float _regularModeAttackLatency = 4;

        [SerializeField]
        private float _furyModeAttackLatency = 2;

        /// <summary>
        /// Both values are offsets from the player's section: with the player in section 10 and the
        /// defaults, the head is section 15 and the tail section 9, a span of seven sections.
        /// </summary>
        [Header("Spawn Crates Related"),
         Tooltip("the head section will be player's section + HeadSpawnSection"), SerializeField]
        private int _headSpawnSection = 5;

        [Tooltip("the tail section will be player's section - TailSpawnSection"), SerializeField]
        private int _tailSpawnSection = 1;

        public int HeadSpawnSection => _headSpawnSection;
        public int TailSpawnSection => _tailSpawnSection;
        public IntTwoValueAtttribute MinMaxGap => _minMaxGap;
        public IntTwoValueAtttribute MinMaxCratesForGroup => _minMaxCratesForGroup;

        public int UniverseAttackDamage => _universeAttackDamage;
        public int RegularResetingAttackGate => _resetingAttackGate;
        public int FuryResetingAttackGate => _furyResetingAttackGate;
        public int CitizenSpawnAmount => _citizenSpawnAmount;
        public int FuryModeScaffoldGate => _furyModeScaffoldGate;
        public int EndPhaseScaffoldGate => _endPhaseScaffoldGate;
        public float FuryModeAttackLatency => _furyModeAttackLatency;
        public int CitizenAmountOnScaffold => _citizenAmountOnScaffold;
        public float RegularModeAttackLatency => _regularModeAttackLatency;
        public float DelayAttackAfterRotating => _delayAttackAfterRotating;
    }

    /// <summary>
    /// Phase 3 settings for the third boss; every regular/fury pair defaults to equal values, so
    /// the two modes only differ once they are tuned apart.
    /// </summary>
    [System.Serializable]
    public class ThirdBossFightPhase3Structure
    {
        [SerializeField]
        private AnimationCurve _animCurveInAir;

        [SerializeField]
        private float _regularAttackLatency = 1.5f;

        [SerializeField]
        private float _furyAttackLatency = 1.5f;

        [SerializeField]
        private float _regularAttackLatencyAfterGetHit = 5f;

        [SerializeField]
        private float _furyAttackLatencyAfterGetHit = 5f;

        [SerializeField]
        private float _regularBlockingReviveLatency = 8f;

        [SerializeField]
        private float _furyBlockingReviveLatency = 8f;

        [SerializeField]
        private float _regularDizzyReviveLatency = 8f;

        [SerializeField]
        private float _furyDizzyReviveLatency = 8f;

        /// <summary>
        /// Two damage values for the same failed event, the lighter one defaulting to half (5
        /// versus 10); unlike the integer damages elsewhere in this file they are floats.
        /// </summary>
        [SerializeField]
        private float _universeTIAFailedDamage = 10f;

        [SerializeField]
        private float _universeLighterTIAFailedDamage = 5f;

        [SerializeField]
        private float _beatUpFOV = 50f;

        /// <summary>
        /// Both gates default to values between 0 and 1, with the last-crush gate (0.1) below the
        /// fury gate (0.5).
        /// </summary>
        [SerializeField]
        private float _furyModeGate = 0.5f;

        [SerializeField]
        private float _lastCrushModeGate = 0.1f;

        [Header("== Tweening parameters in air=="), SerializeField]
        private float _durationTweeningInAir = 0.3f;

        public float RegularAttackLatency
        {
            get { return _regularAttackLatency; }
        }

        public float FuryAttackLatency
        {
            get { return _furyAttackLatency; }
        }

        public float RegularAttackLatencyAfterGetHit
        {
            get { return _regularAttackLatencyAfterGetHit; }
        }

        public float FuryAttackLatencyAfterGetHit
        {
            get { return _furyAttackLatencyAfterGetHit; }
        }

        public float RegularBlockingReviveLatency
        {
            get { return _regularBlockingReviveLatency; }
        }

        public float FuryBlockingReviveLatency
        {
            get { return _furyBlockingReviveLatency; }
        }

        public float RegularDizzyReviveLatency
        {
            get { return _regularDizzyReviveLatency; }
        }

        public float FuryDizzyReviveLatency
        {
            get { return _furyDizzyReviveLatency; }
        }

        public float UniverseTIAFailedDamage
        {
            get { return _universeTIAFailedDamage; }
        }

        public float UniverseLighterTIAFailedDamage
        {
            get { return _universeLighterTIAFailedDamage; }
        }

        public float BeatUpFOV
        {
            get { return _beatUpFOV; }
        }

        public float FuryModeGate
        {
            get { return _furyModeGate; }
        }

        public float LastCrushModeGate
        {
            get { return _lastCrushModeGate; }
        }

        public float DurationTweeningInAir
        {
            get { return _durationTweeningInAir; }
        }

        public AnimationCurve AnimCurveInAir
        {
            get { return _animCurveInAir; }
        }
    }

    /// <summary>
    /// Settings for the first mini-boss. FightData is an array of fight entries; each entry splits
    /// into basic and final throwing sets, and each set lists one three-lane index per throw
    /// alongside its animation speed and delays.
    /// </summary>
    [System.Serializable]
    public class FirstMiniBossFightStructure
    {
        [SerializeField]
        private FirstMiniBossFightData[] _fightData;

        [SerializeField]
        private int _bombDamage = 10;

        [SerializeField]
        private float _firstAttackDelay = 5f;

        [SerializeField]
        private float _attackDelayAfterGetHit = 2f;

        [SerializeField]
        private float _getHitInvincibilityTime = 2.5f;

        public int BombDamage => _bombDamage;
        public float FirstAttackDelay => _firstAttackDelay;
        public FirstMiniBossFightData[] FightData => _fightData;
        public float AttackDelayAfterGetHit => _attackDelayAfterGetHit;
        public float GetHitInvincibilityTime => _getHitInvincibilityTime;
    }

    /// <summary>
    /// One fight entry; its basic and final lists share the same set type, so both carry the same
    /// timing fields, including DelayAfterFinalThrowing.
    /// </summary>
    [System.Serializable]
    public class FirstMiniBossFightData
    {
        [SerializeField]
        private FirstMiniBossFightThrowingSet[] _basicThrowing;

        [SerializeField]
        private FirstMiniBossFightThrowingSet[] _finalThrowing;

        public FirstMiniBossFightThrowingSet[] BasicThrowingSet => _basicThrowing;
        public FirstMiniBossFightThrowingSet[] FinalThrowingSet => _finalThrowing;

    }

    [System.Serializable]
    public class FirstMiniBossFightThrowingSet
    {
        [SerializeField]
        private FirstMiniBossFightThrowingSetIndex[] _throwingIndexs;

        [SerializeField]
        private float _animationSpeed = 1f;

        [SerializeField]
        private float _delayBetweenEachThrowingSet = 0.5f;

        [SerializeField]
        private float _delayAfterFinalThrowing = 5f;

        public float AnimationSpeed => _animationSpeed;
        public float DelayAfterFinalThrowing => _delayAfterFinalThrowing;
        public float DelayBetweenEachThrowingSet => _delayBetweenEachThrowingSet;
        public FirstMiniBossFightThrowingSetIndex[] ThrowingIndexs => _throwingIndexs;
    }

    /// <summary>
    /// One throw across three lanes, each lane holding a projectile type; the helpers below turn
    /// those lanes into a list, a bomb index or bomb directions. The third mini-boss reuses this
    /// type for its stage patterns.
    /// </summary>
    [System.Serializable]
    public class FirstMiniBossFightThrowingSetIndex
    {
        [SerializeField]
        private eBossProjectileType _left;

        [SerializeField]
        private eBossProjectileType _middle;

        [SerializeField]
        private eBossProjectileType _right;

        public eBossProjectileType Left => _left;
        public eBossProjectileType Middle => _middle;
        public eBossProjectileType Right => _right;

        /// <summary>
        /// Builds a new three-element list on every call in left, middle, right order, including
        /// lanes that are not bombs, so callers can index it by lane.
        /// </summary>
        public IList<eBossProjectileType> GetProjectileList()
        {
            IList<eBossProjectileType> result = new List<eBossProjectileType>();
            result.Add(_left);
            result.Add(_middle);
            result.Add(_right);
            return result;
        }

        /// <summary>
        /// Checks right before middle, so the rightmost bomb lane wins: left and right both BOMB
        /// returns 2. A bomb only on the left and no bomb at all both fall through to 0, so a 0
        /// result does not by itself mean the left lane holds a bomb.
        /// </summary>
        public int GetSecondMiniBossBombIndex()
        {
            if (_right == eBossProjectileType.BOMB)
            {
                return 2;
            }
            else if (_middle == eBossProjectileType.BOMB)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Adds one direction per lane holding BOMB, in left, center, right order, so bombs on left
        /// and right yield [LEFT, RIGHT]; with no bomb the list is empty, and non-bomb types never
        /// add an entry.
        /// </summary>
        public IList<eBombDirection> GetThrowBombDirection ()
        {
            IList<eBombDirection> result = new List<eBombDirection>();
            if (_left == eBossProjectileType.BOMB)
            {
                result.Add(eBombDirection.LEFT);
            }

            if (_middle == eBossProjectileType.BOMB)
            {
                result.Add(eBombDirection.CENTER);

            }
            if (_right == eBossProjectileType.BOMB)
            {
                result.Add(eBombDirection.RIGHT);

            }

            return result;

        }
    }

    /// <summary>
    /// Settings for the second mini-boss: six phases A, B1, B2, C, D and E, each pairing a minimum
    /// stay duration with its own bomb-flying pattern, followed by shared timings for the bomb and
    /// citizen sequences.
    /// </summary>
    [System.Serializable]
    public class SecondMiniBossFightStructure
    {
        [Header("-- A Phase --"), SerializeField]
        private SecondMiniBossStructureData _dataA;

        [SerializeField]
        private SecondMiniBossFightBombFlyingStructure _bombFlyingStructureA;

        [Header("-- B I. Phase --"), SerializeField]
        private SecondMiniBossStructureData _dataB1;

        [SerializeField]
        private SecondMiniBossFightBombFlyingStructure _bombFlyingStructureB1;

        [Header("-- B II. Phase --"), SerializeField]
        private SecondMiniBossStructureData _dataB2;

        [SerializeField]
        private SecondMiniBossFightBombFlyingStructure _bombFlyingStructureB2;

        [Header("-- C Phase --"), SerializeField]
        private SecondMiniBossStructureData _dataC;

        [SerializeField]
        private SecondMiniBossFightBombFlyingStructure _bombFlyingStructureC;

        [Header("-- D Phase --"), SerializeField]
        private SecondMiniBossStructureData _dataD;

        [SerializeField]
        private SecondMiniBossFightBombFlyingStructure _bombFlyingStructureD;

        [Header("-- E Phase --"), SerializeField]
        private SecondMiniBossStructureData _dataE;

        [SerializeField]
        private SecondMiniBossFightBombFlyingStructure _bombFlyingStructureE;

        [SerializeField]
        private int _bombDamage = 10;

        [SerializeField]
        private float _surviveModeTimer = 20f;

        [SerializeField]
        private float _pimmGetHitInvincibilityTime = 2.5f;

        /// <summary>
        /// The bomb and citizen sequences use parallel fields (prepare delay, project delay,
        /// project gap, sequence gap, combo count); the defaults give bombs a combo of 5 with a
        /// project gap of 1, and citizens a combo of 3 with a gap of 3.
        /// </summary>
        [Header("-- Params for bombs sequence --"), SerializeField]
        private float _prepareBombDelayTime = 1f;

        [SerializeField]
        private float _projectBombDelayTime = 2f;

        [SerializeField]
        private float _projectBombGapTime = 1f;

        [SerializeField]
        private float _bombSequenceGapTime = 1.5f;

        [SerializeField]
        private int _bombComboCount = 5;

        [Header("-- Params for citizens sequence--"), SerializeField]
        private float _prepareCitizensDelayTime = 1f;

        [SerializeField]
        private float _projectCitizensDelayTime = 2f;

        [SerializeField]
        private float _projectCitizensGapTime = 3f;

        [SerializeField]
        private float _citizensSequenceGapTime = 2f;

        [SerializeField]
        private int _citizensComboCount = 3;

        public int BombDamage => _bombDamage;
        public float SurviveModeTimer => _surviveModeTimer;
        public float PimmGetHitInvincibilityTime => _pimmGetHitInvincibilityTime;
        public float PrepareBombDelayTime => _prepareBombDelayTime;
        public float ProjectBombDelayTime => _projectBombDelayTime;
        public float ProjectBombGapTime => _projectBombGapTime;
        public float BombSequenceGapTime => _bombSequenceGapTime;
        public int BombComboCount => _bombComboCount;
        public float PrepareCitizensDelayTime => _prepareCitizensDelayTime;
        public float ProjectCitizensDelayTime => _projectCitizensDelayTime;
        public float ProjectCitizensGapTime => _projectCitizensGapTime;
        public float CitizensSequenceGapTime => _citizensSequenceGapTime;
        public int CitizensComboCount => _citizensComboCount;
        public SecondMiniBossStructureData DataA => _dataA;
        public SecondMiniBossStructureData DataB1 => _dataB1;
        public SecondMiniBossStructureData DataB2 => _dataB2;
        public SecondMiniBossStructureData DataC => _dataC;
        public SecondMiniBossStructureData DataD => _dataD;
        public SecondMiniBossStructureData DataE => _dataE;
        public SecondMiniBossFightBombFlyingStructure BombFlyingStructureA => _bombFlyingStructureA;
        public SecondMiniBossFightBombFlyingStructure BombFlyingStructureB1 => _bombFlyingStructureB1;
        public SecondMiniBossFightBombFlyingStructure BombFlyingStructureB2 => _bombFlyingStructureB2;
        public SecondMiniBossFightBombFlyingStructure BombFlyingStructureC => _bombFlyingStructureC;
        public SecondMiniBossFightBombFlyingStructure BombFlyingStructureD => _bombFlyingStructureD;
        public SecondMiniBossFightBombFlyingStructure BombFlyingStructureE => _bombFlyingStructureE;
    }

    /// <summary>
    /// Per-phase data; it carries only the minimum stay duration for a phase, defaulting to 5.
    /// </summary>
    [System.Serializable]
    public class SecondMiniBossStructureData
    {
        [SerializeField]
        private float _minPhaseStayDuration = 5f;

        public float MinPhaseStayDuration => _minPhaseStayDuration;
    }

    /// <summary>
    /// One phase's bomb pattern: a delay before the first throw, then an array of bomb data
    /// entries, each a list of throwing patterns with its own spacing and closing delay.
    /// </summary>
    [System.Serializable]
    public class SecondMiniBossFightBombFlyingStructure
    {
        [SerializeField]
        private SecondMiniBossFightBombFlyingData[] _bombDatas;
        [SerializeField]
        private float _delayFirstThrowing = 3f;
        public float DelayFirstThrowing => _delayFirstThrowing;
        public SecondMiniBossFightBombFlyingData[] BombDatas => _bombDatas;

    }

    [System.Serializable]
    public class SecondMiniBossFightBombFlyingData
    {
        [SerializeField]
        private SecondMiniBossFightThrowingSetIndex[] _bombThrowingPatterns;
        /// <summary>
        /// The delay between patterns and the delay after the last pattern both default to 1.5.
        /// </summary>
        [SerializeField]
        private float _delayBetweenEachBombThrowing = 1.5f;
        [SerializeField]
        private float _delayAfterFinishThrowing = 1.5f;


        public float DelayAfterFinishThrowing => _delayAfterFinishThrowing;
        public float DelayBetweenEachBombThrowing => _delayBetweenEachBombThrowing;
        public SecondMiniBossFightThrowingSetIndex[] BombThrowingPatterns => _bombThrowingPatterns;
    }

    /// <summary>
    /// One throw across four heights, ground to high, each holding a projectile type; unlike the
    /// three-lane type it offers only the list helper.
    /// </summary>
    [System.Serializable]
    public class SecondMiniBossFightThrowingSetIndex
    {
        [SerializeField]
        private eBossProjectileType _ground;

        [SerializeField]
        private eBossProjectileType _low;

        [SerializeField]
        private eBossProjectileType _middle;

        [SerializeField]
        private eBossProjectileType _high;

        public eBossProjectileType Ground => _ground;
        public eBossProjectileType Low => _low;
        public eBossProjectileType Middle => _middle;
        public eBossProjectileType High => _high;

        /// <summary>
        /// Builds a new four-element list on every call in ground, low, middle, high order, so
        /// index 0 is the ground slot and index 3 the high slot.
        /// </summary>
        public IList<eBossProjectileType> GetProjectileList()
        {
            IList<eBossProjectileType> result = new List<eBossProjectileType>();
            result.Add(_ground);
            result.Add(_low);
            result.Add(_middle);
            result.Add(_high);
            return result;
        }
    }

    /// <summary>
    /// Settings for the third mini-boss, split into three stages, each with a bomb-throwing flag, a
    /// cage-type ratio and an array of three-lane bomb patterns, plus cage, damage, scrolling and
    /// per-stage bomb timing values.
    /// </summary>
    [System.Serializable]
    public class ThirdMiniBossFightStructure
    {
        [SerializeField]
        private float _goalOffsetY;

        [SerializeField]
        private bool _1stStageThrowingBombs;

        [SerializeField]
        private SpawnCageTypeRatio _1stStageSpawnCageTypeRatio;

        [SerializeField]
        private FirstMiniBossFightThrowingSetIndex[] _1stStageBombthrowingPattern;

        [SerializeField]
        private bool _2ndStageThrowingBombs;

        [SerializeField]
        private SpawnCageTypeRatio _2ndStageSpawnCageTypeRatio;

        [SerializeField]
        private FirstMiniBossFightThrowingSetIndex[] _2ndStageBombthrowingPattern;

        [SerializeField]
        private bool _3rdStageThrowingBombs;

        [SerializeField]
        private SpawnCageTypeRatio _3rdStageSpawnCageTypeRatio;

        [SerializeField]
        private FirstMiniBossFightThrowingSetIndex[] _3rdStageBombthrowingPattern;
        [SerializeField]
        private int _bombDamage = 10;

        [SerializeField]
        private int _fallingDamage = 10;

        [SerializeField]
        private int _totalCageAmounts = 90;

        [SerializeField]
        private float _getHitInvincibilityTime = 2.5f;

        /// <summary>
        /// With the defaults, the gates at 30 and 60 divide the 90 total cages into three runs of
        /// 30; raising TotalCageAmounts without moving the gates lengthens only the last run.
        /// </summary>
        [SerializeField]
        private int _2ndPhaseCageGateIndex = 30;

        [SerializeField]
        private int _3rdPhaseCageGateIndex = 60;

        [Header("Scrolling Parameters"), SerializeField]
        private float _startScrollingScreenDelay = 17f;

        [SerializeField]
        private float _scrollingDuration = 60f;

        /// <summary>
        /// The default bomb timings tighten stage by stage: the flying duration goes 5, 4, 3 and
        /// the delay between throws goes 1.5, 1, 1.
        /// </summary>
        [Header("1st Phase Bomb Parameters"), SerializeField]
        private float _startThrowingBombDelay = 12f;

        [SerializeField]
        private float _1stBombFlyingDuration = 5f;

        [SerializeField]
        private float _1stDelayBetweenEachBombThrowing = 1.5f;

        [Header("2nd Phase Bomb Parameters"), SerializeField]
        private float _2ndBombFlyingDuration = 4f;

        [SerializeField]
        private float _2ndDelayBetweenEachBombThrowing = 1f;

        [Header("3nd Phase Bomb Parameters"), SerializeField]
        private float _start3rdBombThrowingDelay = 5f;

        [SerializeField]
        private float _3rdBombFlyingDuration = 3f;

        [SerializeField]
        private float _3rdDelayBetweenEachBombThrowing = 1f;

        public int SecondPhaseCageGateIndex => _2ndPhaseCageGateIndex;
        public int ThirdPhaseCageGateIndex => _3rdPhaseCageGateIndex;
        public bool FirstStageThrowingBombs => _1stStageThrowingBombs;
        public bool SecondStageThrowingBombs => _2ndStageThrowingBombs;
        public bool ThirdStageThrowingBombs => _3rdStageThrowingBombs;
        public int BombDamage => _bombDamage;
        public float GoalOffsetY => _goalOffsetY;
        public int FallingDamage => _fallingDamage;
        public int TotalCageAmounts => _totalCageAmounts;
        public float GetHitInvincibilityTime => _getHitInvincibilityTime;
        public float StartScrollingScreenDelay => _startScrollingScreenDelay;
        public float Start3rdBombThrowingDelay => _start3rdBombThrowingDelay;

        public float ScrollingDuration => _scrollingDuration;

        public float StartThrowingBombDelay => _startThrowingBombDelay;
        public float FirstBombFlyingDuration => _1stBombFlyingDuration;
        public float SecondBombFlyingDuration => _2ndBombFlyingDuration;
        public float ThirdBombFlyingDuration => _3rdBombFlyingDuration;
        public float FirstDelayBetweenEachBombThrowing => _1stDelayBetweenEachBombThrowing;
        public float SecondDelayBetweenEachBombThrowing => _2ndDelayBetweenEachBombThrowing;
        public float ThirdDelayBetweenEachBombThrowing => _3rdDelayBetweenEachBombThrowing;
        public SpawnCageTypeRatio FirstStageSpawnCageTypeRatio => _1stStageSpawnCageTypeRatio;
        public SpawnCageTypeRatio SecondStageSpawnCageTypeRatio => _2ndStageSpawnCageTypeRatio;
        public SpawnCageTypeRatio ThirdStageSpawnCageTypeRatio => _3rdStageSpawnCageTypeRatio;
        public FirstMiniBossFightThrowingSetIndex[] FirstStageBombthrowingSets => _1stStageBombthrowingPattern;
        public FirstMiniBossFightThrowingSetIndex[] SecondStageBombthrowingSets => _2ndStageBombthrowingPattern;
        public FirstMiniBossFightThrowingSetIndex[] ThirdStageBombthrowingSets => _3rdStageBombthrowingPattern;
    }

    /// <summary>
    /// Three weights for a cage's type, each limited to 0–100 in the Inspector; they need not sum
    /// to 100, because GetRandomType draws over their total.
    /// </summary>
    [System.Serializable]
    public class SpawnCageTypeRatio
    {
        [Range(0f, 100f), SerializeField]
        private float _defaultRatio = 60f;

        [Range(0f, 100f), SerializeField]
        private float _citizenRatio = 20f;

        [Range(0f, 100f), SerializeField]
        private float _blockedRatio = 20f;

        public float DefaultRatio => _defaultRatio;
        public float CitizenRatio => _citizenRatio;

        /// <summary>
        /// The only settable member in this file, so changing it affects every later GetRandomType
        /// draw on this instance.
        /// </summary>
        public float BlockedRatio  {
            get => _blockedRatio;
            set => _blockedRatio = value;
        }

        /// <summary>
        /// Lays the weights end to end as bands and draws one number over their sum. With the
        /// 60/20/20 defaults the total is 100: a draw below 60 gives EMPTY, 60 up to below 80 gives
        /// HAS_CITIZEN, and the rest gives BLOCK.
        /// </summary>
        public eBossFightCage GetRandomType()
        {
            float range_init_value = 0f;
            float range_with_default = _defaultRatio;
            float range_with_default_and_citizen = range_with_default + _citizenRatio;
            float range_end_value = range_with_default_and_citizen + _blockedRatio;

            // Unity's float Random.Range can return its maximum, which always lands in the final
            // branch; if all three weights are 0 the draw is 0, both half-open checks fail, and
            // BLOCK is returned.
            float result = UnityEngine.Random.Range(range_init_value, range_end_value);
            // A zero weight makes its band empty: with the default weight at 0, a draw of 0 fails
            // this check and is tested against the citizen band instead.
            if (result >= range_init_value && result < range_with_default)
            {
                return eBossFightCage.EMPTY;
            }
            else if (result >= range_with_default && result < range_with_default_and_citizen)
            {
                return eBossFightCage.HAS_CITIZEN;
            }
            else
            {
                return eBossFightCage.BLOCK;
            }
        }
    }
}
