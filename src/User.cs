/*
 * Bit masks for costume parts, plus three bomb directions ordered from left to right.
 */
using UnityEngine;

public enum eBitCostumePart
{
    EYES = 1 << 0,
    HEAD = 1 << 1,
    BODY = 1 << 2,
    ARMOR = 1 << 3,
    OTHERS = 0x40000000,
    ALL = int.MaxValue,
}

public enum eBombDirection
{
    LEFT = 0,
    CENTER,
    RIGHT,
}
