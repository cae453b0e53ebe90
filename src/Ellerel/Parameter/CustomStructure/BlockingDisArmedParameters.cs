using DG.Tweening;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// These parameters especially for Boss-Stage (combat_Boss_D01_StageScene), it is for a so called "Disarm" system.
    /// </summary>
    [System.Serializable]
    public class BlockingDisArmedParameters
    {
        /// <summary>
        /// EnemyType we are going to set this disarm status for
        /// </summary>
        /// <value></value>
        public eEnemyType EnemyType => _enemyType;
        /// <summary>
        /// When we performed regular attack, the actual value added to process value
        /// </summary>
        /// <value></value>
        public float RegularAttackProcessValue => _regularAttackProcessValue;
        /// <summary>
        /// When we performed perfect attack, the actual value added to process value
        /// </summary>
        /// <value></value>
        public float PerfectAttackProcessValue => _perfectAttackProcessValue;
        /// <summary>
        /// The added value for full-charge CA is like:
        /// PerfectAttack + FullCharge(UI isn't shown):
        /// 0.1(default process value of perfect attack) + 0.5(fullcharge CA) = 0.6 (total process value)
        /// </summary>
        /// <value></value>
        public float FullChargeProcessValue => _fullChargeProcessValue;
        /// <summary>
        /// The added value for medium-charge CA is like:
        /// PerfectAttack + FullCharge(UI isn't shown):
        /// 0.1(default process value of perfect attack) + 0.4(medium-charge CA) = 0.5 (total process value)
        /// </summary>
        /// <value></value>
        public float MediumChargeProcessValue => _mediumChargeProcessValue;
        /// <summary>
        /// normal state process value threshold, above that, this "perform disarm status"
        /// </summary>
        /// <value></value>
        public float SuccessProcessThreshold => _successProcessThreshold;
        /// <summary>
        /// when wasn't attacked within 0.5 sec of the idle for this status, the process value tween back to zero.
        /// </summary>
        /// <value></value>
        public float TweenBackProcessDuration => _tweenBackProcessDuration;
        /// <summary>
        /// Ease type for the tweening 'TweenBackProcessValue"
        /// </summary>
        /// <value></value>
        public DG.Tweening.Ease TweenBackProcessEaseType => _tweenBackProcessEaseType;

        [SerializeField]
        private eEnemyType _enemyType;
        [SerializeField]
        private float _regularAttackProcessValue = 0.1f;
        [SerializeField]
        private float _perfectAttackProcessValue = 0.2f;
        /// <summary>
        /// The full charge and medium charge values are added on top of the attack value.
        /// </summary>
        [SerializeField]
        private float _fullChargeProcessValue = 0.6f;
        [SerializeField]
        private float _mediumChargeProcessValue = 0.5f;
        /// <summary>
        /// For example, a perfect attack of 0.2 plus a full charge of 0.6 gives 0.8, which stays
        /// under 0.9. A second hit is needed before the tween back starts.
        /// </summary>
        [SerializeField]
        private float _successProcessThreshold = 0.9f;

        /// <summary>
        /// Progress eases back to zero over 1.1 s using InQuart, which starts slow and then drops
        /// quickly.
        /// </summary>
        [SerializeField]
        private float _tweenBackProcessDuration = 1.1f;
        [SerializeField]
        private DG.Tweening.Ease _tweenBackProcessEaseType = Ease.InQuart;
    }
}
