/*
 * Console variable flags and gestures; Hidden is 2 and NoArchive 4, so both together make 6.
 */
using UnityEngine;
using LunarConsolePluginInternal;
using LunarConsolePlugin;

namespace LunarConsolePlugin
{
    public enum CFlags
    {
        None = 0,
        Hidden = 1 << 1,
        NoArchive = 1 << 2
    }

    public enum Gesture
    {
        None = 0,
        SwipeDown = 1,
    }
}
