/*
 * Serializable item slot kinds, from HAT at 0 through SHIRT at 3.
 */
using System;
using UnityEngine;


[Serializable]
public enum ItemType
{
    HAT = 0,
    GLASSES,
    GLOVES,
    SHIRT
}
