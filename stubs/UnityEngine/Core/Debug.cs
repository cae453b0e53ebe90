// Stand-in for UnityEngine.Debug: log lines go to standard output, warnings and errors to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Every line logged, for a host that wants to read them (the Player, tests).</summary>
        public static event Action<string, LogType> logged;

        /// <summary>
        /// Always true in this stub, while Unity gives false in a player that is not a development
        /// build.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log) Console.Out.WriteLine(text);
            else Console.Error.WriteLine(type + ": " + text);
            logged?.Invoke(text, type);
        }

        public static void Log(object message) { Write(message, LogType.Log); }
        /// <summary>
        /// The context object is ignored here; Unity uses it to point at that object from the
        /// console entry.
        /// </summary>
        public static void Log(object message, Object context) { Write(message, LogType.Log); }
        public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
        public static void LogWarningFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogError(object message, Object context) { Write(message, LogType.Error); }
        public static void LogErrorFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Error); }
        public static void LogException(Exception exception) { Write(exception, LogType.Exception); }
        public static void LogException(Exception exception, Object context) { Write(exception, LogType.Exception); }
        public static void LogAssertion(object message) { Write(message, LogType.Assert); }
        public static void Assert(bool condition) { if (!condition) Write("Assertion failed", LogType.Assert); }
        public static void Assert(bool condition, object message) { if (!condition) Write(message, LogType.Assert); }
        /// <summary>
        /// These draw calls do nothing in this stub, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
}
