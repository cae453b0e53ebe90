using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// minimum/maximum running away(leave stage) parameters for 'TreasureGoblin'
    /// </summary>
    [Serializable]
    public class TreasureGoblinBehaviour
    {
        /// <summary>
        /// If small-enemy had been spawned along with treasure-goblin and Pim successfully request it to escape,
        /// enemy will leave his position after escape access time [MIN, MAX]
        /// </summary>
        /// <param name="type"></param>
        public float GetRandomEscapeTime(eEnemyType type)
        {
            // An enemy type not listed here falls through to the LARGE range.
            switch(type)
            {
                // The default label and the LARGE case share one body.
                default:
                case eEnemyType.LARGE:
                    // Random.RandomRange is the obsolete name for Random.Range. With float
                    // arguments it includes both ends. A Min greater than Max is not rejected.
                    return UnityEngine.Random.RandomRange(lrg_EscapeTime_Min, lrg_EscapeTime_Max);
                case eEnemyType.MEDIUM:
                    return UnityEngine.Random.RandomRange(med_EscapeTime_Min, med_EscapeTime_Max);
                case eEnemyType.SMALL:
                    return UnityEngine.Random.RandomRange(sml_EscapeTime_Min, sml_EscapeTime_Max);
            }
        }

        /// <summary>
        /// Each Min equals its Max by default, so the escape time is a fixed value: 90 s large, 60
        /// s medium, 40 s small.
        /// </summary>
        [SerializeField]
        private float lrg_EscapeTime_Min = 90.0f;

        [SerializeField]
        private float lrg_EscapeTime_Max = 90.0f;

        [SerializeField]
        private float med_EscapeTime_Min = 60.0f;

        [SerializeField]
        private float med_EscapeTime_Max = 60.0f;

        [SerializeField]
        private float sml_EscapeTime_Min = 40.0f;

        [SerializeField]
        private float sml_EscapeTime_Max = 40.0f;
    }
}
