using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// the multi-attack parameters and attack sets must be declared in this structure
    /// </summary>
    [System.Serializable]
    public class MultiAttacks
    {
        /// <summary>
        /// Performs the Total Probability throughout Total Attack Sets
        /// </summary>
        /// <returns></returns>
        public float GetTotalProbability()
        {
            // If attackSets is empty, the total is 0. The probabilities are not normalized here,
            // so the sum can go above 1.
            float totalProb = 0;
            
            // attackSets is an array, so ForEach here is not the List method. This call needs an
            // extension that is in scope, and a null array would fail.
            attackSets.ForEach(set => { totalProb += set.Probability; });

            return totalProb;
        }

        /// <summary>
        /// Minimum required enemies use to preform multi-attack
        /// </summary>
        /// <returns></returns>
        public int GetMinRequireEnemiesCount()
        {
            // int.MaxValue is a starting value that any set will replace. If the array is empty,
            // int.MaxValue is returned unchanged.
            int minEnemiesCount = int.MaxValue;

            // The lambda keeps the lowest EnemiesCount. For example, sets of 3, 2 and 3 give 2.
            attackSets.ForEach(set => minEnemiesCount = minEnemiesCount > set.EnemiesCount ? set.EnemiesCount : minEnemiesCount);

            return minEnemiesCount;
        }

        /// <summary>
        /// Exactlly Time latency that waiting for next multi-attack wave to be called
        /// </summary>
        public float MultiAttackLatency { get => multiAttackLatency; set => multiAttackLatency = value; }
        /// <summary>
        /// Each attack set that contains enemy count, probability.
        /// </summary>
        /// <value></value>
        public MultiAttackParameters[] AttackSets { get => attackSets; set => attackSets = value; }

        /// <summary>
        /// How frequent will multi-attack be invoked
        /// </summary>
        [SerializeField] private float multiAttackLatency;

        /// <summary>
        /// Contains all possibilities for multi-attack.
        /// For example, 0.5 for this structure means the 50% chance to get this multi-attack.
        /// Later on we would randomly select one of them in some "MultiAttackParameters" to do the corresponding multi-attack mechanism.
        /// . This mechanism could eliminate some condition.
        /// For example:
        /// mulit-attack wave can conatins 2-3 enemies
        /// </summary>
        [SerializeField] private MultiAttackParameters[] attackSets;
    }

    /// <summary>
    /// Both Probability and EnemiesCount have setters, so code can change them at runtime outside
    /// the Inspector Range limits.
    /// </summary>
    [System.Serializable]
    public class MultiAttackParameters
    {
        /// <summary>
        /// The probility of this multi-attack, [0, 1], 1 = 100%
        /// </summary>
        public float Probability { get => probability; set => probability = value; }
        /// <summary>
        /// the gap time between enemies attack
        /// </summary>
        public float GapDuration => gapDuration;
        /// <summary>
        /// Enemy count in this multi-attack
        /// </summary>
        public int EnemiesCount { get => enemiesCount; set => enemiesCount = value; }

        /// <summary>
        /// Is the probability of this multi-attack, range: 0 - 1.
        /// 1.0 = 100%
        /// </summary>
        [Range(0, 1)]
        [SerializeField] private float probability;
        /// <summary>
        /// the gap time between enemies attack
        /// If it is 3 enemies, gap executed 2 times.
        /// </summary>
        [SerializeField] private float gapDuration = 1f;
        /// <summary>
        /// The enemy count for a multi-attack
        /// </summary>
        [Range(1, 3)]
        [SerializeField] private int enemiesCount = 1;
    }
}
