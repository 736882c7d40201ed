using UnityEngine;

namespace com.beltelor.LORVARELLib.Logger {
  public static class Log {
    /// <summary>Debug-level messages are wanted in debug builds.</summary>
    public static bool isDebug => Debug.isDebugBuild;

    public static void rdebug(object msg) => Debug.Log("debug: " + msg);
    public static void info(object msg) => Debug.Log("info: " + msg);
    // An exception prints with its stack trace.
    public static void error(object msg) => Debug.LogError(msg);
  }
}
