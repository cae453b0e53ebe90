/*
 * Serializable settings classes that Unity saves with the owning asset or component and shows in
 * the Inspector. Each class keeps its values in private [SerializeField] fields and exposes them
 * only through getter-only properties, so game code can read these tuning numbers but cannot
 * assign them through these types. Field initializers are the defaults a new instance starts with,
 * and values saved in the Inspector replace them on load. SecondBossFightPhase3Structure nests
 * three SecondBossFightBombFlyingStructure objects, one under each enemy-size header, next to its
 * own explosion and damage values.
 */
using System;
using UnityEngine;


namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// Four damage amounts, one per step. The defaults rise by 20 at each step (20, 40, 60, 80).
    /// They are ints, unlike the float damage values in Boss1Structure.
    /// </summary>
    [Serializable]
    public class PimmPerfectAtkDmgSetting
    {
        [SerializeField]
        private int _pimmPerfectAttackDamage_1st = 20;
        [SerializeField]
        private int _pimmPerfectAttackDamage_2nd = 40;
        [SerializeField]
        private int _pimmPerfectAttackDamage_3rd = 60;
        [SerializeField]
        private int _pimmPerfectAttackDamage_4th = 80;

        public int Damage_1st { get { return _pimmPerfectAttackDamage_1st; } }
        public int Damage_2nd { get { return _pimmPerfectAttackDamage_2nd; } }
        public int Damage_3rd { get { return _pimmPerfectAttackDamage_3rd; } }
        public int Damage_4th { get { return _pimmPerfectAttackDamage_4th; } }
    }

    /// <summary>
    /// No field here has an initializer, so a new instance reads 0, 0 and false until values are
    /// saved for it in the Inspector.
    /// </summary>
    [Serializable]
    public class LastHitSlowMotionStructure
    {
        [SerializeField] private float _lastHitTimeScale;
        [SerializeField] private float _duration;
        [SerializeField] private bool _testInEachRegularAtk;

        public float LastHitTimeScale
        {
            get { return this._lastHitTimeScale; }
        }

        public float Duration
        {
            get { return this._duration; }
        }

        public bool TestInEachRegularAtk
        {
            get { return _testInEachRegularAtk; }
        }
    }


    /// <summary>
    /// Tuning values for the first boss fight. Every field is a float, MaxHP included. The getters
    /// below come in a different order from the field declarations, but each one returns the field
    /// with the matching name.
    /// </summary>
    [Serializable]
    public class Boss1Structure
    {
        [SerializeField]
        private float _maxHP = 380;

        [SerializeField]
        private float _bombDamage = 10;
        [SerializeField]
        private float _attackDamage = 20;

        [SerializeField]
        private float _pimmGetHitInvincibilityTime = 2.5f;
        [SerializeField]
        private float _reviveLatencyInBeatUpState = 5;


        [SerializeField]
        private float _regularAttackLatency    = 1.5f;
        [SerializeField]
        private float _regularThrowingBombLatency = 3;

        /// <summary>
        /// With the defaults, the super fury gate (0.1) is below the fury gate (0.5), and the
        /// attack latency shrinks from 1.5 (regular) to 1.2 (fury) to 0.8 (super fury). Nothing in
        /// this class keeps these orderings if the values are edited.
        /// </summary>
        [SerializeField]
        private float _furyModeGate = 0.5f;
        [SerializeField]
        private float _superFuryModeGate = 0.1f;
        [SerializeField]
        private float _furyAttackLatency = 1.2f;
        [SerializeField]
        private float _superFuryAttackLatency = 0.8f;

        [SerializeField]
        private float _furyThrowingBombDelay = 10;
        [SerializeField]
        private float _furyThrowingBombLatency = 2;

        [SerializeField]
        private float _enableFuryThrowModeLatency = 10;
        [SerializeField]
        private float _furyThrowActionLatency = 0.75f;

        [SerializeField]
        private float _firstAttackDelayTime = 3.0f;

        [SerializeField]
        private float _furyModeAttackDelayTime = 2.0f;


        public float MaxHP                      => _maxHP;
        public float BombDamage                 => _bombDamage;
        public float AttackDamage               => _attackDamage;
        
        public float FuryModeGate               => _furyModeGate;
        public float FuryAttackLatency          => _furyAttackLatency;
        public float SuperFuryAttackLatency     => _superFuryAttackLatency;
        public float SuperFuryModeGate          => _superFuryModeGate;
        public float FirstAttackDelayTime       => _firstAttackDelayTime;
        
        public float RegularAttackLatency       => _regularAttackLatency;

        public float FuryThrowingBombDelay      => _furyThrowingBombDelay;
        public float FuryThrowActionLatency     => _furyThrowActionLatency;
        public float FuryModeAttackDelayTime    => _furyModeAttackDelayTime;
        
        public float FuryThrowingBombLatency    => _furyThrowingBombLatency;
        public float RegularThrowingBombLatency => _regularThrowingBombLatency;

        public float EnableFuryThrowModeLatency => _enableFuryThrowModeLatency;

        public float ReviveLatencyInBeatUpState => this._reviveLatencyInBeatUpState;

        public float PimmGetHitInvincibilityTime => this._pimmGetHitInvincibilityTime;
    }


    /// <summary>
    /// Each [Header] label only adds a caption above the field that follows it in the Inspector. It
    /// has no effect on the stored values.
    /// </summary>
    [Serializable]
    public class SecondBossFightPhase3Structure
    {
        [Header("-- Params for Small enemy --")]
        [SerializeField]
        private SecondBossFightBombFlyingStructure _smallBombFlyingStructure;
        
        [Header("-- Params for Medium enemy --")]
        [SerializeField]
        private SecondBossFightBombFlyingStructure _mediumBombFlyingStructure;
        
        [Header("-- Params for Large enemy --")]
        [SerializeField]
        private SecondBossFightBombFlyingStructure _largeBombFlyingStructure;

        
        /// <summary>
        /// This header sits above the mass, the six explosion-force bounds and the disappear timer
        /// that follow. None of these has an initializer, so each starts at 0.
        /// </summary>
        [Header("-- Params for Marlo's ball explosion--")]
        
        [SerializeField]
        private float _ballPiecesMass;

        /// <summary>
        /// Each axis has its own pair of bounds, declared Max first and then Min. The class keeps
        /// each pair exactly as entered and does not check that Min is at most Max.
        /// </summary>
        [SerializeField]
        private float _randomExplosionForce_X_Max;
        [SerializeField]
        private float _randomExplosionForce_X_Min;
        [SerializeField]
        private float _randomExplosionForce_Y_Max;
        [SerializeField]
        private float _randomExplosionForce_Y_Min;
        [SerializeField]
        private float _randomExplosionForce_Z_Max;
        [SerializeField]
        private float _randomExplosionForce_Z_Min;

        [SerializeField]
        private float _ballPiecesDisappearTimer;
        
        /// <summary>
        /// Unlike the explosion values above, these four fields have defaults: 2.5, 5.0, 10 and 3.
        /// HitCountsToKillBoss is the only int in the class.
        /// </summary>
        [SerializeField]
        private float _b2P3_PimmGetHitInvincibilityTime = 2.5f;
        [SerializeField]
        private float _projectileDelayAfterHitBossTime = 5.0f;
        
        
        [SerializeField]
        private float _bombsDamageToPimm = 10f;
        [SerializeField]
        private int _hitCountsToKillBoss = 3;
        
        /// <summary>
        /// These getters return the nested objects themselves rather than copies, so every caller
        /// shares the instances that this object holds.
        /// </summary>
        public SecondBossFightBombFlyingStructure SmallBombFlyingStructure => this._smallBombFlyingStructure;
        public SecondBossFightBombFlyingStructure MediumBombFlyingStructure => this._mediumBombFlyingStructure;
        public SecondBossFightBombFlyingStructure LargeBombFlyingStructure => this._largeBombFlyingStructure;
        public float B2P3_PimmGetHitInvincibilityTime => this._b2P3_PimmGetHitInvincibilityTime;
        public float BombsDamageToPimm => this._bombsDamageToPimm;
        public int HitCountsToKillBoss => this._hitCountsToKillBoss;
        public float ProjectileDelayAfterHitBossTime => this._projectileDelayAfterHitBossTime;
        public float BallPiecesMass => this._ballPiecesMass;
        public float RandomExplosionForce_X_Max => this._randomExplosionForce_X_Max;
        public float RandomExplosionForce_X_Min => this._randomExplosionForce_X_Min;
        public float RandomExplosionForce_Y_Max => this._randomExplosionForce_Y_Max;
        public float RandomExplosionForce_Y_Min => this._randomExplosionForce_Y_Min;
        public float RandomExplosionForce_Z_Max => this._randomExplosionForce_Z_Max;
        public float RandomExplosionForce_Z_Min => this._randomExplosionForce_Z_Min;
        public float BallPiecesDisappearTimer => this._ballPiecesDisappearTimer;
    }
}
