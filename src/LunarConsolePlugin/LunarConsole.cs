/*
 * Delegate type for CVar change callbacks, receiving the CVar.
 */
using LunarConsolePluginInternal;
using UnityEngine;

namespace LunarConsolePlugin
{
    public delegate void CVarChangedDelegate(CVar cvar);
}
