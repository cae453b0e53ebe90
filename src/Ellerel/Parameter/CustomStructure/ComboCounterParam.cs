/*
 * Holds the combo-counter font size, color and shake for one eExecutionPointType, set through
 * Unity serialization and read-only from code.
 */
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// the parameter to control combo counter font etc
    /// </summary>
    [System.Serializable]
    public class ComboCounterParam
    {
        public eExecutionPointType AttackType => _attackType;
        public int FontSize => _fontSize;
        public Color FontColor => _fontColor;
        public float ShakeAmount => _shakeAmount;

        /// <summary>
        /// With no initializers, an unset entry has font size 0, a fully transparent black color
        /// and zero shake.
        /// </summary>
        [SerializeField]
        private eExecutionPointType _attackType;
        [SerializeField]
        private int _fontSize;
        [SerializeField]
        private Color _fontColor;
        [SerializeField]
        private float _shakeAmount;
    }
}
