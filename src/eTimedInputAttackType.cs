/*
 * Timed input attack levels, LV_0 at 0 and LV_1 at 1.
 */
using UnityEngine;

public enum eTimedInputAttackType
{
    LV_0,
    LV_1
}
