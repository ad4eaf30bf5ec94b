// Stand-in for UnityEngine (Unity engine): Debug (console output) and Application (platform, paths, logMessageReceived).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Unity's LogType also has Assert = 1, which this stub omits.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        // Stand-in switch: false keeps the console quiet (messages still reach logMessageReceived).
        public static bool WriteToConsole = true;

        public static void Log(object message)
        {
            Write(LogType.Log, ToText(message));
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, ToText(message));
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, ToText(message));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            string message = exception.GetType().Name + ": " + exception.Message;
            Write(LogType.Exception, message, exception.StackTrace ?? "");
        }

        private static string ToText(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        private static void Write(LogType type, string message, string stackTrace = null)
        {
            if (WriteToConsole)
            {
                Console.WriteLine("[" + type + "] " + message);
                if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace))
                {
                    Console.WriteLine(stackTrace);
                }
            }
            Application.RaiseLog(message, stackTrace, type);
        }
    }

    public enum RuntimePlatform
    {
        Android = 11
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        private static string s_PersistentDataPath;

        // stand-in: a phone build
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string persistentDataPath
        {
            get
            {
                // Unity keeps this path the same across runs of an app, but this stub makes a temp
                // folder named after the process id, so a later process does not see files saved
                // by an earlier one.
                if (s_PersistentDataPath == null)
                {
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                // the caller's stack, computed only when someone listens
                handler(condition, stackTrace ?? Environment.StackTrace, type);
            }
        }
    }
}
