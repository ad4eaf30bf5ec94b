// Stand-in for GameFramework (Game Framework library): Log, written through UnityEngine.Debug.
namespace GameFramework
{
    /// <summary>
    /// Framework log. Info goes to Debug.Log, Warning to Debug.LogWarning, Error and Fatal to Debug.LogError.
    /// </summary>
    public static class Log
    {
        public static void Info(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void Warning(string format, params object[] args)
        {
            UnityEngine.Debug.LogWarning(string.Format(format, args));
        }

        public static void Error(string format, params object[] args)
        {
            UnityEngine.Debug.LogError(string.Format(format, args));
        }

        public static void Fatal(string format, params object[] args)
        {
            UnityEngine.Debug.LogError("[Fatal] " + string.Format(format, args));
        }
    }
}
