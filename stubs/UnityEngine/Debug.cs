// Stand-in for the Unity engine's Debug: Log and LogWarning write to standard output,
// LogError and LogException to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Stand-in only: raised for every logged line (type, text), e.g. for tests.</summary>
        public static event Action<LogType, string> LogWritten;

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Error || type == LogType.Exception)
                Console.Error.WriteLine("[" + type + "] " + text);
            else if (type == LogType.Warning)
                Console.Out.WriteLine("[Warning] " + text);
            else
                Console.Out.WriteLine(text);
            Action<LogType, string> handler = LogWritten;
            if (handler != null) handler(type, text);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }
}
