using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// some basic parameters required by GoodieBag
    /// </summary>
    [System.Serializable]
    public class GoodieBagParameters
    {
        /// <summary>
        /// Performs a random latency for next execuation.
        /// </summary>
        /// <returns></returns>
        public float GetRepeatTimerLatency()
        {
            // The float overload of Random.Range includes both ends, so the delay falls anywhere
            // from 10 to 25 s.
            return UnityEngine.Random.Range(repeatTimer_Min, repeatTimer_Max);
        }

        /// <summary>
        /// Perofrms spawn amount per wave
        /// </summary>
        /// <returns></returns>
        public int GetSpawnAmount()
        {
            // The int overload's upper bound is exclusive, so adding 1 makes spawnAmount_Max
            // reachable. With 5 and 10, the result is 5 to 10.
            int random = UnityEngine.Random.Range(spawnAmount_Min, spawnAmount_Max + 1);
            // This Clamp only takes effect when Min is greater than Max. Then Range returns Min,
            // and Clamp returns Max.
            return Mathf.Clamp(random, spawnAmount_Min, spawnAmount_Max);
        }

        /// <summary>
        /// This stands for how many required times to tap this goodie-bag to obtained it, Ofc.
        /// 
        /// This doesn't truely "required" for many business needs. Some of the goodie-bags do not actually need them.
        /// 
        /// e.g. on-death goodie bag
        /// </summary>
        public int RequireTapCount => requireTapCount;
        /// <summary>
        /// How much Hp heal can be obtains after we succeded pick it up
        /// </summary>
        public float RecoverHpAmount => tempRecoverHpAmount;
        /// <summary>
        /// When we killed some type of enemies, they might leave behind them certain type of Items.
        /// 
        /// This stands for how much percentage this goodie bag will have chance to spawn from dead enemy
        /// </summary>
        public float SpawnChanceFromDeadEnemy => spawnChanceFromDeadEnemy;
        /// <summary>
        /// How long this goodie bag would last after spawned from enemy.
        /// 
        /// */Note that this is only used on some specific goodie bag, not all of them.
        /// </summary>
        public float LifeTimeOfOnDeathGoodieBag => lifeTimeOfOnDeathGoodieBag;

        /// <summary>
        /// Spawn pool minimum size
        /// </summary>
        [Range(0, 10)]
        [SerializeField] private int spawnAmount_Min = 5;
        /// <summary>
        /// Spawn pool maximum size
        /// </summary>
        [Range(0, 10)]
        [SerializeField] private int spawnAmount_Max = 10;
        /// <summary>
        /// How lant the goodie bag will be spawn after the pool is empty
        /// </summary>
        [SerializeField] private float repeatTimer_Min = 10f;
        /// <summary>
        /// How lant the goodie bag will be spawn after the pool is empty
        /// </summary>
        [SerializeField] private float repeatTimer_Max = 25f;
        /// <summary>
        /// When goodie bag got pick up, this parameter we required player to tap how much of them to actually get hp.
        /// </summary>
        [SerializeField] private int requireTapCount = 5;
        /// <summary>
        /// The actual value that recovers hp from goodie bag
        /// </summary>
        [SerializeField] private float tempRecoverHpAmount = 25f;

        /// <summary>
        /// Chance to spawn from a dead enemy
        /// </summary>
        [Header("On-death goodie bags")]
        [Range(0, 1)]
        [SerializeField] private float spawnChanceFromDeadEnemy = 0.25f;
        /// <summary>
        /// lifttime when spawned from enemy dead.
        /// </summary>
        [SerializeField] private float lifeTimeOfOnDeathGoodieBag = 2f;
    }
}
