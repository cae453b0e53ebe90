/*
 * Throw sizes: LARGE is 0, followed by MEDIUM and SMALL.
 */
using UnityEngine;

public enum ThrowIndex
{
    LARGE, MEDIUM, SMALL
}
