using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// Execution resources that given from different types of attack
    /// </summary>
    [System.Serializable]
    public class AttackBonusPointParameterStructure
    {
        /// <summary>
        /// regular attack adds "RegularAttackPoint" points
        /// </summary>
        /// <value></value>
        public int RegularAttackPoint => _regularAttackPoint;

        /// <summary>
        /// perfect attack adds "PerfectAttackPoint" points
        /// </summary>
        /// <value></value>
        public int PerfectAttackPoint => _perfectAttackPoint;

        /// <summary>
        /// charged attack adds "ChargedAttackPoint" points
        /// </summary>
        /// <value></value>
        public int ChargedAttackPoint => _chargedAttackPoint;

        /// <summary>
        /// if accumulated points is greater than "AttackBonusThreshold", the the effect will be triggered
        /// </summary>
        /// <value></value>
        public int AttackBonusThreshold => _attackBonusThreshold;

        /// <summary>
        /// When certain threshold achieved, Pim will gained this amount of bonus effect.
        /// 
        /// So far it affected Damage done only.
        /// </summary>
        /// <value></value>
        public float DamageBonus => _damageBonus;

        /// <summary>
        /// The particle prefab object for spawn control
        /// </summary>
        /// <value></value>
        public GameObject BonusParticlePrefab => _bonusParticlePrefab;

        /// <summary>
        /// The real bonus added value for DisarmProcessValue, default value: 0.5 (50%) per charged attack
        /// </summary>
        public float DisarmProcessValueBonus => _disarmProcessValueBonus;

        /// <summary>
        /// How hard the screen will trigger CameraShake, default value: 0.9 (90%)
        /// </summary>
        public float CameraShakeBonusIntensity => _cameraShakeBonusIntensity;

        /// <summary>
        /// The type of AddaptiveReaction to trigger in GetHit State, so far it is designed only for bonus CA, but we also can
        /// make enemy to do certain reaction when getting hit by normal attack in combo.
        /// </summary>
        public eAdditiveAnimType BonusAdditiveGetHitType => _bonusAdditiveGetHitType;

        /// <summary>
        /// if true, Pim.Resources will be 0 if the parry Enemy hit Pim's head
        /// </summary>
        public bool ParryEnemyResetPoints => _parryEnemyResetPoints;

        /// <summary>
        /// if true, Pim.Resources will be 0 if Pim got any counter or TIA
        /// </summary>
        public bool CounterSpecialAndTIAResetPoints => _counterSpecialAndTIAResetPoints;

        /// <summary>
        /// A null prefab is allowed here; this class does not check it.
        /// </summary>
        [SerializeField]
        private GameObject _bonusParticlePrefab;

        /// <summary>
        /// Default values give 1 regular, 2 perfect and 3 charged points against a threshold of 10.
        /// For example, four charged attacks give 12 and reach it, while three give only 9.
        /// </summary>
        [SerializeField]
        private int _regularAttackPoint = 1;

        [SerializeField]
        private int _perfectAttackPoint = 2;

        [SerializeField]
        private int _chargedAttackPoint = 3;

        /// <summary>
        /// The getter comment says "greater than". With the defaults, a total of exactly 10 does
        /// not count under that rule.
        /// </summary>
        [SerializeField]
        private int _attackBonusThreshold = 10;

        /// <summary>
        /// The default 100 is a raw float. Its unit, flat amount or percent, is set by the code
        /// that reads it.
        /// </summary>
        [SerializeField]
        private float _damageBonus = 100f;

        /// <summary>
        /// The default 0.5 is the charged-attack share added to disarm progress, the same scale as
        /// the disarm process values.
        /// </summary>
        [SerializeField]
        private float _disarmProcessValueBonus = 0.5f;

        /// <summary>
        /// The default 0.9 stands for 90% shake intensity.
        /// </summary>
        [SerializeField]
        private float _cameraShakeBonusIntensity = 0.9f;

        [SerializeField]
        private eAdditiveAnimType _bonusAdditiveGetHitType = eAdditiveAnimType.REGULAR_ATTACK_GET_CHARGED;

        /// <summary>
        /// Both reset flags default to true, so the accumulated points are cleared on these events
        /// unless they are turned off in the Inspector.
        /// </summary>
        [SerializeField]
        private bool _parryEnemyResetPoints = true;

        [SerializeField]
        private bool _counterSpecialAndTIAResetPoints = true;
    }
}
