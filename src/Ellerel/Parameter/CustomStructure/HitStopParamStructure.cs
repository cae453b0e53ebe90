using System;
using DG.Tweening;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// HitStop parameters: ease type, attack hit stop duration.
    /// </summary>
    [Serializable]
    public class HitStopParamStructure
    {
        /// <summary>
        /// hit stop ease type
        /// </summary>
        /// <value></value>
        public Ease UsingEase => usingEase;
        /// <summary>
        /// Pim's heavy attack hit stop duration
        /// </summary>
        /// <value></value>
        public float HeavyAttackDuration => heavyAttackDuration;
        /// <summary>
        /// Pim's light attack hit stop duration
        /// </summary>
        /// <value></value>
        public float LightAttackDuration => lightAttackDuration;

        /// <summary>
        /// What ease will use in the HitStop
        /// </summary>
        [Tooltip("What ease will use in the HitStop (we can also have some custom curve in the future)")]
        [SerializeField] private Ease usingEase = Ease.InOutQuad;
        /// <summary>
        /// The duration of heavy attack
        /// </summary>
        [Tooltip("The duration of heavy attack")]
        [SerializeField] private float heavyAttackDuration = 1.0f;
        /// <summary>
        /// The duration of light attack
        /// </summary>
        [Tooltip("The duration of light attack")]
        [SerializeField] private float lightAttackDuration = 0.1f;
    }
}
