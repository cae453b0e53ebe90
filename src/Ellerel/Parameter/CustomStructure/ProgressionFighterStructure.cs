/*
 * Per-world tuning for a progression fighter, serialized by Unity: an attack-frequency range, a
 * delay after an enemy dies, multi-attack settings and a counter probability.
 */
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    [System.Serializable]
    public class ProgressionFighterStructure
    {
        [SerializeField] private string worldID;

        public float OverallAtkFrequency_Min;
        public float OverallAtkFrequency_Max;
        public float NextAtkDelayWhenEnemyDie;

        public MultiAttacks enemyMultiAttacks;

        public float CounterInAProbability;

        public string WorldID => worldID;
    }
}
