/*
 * Picks an enemy attack type by rolling a random number over consecutive weight ranges. The
 * three-way overload ignores the roll on stage "StageF003" and always returns MULTI_ATTACK there.
 */
using UnityEngine;

namespace Ellerel.Manager.CustomStructure
{
    /// <summary>
    /// Manager サブモジュールスクリプトで使いまわす関数を多く準備する
    /// 実行速度度外視
    /// </summary>
    class ManagerUtils
    {

        /// <summary>
        /// Weights need not sum to 1. With regular 3 and multi 1, the roll is in 0 to 4: a roll up
        /// to 3 gives REGULAR_ATTACK and a roll above 3 gives MULTI_ATTACK. When both weights are
        /// 0, the roll is 0 and the result is REGULAR_ATTACK.
        /// </summary>
        public static EnemyAttackType RandomDecide(float regularProb, float multiProb)
        {
            EnemyAttackType result = EnemyAttackType.REGULAR_ATTACK;
            float sumProb = regularProb + multiProb;
            float regularMin = 0.0f;
            float regularMax = regularProb;
            float multiMin = regularMax;
            float multiMax = multiMin + multiProb;

            float randVal = UnityEngine.Random.Range(0.0f, sumProb);
            // A roll exactly on a boundary goes to the earlier range, because each later range
            // excludes its lower end.
            if (regularMin <= randVal && randVal <= regularMax)
            {
                result = EnemyAttackType.REGULAR_ATTACK;
            }
            else if (multiMin < randVal && randVal <= multiMax)
            {
                result = EnemyAttackType.MULTI_ATTACK;
            }

            return result;
        }


        /// <summary>
        /// With weights 2, 1 and 1, a roll up to 2 is regular, a roll up to 3 is multi and a roll
        /// up to 4 is special.
        /// </summary>
        public static EnemyAttackType RandomDecide(float regularProb, float multiProb, float specialProb)
        {
            EnemyAttackType result = EnemyAttackType.REGULAR_ATTACK;
            float sumProb = regularProb + multiProb + specialProb;
            float regularMin = 0.0f;
            float regularMax = regularProb;
            float multiMin = regularMax;
            float multiMax = multiMin + multiProb;
            float specialMin = multiMax;
            float specialMax = specialMin + specialProb;

            float randVal = UnityEngine.Random.Range(0.0f, sumProb);
            if (regularMin <= randVal && randVal <= regularMax)
            {
                result = EnemyAttackType.REGULAR_ATTACK;
            }
            else if (multiMin < randVal && randVal <= multiMax)
            {
                result = EnemyAttackType.MULTI_ATTACK;
            }
            else if (specialMin < randVal && randVal <= specialMax)
            {
                result = EnemyAttackType.SPECIAL_ATTACK;
            }

            // Applied after the roll, so on this stage the weights have no effect.
            if( StageDataMgr.Instance.NowStageID == "StageF003" )
            {
                result = EnemyAttackType.MULTI_ATTACK;
            }

            return result;
        }
    }
}
