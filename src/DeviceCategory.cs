/*
 * Device categories with explicit values from Unknown (0) to Console (4).
 */
using System;

public enum DeviceCategory
{
    Unknown = 0,
    Desktop = 1,
    Handheld = 2,
    Tablet = 3,
    Console = 4
}
