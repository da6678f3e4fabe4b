// Stand-in for Unity's Debug (UnityEngine): log lines go to the console.
using System;

namespace UnityEngine
{
    public class Debug
    {
        static readonly object s_Lock = new object();

        static void Write(string level, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (s_Lock)
            {
                if (level == null) Console.WriteLine(text);
                else Console.WriteLine(level + ": " + text);
            }
            if (level == "Error" || level == "Exception") Player.RaiseError(text);
        }

        public static void Log(object message) { Write(null, message, null); }
        public static void Log(object message, Object context) { Write(null, message, context); }

        public static void LogWarning(object message) { Write("Warning", message, null); }
        public static void LogWarning(object message, Object context) { Write("Warning", message, context); }

        public static void LogError(object message) { Write("Error", message, null); }
        public static void LogError(object message, Object context) { Write("Error", message, context); }

        public static void LogException(Exception exception) { Write("Exception", exception, null); }
        public static void LogException(Exception exception, Object context) { Write("Exception", exception, context); }

        // no debugger is attached to the player
        public static void DebugBreak() { }
    }
}
