using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// the parameter to control damage label font size and persistant time on screen
    /// </summary>
    [System.Serializable]
    public class DamageLabelParam
    {
        /// <summary>
        /// The settings are keyed by damage type. A ShowTime of 0, the unset value, leaves no time
        /// on screen.
        /// </summary>
        public eDamageLabelType DamageType => _damageType;
        public int FontSize => _fontSize;
        public float ShowTime => _showTime;

        [SerializeField]
        private eDamageLabelType _damageType;
        [SerializeField]
        private int _fontSize;
        [SerializeField]
        private float _showTime;
    }
}
