// Stand-in for the Firebase Analytics SDK: prints each event and keeps it in `hits` for tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics {
  public static class FirebaseAnalytics {
    public static readonly List<string> hits = new List<string>();

    public static void LogEvent(string name, params Parameter[] parameters) {
      var h = $"firebase {name}{string.Concat(parameters.Select(p => $" {p.name}={p.value}"))}";
      hits.Add(h);
      Console.WriteLine("analytics: " + h);
    }
  }

  public class Parameter {
    public readonly string name;
    public readonly object value;

    public Parameter(string name, string value) { this.name = name; this.value = value; }
    public Parameter(string name, long value) { this.name = name; this.value = value; }
    public Parameter(string name, double value) { this.name = name; this.value = value; }
  }
}
