/*
 * Four serializable name-and-value pairs, one per Animator parameter kind (bool, trigger, int,
 * float), that Unity can store in serialized fields.
 */
using System;
using UnityEngine;


namespace Ellerel.Animation.CustomStructure
{
    [Serializable]
    public class BooleanParameterStructure
    {
        /// <summary>
        /// Starts as empty rather than null, so a newly constructed entry has no null name.
        /// </summary>
        public string Name = string.Empty;
        public bool Value;
    }
    
    [Serializable]
    public class TriggerParameterStructure
    {
        public string Name = string.Empty;
        /// <summary>
        /// A trigger's state is kept as a bool, the same shape as the boolean structure.
        /// </summary>
        public bool Value;
    }
    
    [Serializable]
    public class IntegerParameterStructure
    {
        public string Name = string.Empty;
        public int Value;
    }
    
    [Serializable]
    public class FloatParameterStructure
    {
        public string Name = string.Empty;
        public float Value;
    }
}
