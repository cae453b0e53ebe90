/*
 * Declares the internal EnemyAttackType, valued 100 to 103, and eBoss003FightAction, valued 0 to 4
 * from SHOW_VERY_DANGER_HINT.
 */
using UnityEngine;

namespace Ellerel.Manager.CustomStructure
{
    internal enum EnemyAttackType
    {
        REGULAR_ATTACK = 100,
        MULTI_ATTACK = 101,
        SPECIAL_ATTACK = 102,
        PROJECTILE_ATTACK = 103,
    }

    public enum eBoss003FightAction
    {
        SHOW_VERY_DANGER_HINT = 0,
        DO_ATTACK,
        DO_PUNCH,
        DO_FIRST_PUNCH,
        PREPARE_SECOND_PUNCH,
    }
}
