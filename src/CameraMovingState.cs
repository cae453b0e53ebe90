/*
 * Three horizontal camera motion states, with STOP (1) between LEFT (0) and RIGHT (2).
 */
using UnityEngine;

public enum CameraMovingState
{
    LEFT,
    STOP,
    RIGHT
}
