/*
 * Combo continuation flags, valued 0 to 2, and FMOD parameter conditions.
 */
using UnityEngine;

namespace Ellerel.Parameter.CustomStructure
{
    public enum ContinuedComboFlags
    {
        NO_CONTINUED_COMBO,
        CONTINUED_COMBO,
        CONTINUED_RESET_BY_HIT_COMBO,
    }

    public enum eFMODParamCondition
    {
        /// <summary>
        /// The hundreds digit groups the conditions: 1xx SML, 2xx MED, 3xx LRG wear, 4xx LRG
        /// blocking; the units digit counts within each group.
        /// </summary>
        SML_ARMED_WTH_BEER_BOTTLE = 101,
        SML_ARMED_WTH_SHAMPANE_BOTTLE = 102,

        MED_ARMED_WITH_BAT = 201,
        MED_ARMED_WITH_BOARD_WITH_NAIL = 202,
        MED_ARMED_WITH_FRYING_PAN = 203,

        LRG_WEAR_GARBAGE_CAN_ARMOR = 301,
        LRG_WEAR_RIOT_ARMOR = 302,

        LRG_BLOCKING_WITH_GARBAGE_CAN_LID = 401,
        LRG_BLOCKING_WITH_SEWER_COVER = 402,
        LRG_BLOCKING_WITH_RIOT_SHIELD = 403,
    }
}
