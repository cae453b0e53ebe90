/*
 * Implicitly numbered states for a boss-fight cage and a boss-fight plane, each starting at 0.
 */
using UnityEngine;

namespace Ellerel.Character.CustomStructure
{
    public enum eBossFightCage
    {
        EMPTY,
        BLOCK,
        HAS_CITIZEN,
        RELEASE_CITIZEN
    }

    public enum eBossFightPlaneStatus
    {
        DEFAULT,
        IS_BOSS_ATTACKING,
        IS_THROWING_OBJECT,
        HAS_BOSS_HAND,

        PLATFORM_BREAK,
        PLATFORM_REFILLED,
    }
}
