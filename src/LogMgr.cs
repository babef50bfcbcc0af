/*
 * Adds a timestamp and level to a formatted message and routes it to Unity's console. Warning goes
 * to LogWarning, Error and Exception go to LogError, and anything else goes to Log.
 */
using UnityEngine;

/** 游戏全局日志类 */
public class LogMgr {

    public static void Log(ClientLogType logType, string format, params object[] args) {

        // Trace messages are dropped when ConfigMgr.mIsPublic is set, and other levels always
        // print.
        if (Singleton<ConfigMgr>.instance.mIsPublic && logType == ClientLogType.Trace) {
            return;
        }

        string log = string.Format(format, args);
        string logContent = string.Format("[{0}] {1}: {2}", System.DateTime.Now, logType, log);
        if (logType == ClientLogType.Warning) {
            Debug.LogWarning(logContent);
        } else if (logType == ClientLogType.Error || logType == ClientLogType.Exception) {
            Debug.LogError( logContent);
        } else {
            Debug.Log( logContent);
        }
    }
}
