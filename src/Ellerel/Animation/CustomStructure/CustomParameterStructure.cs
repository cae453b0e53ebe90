/*
 * Serializable container that groups per-state animator parameter values by kind.
 * SetParameterState writes every entry of each array to an animator.
 */
using System;

namespace Ellerel.Animation.CustomStructure
{
    /// <summary>
    /// CustomData結構可依照各State需求調整資料型態
    /// </summary>
    [Serializable]
    public class CustomParameterStructure
    {
        /// <summary>
        /// The arrays start empty rather than null, so a new instance can be iterated safely.
        /// </summary>
        public BooleanParameterStructure[] Bools = new BooleanParameterStructure[0];
        public TriggerParameterStructure[] Triggers = new TriggerParameterStructure[0];
        public IntegerParameterStructure[] Ints = new IntegerParameterStructure[0];
        public FloatParameterStructure[] Floats = new FloatParameterStructure[0];
    }
}
