/*
 * Internal callbacks for native console messages, one taking a raw string and one a
 * string-to-string dictionary.
 */
using System.Collections;
using System.Collections.Generic;

namespace LunarConsolePlugin
{
    internal delegate void LunarConsoleNativeMessageCallback(string message);
    internal delegate void LunarConsoleNativeMessageHandler(IDictionary<string, string> data);
}
