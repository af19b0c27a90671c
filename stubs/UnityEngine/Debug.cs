// Stand-in for the Unity engine's Debug (UnityEngine): log lines go to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object gate = new object();
        static void Write(string prefix, object message)
        {
            lock (gate) Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
        public static void Log(object message) { Write("", message); }
        /// <summary>
        /// Severity becomes a text prefix here; Unity passes it as a LogType.
        /// </summary>
        public static void LogWarning(object message) { Write("[warning] ", message); }
        public static void LogError(object message) { Write("[error] ", message); }
        public static void LogException(Exception e) { Write("[exception] ", e); }
    }
}
