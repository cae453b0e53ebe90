using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// 酒鬼状態的相關參數
    /// </summary>
    [Serializable]
    public class DrunkStatusStructure
    {
        /// <summary>
        /// Multi-Attack wind-up gap measured with in count, default value is 1
        /// </summary>
        public int MultiWindUpGap { get => multiWindUpGap; }
        /// <summary>
        /// Multi-Attack wind-up count, default value is 3
        /// </summary>
        public int MultiWindUpCount { get => multiWindUpCount; }
        /// <summary>
        /// Next Attack wave will be called after {callNextAttackWaveLatency} seconds
        /// </summary>
        public float CallNextAttackWaveLatency { get => callNextAttackWaveLatency; }

        /// <summary>
        /// Latency for next Attack wave call
        /// </summary>
        [SerializeField] private float callNextAttackWaveLatency = 3.0f;
        /// <summary>
        /// How many wind-up state will it actually got
        /// </summary>
        [SerializeField] private int multiWindUpCount = 3;
        /// <summary>
        /// How many wind-up state will it repeat before actually Attack
        /// </summary>
        [SerializeField] private int multiWindUpGap = 1;
    }
}
