using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// Slow down parameters for each manual attack in the stage: PimHoldForAttack → PimAttack.
    /// 
    /// If player push the button for e.g. 0.5 seconds while the enemy is attacking (in the motion of the attacking)
    /// in slowdown moment, PimAttack → EnemyDizzy.
    /// After the enemy is dizzyed, the slowdown effect will be reset.
    /// </summary>
    [Serializable]
    public class SlowdownParamsOfMultiAttack
    {
        /// <summary>
        /// holding for 'startDelay' seconds to trigger slowdown
        /// </summary>
        /// <value></value>
        public float StartDelay => startDelay;
        /// <summary>
        /// The duration for slowdown moment
        /// </summary>
        /// <value></value>
        public float Duration => duration;
        /// <summary>
        /// The value of time scale for slowdown (holding button) moment, default 0.5
        /// </summary>
        /// <value></value>
        public float TimeScale => timeScale;

        /// <summary>
        /// holding for 'startDelay' seconds to trigger slowdown
        /// </summary>
        [Tooltip("holding for 'startDelay' seconds to trigger slowdown")]
        [SerializeField] private float startDelay = 0.5f;
        /// <summary>
        /// the slowdown will exist for (duration * 1/timeScale) seconds
        /// </summary>
        [Tooltip("the slowdown will exist for (duration * 1/timeScale) seconds")]
        [SerializeField] private float duration = 0.3f;
        /// <summary>
        /// The speed of the time for slowdown.
        /// 
        /// 0.5 - there will be 1/2 speed (1 sec will be 2 sec for us).
        /// 0.2 - there will be 1/5 speed (1 sec will be 5 sec for us).
        /// </summary>
        [SerializeField] private float timeScale = 0.5f;
    }
}
