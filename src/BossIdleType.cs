/*
 * Names a boss's two idle variants: default and lying down.
 */
using UnityEngine;

public enum BossIdleType
{
    /// <summary>
    /// Value zero, so an unset BossIdleType is IDLE_DEFAULT.
    /// </summary>
    IDLE_DEFAULT,
    IDLE_LAY_DOWN
}
