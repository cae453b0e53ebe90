using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// The StageSetting and parameters when create prefab objects of "BulldozerEnemy"
    /// </summary>
    [System.Serializable]
    public class RunnerEnemyStructure
    {
        /// <summary>
        /// For creating object, each round the speed multiplier will be changed its value
        /// from [min_SpeedMultiplier] to [max_SpeedMultiplier]
        /// </summary>
        public float Min_SpeedMultiplier => min_SpeedMultiplier;
        /// <summary>
        /// For creating object, each round the speed multiplier will be changed its value
        /// from [min_SpeedMultiplier] to [max_SpeedMultiplier]
        /// </summary>
        public float Max_SpeedMultiplier => max_SpeedMultiplier;
        /// <summary>
        /// Objects appear count minimum value
        /// </summary>
        public int Min_appear => min_appear;
        /// <summary>
        /// Objects appear count maximum value
        /// </summary>
        public int Max_appear => max_appear;
        /// <summary>
        /// The actually time these bulldozer are generated
        /// </summary>
        public float SpawnTimeParameter => spawnTimeParameter;
        /// <summary>
        /// Bulldozers spawn distance with some specific asset object
        /// </summary>
        public float SpawnDistance => spawnDistance;
        /// <summary>
        /// Rewarded house keys count after Pim always bulldozer enemy
        /// </summary>
        public int RewardKeys => rewardKeys;
        /// <summary>
        /// Rewarded seeds Min counter  after Pim always bulldozer enemy
        /// </summary>
        public int Min_rewardSeedsdSeeds => min_rewardSeeds;
        /// <summary>
        /// Rewarded seeds Max counter after Pim always bulldozer enemy
        /// </summary>
        public int Max_rewardSeedsdSeeds => max_rewardSeeds;

        /// <summary>
        /// None of these fields has a default, so all spawn values are 0 until set. No check keeps
        /// Min at or below Max.
        /// </summary>
        [SerializeField] private float min_SpeedMultiplier;
        [SerializeField] private float max_SpeedMultiplier;
        /// <summary>
        /// These are int counts. Whether the max is inclusive depends on the caller's Random.Range
        /// overload.
        /// </summary>
        [SerializeField] private int min_appear;
        [SerializeField] private int max_appear;
        [SerializeField] private float spawnTimeParameter;
        [SerializeField] private float spawnDistance;
        [SerializeField] private int rewardKeys;
        /// <summary>
        /// The getters are named Min_rewardSeedsdSeeds and Max_rewardSeedsdSeeds. Callers depend on
        /// those exact names.
        /// </summary>
        [SerializeField] private int min_rewardSeeds;
        [SerializeField] private int max_rewardSeeds;
    }
}
