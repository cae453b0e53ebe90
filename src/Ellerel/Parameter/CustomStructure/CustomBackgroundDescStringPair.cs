/*
 * Closes GenericStringPair over CustomBackgroundDescription as a concrete serializable class with
 * an empty public parameterless constructor.
 */
using System;
using UnityEngine.Serialization;

namespace Ellerel.Parameter.CustomStructure
{
    [Serializable]
    public class CustomBackgroundDescStringPair : GenericStringPair<UI.CustomStructure.CustomBackgroundDescription>
    {
        public CustomBackgroundDescStringPair() { }
    }
}
