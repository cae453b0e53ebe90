/*
 * Boss attack kinds grouped by hundreds: punches from 0, swipes from 100 and smashes from 201 to
 * 203.
 */
using UnityEngine;

public enum eBoss003AttackType {
    PUNCH_A_0 = 0,
    PUNCH_A_1,
    PUNCH_A_2,
    PUNCH_B_0,
    PUNCH_B_1,
    PUNCH_B_2,
    PUNCH_C_0,
    PUNCH_C_1,
    PUNCH_C_2,

    SWIPE_A = 100,
    SWIPE_B = 101,
    SWIPE_C = 102,

    SMASH_0 = 201,
    SMASH_1,
    SMASH_2
}
