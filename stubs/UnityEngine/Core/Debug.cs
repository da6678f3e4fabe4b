// Stand-in for Unity's Debug (UnityEngine): log lines go to the console.
using System;

namespace UnityEngine
{
    public class Debug
    {
        static readonly object s_Lock = new object();

        public static bool isDebugBuild { get { return true; } }

        static void Write(string level, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (s_Lock)
            {
                if (level == null) Console.WriteLine(text);
                else Console.WriteLine(level + ": " + text);
            }
            if (level == "Error" || level == "Exception" || level == "Assert") Player.RaiseError(text);
        }

        public static void Log(object message) { Write(null, message, null); }
        public static void Log(object message, Object context) { Write(null, message, context); }
        public static void LogFormat(string format, params object[] args) { Write(null, string.Format(format, args), null); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(null, string.Format(format, args), context); }

        public static void LogWarning(object message) { Write("Warning", message, null); }
        public static void LogWarning(object message, Object context) { Write("Warning", message, context); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args), null); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { Write("Warning", string.Format(format, args), context); }

        public static void LogError(object message) { Write("Error", message, null); }
        public static void LogError(object message, Object context) { Write("Error", message, context); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args), null); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { Write("Error", string.Format(format, args), context); }

        public static void LogException(Exception exception) { Write("Exception", exception, null); }
        public static void LogException(Exception exception, Object context) { Write("Exception", exception, context); }

        public static void LogAssertion(object message) { Write("Assert", message, null); }

        public static void Assert(bool condition) { if (!condition) Write("Assert", "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assert", message, null); }

        // no debugger is attached to the player
        public static void Break() { }
        public static void DebugBreak() { }

        // nothing is drawn
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
