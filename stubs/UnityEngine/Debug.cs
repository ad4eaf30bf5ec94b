// Stand-in for UnityEngine (Unity engine): Debug (console output) and Application (platform, paths, logMessageReceived).
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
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

        public static void Log(object message, Object context)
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

        public static void LogWarning(object message, Object context)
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

        public static void LogError(object message, Object context)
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

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void LogAssertion(object message)
        {
            Write(LogType.Assert, ToText(message));
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write(LogType.Assert, "Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(LogType.Assert, ToText(message));
            }
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void Break()
        {
        }

        private static string ToText(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        private static void Write(LogType type, string message)
        {
            Write(type, message, null);
        }

        private static void Write(LogType type, string message, string stackTrace)
        {
            if (WriteToConsole)
            {
                string prefix;
                switch (type)
                {
                    case LogType.Warning:
                        prefix = "[Warning] ";
                        break;
                    case LogType.Error:
                    case LogType.Assert:
                        prefix = "[Error] ";
                        break;
                    case LogType.Exception:
                        prefix = "[Exception] ";
                        break;
                    default:
                        prefix = "[Log] ";
                        break;
                }
                Console.WriteLine(prefix + message);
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
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        Unknown = 42
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        private static string s_PersistentDataPath;

        // stand-in: settable platform (default Android, a phone build)
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
        }

        public static string version { get; set; } = "1.0";

        public static string productName { get; set; } = "Game";

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static string dataPath
        {
            get { return Resources.AssetRoot; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(Resources.AssetRoot, "StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        public static string temporaryCachePath
        {
            get { return persistentDataPath; }
        }

        // stand-in: set by Quit() so the host can stop its loop
        public static bool QuitRequested { get; set; }

        public static void Quit()
        {
            QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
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
