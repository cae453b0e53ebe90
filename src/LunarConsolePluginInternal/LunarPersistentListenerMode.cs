/*
 * Listener argument modes, from Void at 0 to Object at 5.
 */
using System;
using UnityEngine;
using LunarConsolePlugin;

namespace LunarConsolePluginInternal
{
    public enum LunarPersistentListenerMode
    {
        Void,
        Bool,
        Int,
        Float,
        String,
        Object
    }
}
