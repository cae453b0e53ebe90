/*
 * Hardware tiers in rising order, from BelowMinSpec (0) to HighSpec (3).
 */
using UnityEngine;

public enum HardwareSpec
{
    BelowMinSpec,
    MinSpec,
    MidSpec,
    HighSpec
}
