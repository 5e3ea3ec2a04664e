// Stand-in for Unity's engine (UnityEngine.Debug): logging to the console.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Writes to standard output (logs) or error (the rest, type-prefixed), not Unity's console.
    /// </summary>
    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            var line = (type == LogType.Log ? "" : type + ": ") + message;
            if (type == LogType.Log) Console.WriteLine(line); else Console.Error.WriteLine(line);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
    }

    enum LogType { Error, Warning, Log, Exception }
}
