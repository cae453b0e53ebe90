using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    /// <summary>
    /// "ComboCounter" parameters, this is for testing purpose only,
    /// 
    /// so far it was being used as setting different colors for different counter ranges.
    /// 
    /// */Note: it is not only designed for multi-attack, but we can still use it for different stage counter setting.
    /// </summary>
    [System.Serializable]
    public class ComboCounterParameters
    {
        /// <summary>
        /// from which the counter preform this setting
        /// </summary>
        public int ComboFrom => _comboFrom;
        /// <summary>
        /// to which the counter preform this setting
        /// </summary>
        public int ComboTo => _comboTo;
        /// <summary>
        /// set the font size for given range
        /// </summary>
        public int FontSize => _fontSize;
        /// <summary>
        /// set the font color for given range
        /// </summary>
        public Color FontColor => _fontColor;
        /// <summary>
        /// set the shake intensity for given range
        /// </summary>
        public float ShakeAmount => _shakeAmount;

        /// <summary>
        /// Whether ComboFrom and ComboTo are inclusive, and what happens where ranges overlap, is
        /// decided by the caller. Nothing here keeps From at or below To.
        /// </summary>
        [SerializeField]
        private int _comboFrom;
        [SerializeField]
        private int _comboTo;
        [SerializeField]
        private int _fontSize;
        /// <summary>
        /// The default Color is (0,0,0,0), which is fully transparent, so an unset entry gives an
        /// invisible label.
        /// </summary>
        [SerializeField]
        private Color _fontColor;
        [SerializeField]
        private float _shakeAmount;
    }
}
