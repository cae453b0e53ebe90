/*
 * Weapon types; the thousands digit groups them, and members after each explicit value count up by
 * one.
 */
using UnityEngine;


public enum eWeaponType
{
    NONE = 0,

    GARBAGE_CAN_LID = 1001,
    SEWER_COVER,
    RIOT_SHIELD,

    BAT = 2001,
    BOARD,
    PAN,

    BEER = 3001,
    CHAMPAGNE,
}
