/*
 * A left or right hand, with Left as 0 and Right as 1.
 */
using UnityEngine;

public enum Handedness
{
    Left,
    Right
}
