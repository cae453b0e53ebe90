/*
 * Tutorial steps numbered implicitly from NONE at 0 to RUNNER_TEMP_2 at 17.
 */
using UnityEngine;

public enum eTutorialState
{
    NONE,
    CLICK_PLAY,
    REGULAR_ATK,
    TIME_ATK,
    COUNTER,
    COUNTER_AND_ATK,
    RUNNER_TEMP,
    SHOP,
    CLICK_PLAY_Round2,
    ONE_HOP,
    BUILD_COMBO,
    DRAG_ICON,
    EXECUTION,
    SPECIAL_ATK,
    SUPER_COUNTER_MED,
    SUPER_COUNTER_SML,
    SUPER_COUNTER_LRG,
    RUNNER_TEMP_2,
    /// <summary>
    /// An alias of NONE, so both are 0.
    /// </summary>
    NORMAL = NONE,
}
