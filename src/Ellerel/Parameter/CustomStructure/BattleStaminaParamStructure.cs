using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// Battle stamina parameters include decay rate, perfect time reward amount.
    /// </summary>
    [Serializable]
    public class BattleStaminaParamStructure
    {
        /// <summary>
        /// Stamina decay rate (decay rate % per second).
        /// </summary>
        /// <value></value>
        public float DecayRate => decayRate;
        /// <summary>
        /// The actual value will recover by each successful perfect time (the timing of successful tapping).
        /// </summary>
        /// <value></value>
        public float PerfectTimeRewardAmount => perfectTimeRewardAmount;

        /// <summary>
        /// Stamina decay rate, % per second.
        /// </summary>
        [Tooltip("Stamina decay rate, % per second.")]
        [SerializeField] private float decayRate = 1.0f;
        /// <summary>
        /// The actual value will recover by each perfact time attack (the timing of seccessful tapping).
        /// </summary>
        [Tooltip("The actual value will recover by each perfact time attack (the timing of seccessful tapping).")]
        [SerializeField] private float perfectTimeRewardAmount = 5.0f;
    }
}
