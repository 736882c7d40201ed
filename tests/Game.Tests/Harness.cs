using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
  // Starts the game as the player example does, on a fresh engine, and runs the player's commands; what the game and
  // the stand-ins print is kept.
  public static class Harness {
    static StringWriter output = new StringWriter();

    // The config file the game ships.
    public static readonly string shippedConfig = File.ReadAllText(Path.Combine(
      AppContext.BaseDirectory, "../../../../../Assets/Resources/configs.json"
    ));

    // prefs runs on the fresh, empty prefs before the start; config, when given, turns the shipped config into the one
    // the game reads (null: no config file at all).
    public static void start(string gameType, Func<string, string> config = null, Action prefs = null) {
      Engine.reset();
      Store.Billing.Reset();
      GoogleAnalyticsV4.hits.Clear();
      Firebase.Analytics.FirebaseAnalytics.hits.Clear();
      output = new StringWriter();
      Console.SetOut(output);
      prefs?.Invoke();
      if (config != null) {
        var file = Path.Combine(Path.GetTempPath(), "test-config");
        var text = config(shippedConfig);
        if (text == null) File.Delete(file + ".json");
        else File.WriteAllText(file + ".json", text);
        GeneratedBuildInfo.customTestGameConfig = file;
      }
      try { Player.Scenes.start(gameType); }
      finally { GeneratedBuildInfo.customTestGameConfig = ""; }
    }

    // Runs the commands and returns what they printed.
    public static string run(params string[] commands) {
      var from = output.GetStringBuilder().Length;
      foreach (var c in commands) Player.Program.run(c);
      return output.ToString().Substring(from);
    }

    public static string printed => output.ToString();
  }
}
