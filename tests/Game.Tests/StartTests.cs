/*
 * Checks game start for each game type, the choice between the shipped config and the defaults,
 * config parsing per game type, and what each analytics event sends. Config tests edit
 * Harness.shippedConfig as text before parsing, so each case changes one key or value. The
 * analytics test clears the recorded hit lists first and then compares every recorded line.
 */
using System;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Init;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using Firebase.Analytics;
using Xunit;

namespace Game.Tests {
  public class StartTests {
    [Theory, InlineData("fkr"), InlineData("advanced"), InlineData("pony")]
    public void startShowsTheStartScreenAndTimesEachStage(string gameType) {
      Harness.start(gameType);
      Assert.Contains("Screens/Start/Play: \"Play\" [tap]", Harness.run("screen"));
      // Each loader stage is timed and reported exactly once.
      foreach (var stage in new[] { "config", "models", "ads", "batch", "screens" })
        Assert.Single(FirebaseAnalytics.hits, h => h.StartsWith($"firebase loader_timing stage_name={stage} "));
    }

    [Theory, InlineData("\"delay-seconds\": 77", "delay: 77000ms"), InlineData("{ broken", "not read"), InlineData(null, "not read")]
    public void theGameUsesTheConfigFileOrFallsBackToTheDefaults(string delay, string logged) {
      // The edit callback returns null for the null case, the broken text for the second, and a
      // changed delay for the first; only the first is read, and the other two fall back to the
      // default 120-second delay.
      Harness.start("advanced", c => delay == null ? null : c.Replace("\"delay-seconds\": 120", delay));
      Assert.Contains(logged, Harness.printed);
      Assert.Contains("Screens/Start/Play", Harness.run("screen"));
      if (delay == null) Assert.Contains("delay: 120000ms", Harness.printed);
    }

    [Fact]
    public void eachGameTypeParsesItsSections() {
      var root = Config.parseJson(Harness.shippedConfig);
      Assert.Equal(1000, new FKRsGameConfig(root).coins.lottery.additionalCarPrice);
      Assert.Equal(300, new AdvancedGameConfig(root).advancedSettings.fuelWaitSeconds);
      Assert.False(new PonyGameConfig(root).tiltControlSettings.enabled);
    }

    /// <summary>
    /// The cases drop max-fuel, give it a string value, or name an unknown screen.
    /// </summary>
    [Theory]
    [InlineData("\"max-fuel\": 5,", "")]
    [InlineData("\"max-fuel\": 5", "\"max-fuel\": \"five\"")]
    [InlineData("[\"CarSelect\"]", "[\"Garage\"]")]
    public void aMissingKeyAWrongTypeOrAnUnknownScreenFails(string from, string to) {
      var root = Config.parseJson(Harness.shippedConfig.Replace(from, to));
      // The check passes if either constructor throws ConfigFetchException.
      Assert.Throws<ConfigFetchException>(() => {
        new FKRsGameConfig(root);
        new AdvancedGameConfig(root);
      });
    }

    [Fact]
    public void eachEventKindReachesTheStandIns() {
      // The hit lists are static and shared, so they are cleared before counting.
      GoogleAnalyticsV4.hits.Clear();
      FirebaseAnalytics.hits.Clear();
      var analytics = new LORVARELAnalytics();
      analytics.report(new AE_WorldSelected("City", true));
      // One level_finished report makes three events: the outcome, the tries count, and an fps
      // bucket, here "45-50" for 47.9.
      analytics.report(new AE_LevelFinished("City-1", true, 47.9f, F.some(3)));
      analytics.report(new AE_ScreenView("Start"));
      analytics.report(new AE_Loader_StageTiming("config", new Duration(20), new Duration(50)));
      // The 600-character failure text is cut to 500 characters in one hit list and to 100 in the
      // other.
      analytics.report(new AE_BatchRedeem("CODE", F.some(new string('x', 600))));
      Assert.Equal(new[] {
        "ga event world_selected | selected_locked | City",
        "ga event level_finished | Won | City-1",
        "ga event level_finished | tries_till_first_completion City-1 | 3",
        "ga event level_finished | avg_fps City-1 | 45-50",
        "ga screen Start",
        "ga event loader_timing | config",
        "ga timing loader_timing | total | 50ms | config",
        "ga timing loader_timing | stage | 20ms | config",
        "ga event batch_redeem | error | " + new string('x', 500)
      }, GoogleAnalyticsV4.hits);
      // The second list gets one hit per report.
      Assert.Equal(5, FirebaseAnalytics.hits.Count);
      Assert.Contains("firebase world_selected world=City locked=True", FirebaseAnalytics.hits);
      Assert.Contains($"failure={new string('x', 100)}", FirebaseAnalytics.hits.Last());
    }
  }
}
