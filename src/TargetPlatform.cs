/*
 * Build target platforms with explicit values 0 to 11, so reordering the members never changes
 * their numbers.
 */
using UnityEngine;

public enum TargetPlatform
{
    OSXIntel = 0,
    Windows = 1,
    iOS = 2,
    Android = 3,
    Web = 4,
    PS3 = 5,
    Linux32 = 6,
    Linux64 = 7,
    LinuxUniversal = 8,
    Windows64 = 9,
    OSXUniversal = 10,
    PS4 = 11
}
