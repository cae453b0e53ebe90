using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// The structure for Pim's healing in Push&Counter.
    /// It recovers some amount of percentage of MaxHp, depends on how much resources did it have with
    /// </summary>
    [System.Serializable]
    public class PushAndCounterStructure
    {
        /// <summary>
        /// Stands for extended frames in Pim's GetHit state. This is for escaping out Ground/Wall hit stun latency.
        /// </summary>
        public int PushAndCounterExtendedFrames { get => pushAndCounterExtendedFrames; }
        /// <summary>
        /// Once Pim Pushed enemy away with Push&Counter status, it would gained this amount of Hp recovery as reward
        /// </summary>
        public float HealthHealingOfMaxHP { get => healthHealingOfMaxHP; }

        /// <summary>
        /// Has no initializer, so it is 0 until set in the Inspector, and then the Push&amp;Counter
        /// reward heals nothing.
        /// </summary>
        [SerializeField] private float healthHealingOfMaxHP;
        /// <summary>
        /// The Tooltip sits on pushAndCounterExtendedFrames below; this field only shows the
        /// Inspector text. The count is in frames, not seconds.
        /// </summary>
        [Tooltip("This stands for the extends frames in Pim GetHit state, for triggering Push&Counter")]
        [SerializeField] private int pushAndCounterExtendedFrames = 4;
    }
}
