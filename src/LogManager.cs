/*
 * Captures uncaught exceptions and queues ordinary log calls for output on the main loop. Awake
 * subscribes to Unity's log event and loads an on-screen text element; each exception is logged
 * again as errors, shown on that text when enabled, and appended with a timestamp to log.txt in
 * the persistent data folder. The static Log, LogWarning and LogError only queue entries, and
 * Update writes them through Unity's formatted logging and empties the queue.
 */
using UnityEngine;

using System;
using System.Diagnostics;

using System.Collections.Generic;

public class LogManager : MonoBehaviour
{
    protected const string ExceptionTextRes = "Gui/Common/ErrorMessage";
    public static bool PrintExceptionOnScreen = true;
    static protected GUIText sExceptionText = null;
    protected GUIText ExceptionText
    {
        get { return sExceptionText; }
    }

    protected void HandleLogCallback(string logString, string stackTrace, LogType type)
    {
        // Re-logging through Debug.LogError produces Error-type messages, so this handler does not
        // trigger itself again.
        if (type == LogType.Exception)
        {
            UnityEngine.Debug.LogError(logString);
            UnityEngine.Debug.LogError(stackTrace);
            string ExceptionStr = string.Format("[Exception]\n{0}\n{1}", logString, stackTrace); 
            ShowExceptionOnScreen(ExceptionStr);

            ExceptionStr = string.Format("\n{0}\n{1}\n{2}", DateTime.Now, logString, stackTrace);
            WriteLOG(ExceptionStr);
        }
    }

    public static void WriteLOG(string logString)
    {
        // AppendAllText creates the file when absent and otherwise adds to its end.
        System.IO.File.AppendAllText(System.IO.Path.Combine(Application.persistentDataPath, "log.txt"), logString);
    }

    protected void ShowExceptionOnScreen(string ExceptionStr)
    {
        // Nothing is shown before Init has loaded the text or while PrintExceptionOnScreen is
        // false.
        if (PrintExceptionOnScreen && null != sExceptionText)
        {
            ExceptionText.text = ExceptionStr;
        }
    }

    public void Init()
    {
        Application.logMessageReceived += HandleLogCallback;
        // The text object is static, so a later instance's Init replaces the one shown.
        sExceptionText = ((GameObject)Instantiate(Resources.Load(ExceptionTextRes))).GetComponent<GUIText>();
    }

    void Awake()
    {
        Init();
    }

    void OnDestroy()
    {
        Exit();
    }

    public void Exit()
    {
        // Unsubscribing on destroy stops the static log event from calling a destroyed object.
        Application.logMessageReceived -= HandleLogCallback;
    }

    //===============================================================================================
    public static bool bActiveLog = true;

    protected class LogChunk
    {
        public LogChunk(LogType InLogType, string Log, object[] Args)
        {
            mType = InLogType;
            mLog = Log;
            mArgs = Args;
        }
        public LogType mType = LogType.Log;
        public string mLog = string.Empty;
        public object[] mArgs;
    }

    protected static List<LogManager.LogChunk> mLogs = new List<LogManager.LogChunk>();

    public static void Log(string Message, params object[] args)
    {
        // While logging is inactive, entries are dropped rather than queued.
        if (bActiveLog)
        {
            mLogs.Add(new LogManager.LogChunk(LogType.Log, Message, args));
        }
    }

    public static void LogWarning(string Message, params object[] args)
    {
        if (bActiveLog)
        {
            mLogs.Add(new LogManager.LogChunk(LogType.Warning, Message, args));
        }
    }

    public static void LogError(string Message, params object[] args)
    {
        if (bActiveLog)
        {
            mLogs.Add(new LogManager.LogChunk(LogType.Error, Message, args));
        }
    }

    protected void Update()
    {
        // Entries queued before bActiveLog is turned off stay in the list until it is turned back
        // on.
        if (bActiveLog)
        {
            for (int i = 0; i < mLogs.Count; i++)
            {
                LogManager.LogChunk Log = mLogs[i];
                if (Log.mType == LogType.Log)
                {
                    // Each message serves as a format string for its stored arguments, with a
                    // newline appended.
                    UnityEngine.Debug.LogFormat(Log.mLog + "\n", Log.mArgs);
                }
                else if (Log.mType == LogType.Warning)
                {
                    UnityEngine.Debug.LogWarningFormat(Log.mLog + "\n", Log.mArgs);
                }
                else if (Log.mType == LogType.Error)
                {
                    UnityEngine.Debug.LogErrorFormat(Log.mLog + "\n", Log.mArgs);
                }
            }

            mLogs.Clear();
        }
    }
}
