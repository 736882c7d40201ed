// Stand-in for the Google Analytics SDK: prints each hit and keeps it in `hits` for tests.
using System;
using System.Collections.Generic;
using System.Linq;

public static class GoogleAnalyticsV4 {
  public static readonly List<string> hits = new List<string>();

  public static void LogEvent(string category, string action, string label) =>
    hit("event", category, action, label);
  public static void LogScreen(string title) => hit("screen", title);
  public static void LogTiming(string category, long interval, string name, string label) =>
    hit("timing", category, name, interval + "ms", label);

  static void hit(string kind, params string[] parts) {
    var h = $"ga {kind} {string.Join(" | ", parts.Where(p => p != null))}";
    hits.Add(h);
    Console.WriteLine("analytics: " + h);
  }
}
