/*
 * Water quality levels, declared high first but valued so Low 0 < Medium 1 < High 2.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace VacuumShaders.CurvedWorld.Water
{
    public enum WaterQuality
    {
        High = 2,
        Medium = 1,
        Low = 0,
    }
}
