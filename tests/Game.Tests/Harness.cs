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

    public static void start(string gameType) {
      Engine.reset();
      GoogleAnalyticsV4.hits.Clear();
      Firebase.Analytics.FirebaseAnalytics.hits.Clear();
      Store.Billing.Reset();
      output = new StringWriter();
      Console.SetOut(output);
      Player.Scenes.start(gameType);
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
