// Stand-in for the Unity engine's Application, RuntimePlatform and Debug: host-settable flags, log lines on stdout.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public static class Application {
    public static bool isPlaying { get; set; } = true;
    public static bool isEditor { get; set; }
    public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
  }

  public enum RuntimePlatform { WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

  public static class Debug {
    public static bool isDebugBuild { get; set; }
    // Every line drawn, for the host and tests to read.
    public static readonly List<(Vector3 start, Vector3 end, Color color)> lines = new List<(Vector3, Vector3, Color)>();
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
    public static void LogError(object message) => Console.WriteLine("error: " + message);
    public static void LogException(Exception exception) => Console.WriteLine("exception: " + exception);
    public static void DrawLine(Vector3 start, Vector3 end) => DrawLine(start, end, Color.white);
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) => lines.Add((start, end, color));
  }
}
