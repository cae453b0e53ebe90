using System;
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// when repeatly attack some specific enemy will trigger the dizzy state and parameters
    /// </summary>
    [Serializable]
    public class EnemyDizzyIdleTimeParametr
    {
        /// <summary>
        /// Enemy Special attack is triggered when dizzy.
        /// Speical attack causes enemy to been in dizzy state for a long time.
        /// </summary>
        public float Special_Dizzy_Time_Min => special_Dizzy_Time_Min;
        /// <summary>
        /// Enemy Special attack is triggered when dizzy.
        /// Speical attack causes enemy to been in dizzy state for a long time.
        /// </summary>
        public float Special_Dizzy_Time_Max => special_Dizzy_Time_Max;
        /// <summary>
        /// Enemy Special attack is triggered when dizzy.
        /// Speical attack causes enemy to been in IdleInAir/InActive state for a long time.
        /// </summary>
        public float Special_IdleInA_Time_Min => special_IdleInA_Time_Min;
        /// <summary>
        /// Enemy Special attack is triggered when dizzy.
        /// Speical attack causes enemy to been in IdleInAir/InActive state for a long time.
        /// </summary>
        public float Special_IdleInA_Time_Max => special_IdleInA_Time_Max;

        /// <summary>
        /// Enemy regular attacks is triggered when dizzy.
        /// 
        /// Small amount of time.
        /// </summary>
        public float Regular_Dizzy_Time_Min => regular_Dizzy_Time_Min;
        /// <summary>
        /// Enemy regular attacks is triggered when dizzy.
        /// 
        /// Small amount of time.
        /// </summary>
        public float Regular_Dizzy_Time_Max => regular_Dizzy_Time_Max;
        /// <summary>
        /// Enemy regular attacks is triggered when dizzy.
        /// 
        /// Small amount of time.
        /// </summary>
        public float Regular_IdleInA_Time_Min => regular_IdleInA_Time_Min;
        /// <summary>
        /// Enemy regular attacks is triggered when dizzy.
        /// 
        /// Small amount of time.
        /// </summary>
        public float Regular_IdleInA_Time_Max => regular_IdleInA_Time_Max;

        /// <summary>
        /// Every field here has no initializer, so each dizzy and idle time is 0 until set in the
        /// Inspector. No check keeps Min at or below Max.
        /// </summary>
        [SerializeField]
        private float special_Dizzy_Time_Min;
        [SerializeField]
        private float special_Dizzy_Time_Max;
        [SerializeField]
        private float special_IdleInA_Time_Min;
        [SerializeField]
        private float special_IdleInA_Time_Max;
        /// <summary>
        /// The special times are documented as long and the regular times as short. Nothing here
        /// enforces that relation.
        /// </summary>
        [SerializeField]
        private float regular_Dizzy_Time_Min;
        [SerializeField]
        private float regular_Dizzy_Time_Max;
        [SerializeField]
        private float regular_IdleInA_Time_Min;
        [SerializeField]
        private float regular_IdleInA_Time_Max;
    }
}
