using System;
using System.IO;
using Assets.Code;
using Assets.Code.Advanced;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using Xunit;
using S = Assets.Code.Models.AdvancedLevelResult.StarState;

namespace Game.Tests {
  public class FuelTests {
    const string LS = "Screens/LevelSelect/", P = "Screens/Play/PlayUI(Clone)/", Done = "Screens/LevelFinished/";
    static AdvancedGameModel model => ((ScreensInitPartAdvanced) Player.Scenes.loader.screensPart).model;
    static int fuel => model.currentFuel.value;
    static string bar => Harness.run("show " + LS + "FuelBar");
    static string restart => Harness.run("tap " + P + "PauseButton", "tap " + P + "PausePanel/Restart", "wait 0.1");
    static string play(int n = 1) => Harness.run($"tap {LS}LevelSelectPanel/ButtonsParent/{n}", $"tap {LS}LevelInfo/Play", "wait 0.1");

    // Starts the advanced type (with the config's advanced part replaced) and goes to City's level select.
    static void start(string advanced = null) {
      Harness.start("advanced");
      if (advanced != null) {
        var cfg = Path.GetTempFileName();
        File.WriteAllText(cfg + ".json", Resources.Load<TextAsset>("configs").text.Replace("\"max-fuel\": 5, \"fuel-wait-seconds\": 300, \"free-refills\": false", advanced));
        GeneratedBuildInfo.customTestGameConfig = cfg;
        try { Harness.start("advanced"); } finally { GeneratedBuildInfo.customTestGameConfig = ""; }
      }
      Harness.run("tap Screens/Start/Play", "tap Screens/WorldSelect/City", "tap Screens/CarSelect/Car1");
    }

    [Fact]
    public void fuelIsSpentAndRefilled() {
      start("\"max-fuel\": 5, \"fuel-wait-seconds\": 300, \"free-refills\": true");
      play();
      Assert.Equal(4, fuel);
      for (var i = 0; i < 4; i++) restart.ToString();
      Assert.Contains("screen: Play", Harness.run("screen"));
      Assert.Contains(LS + "Refill/Free", restart + Harness.run("screen"));
      Assert.Contains("Purchase failed.", Harness.run("tap " + LS + "Refill/Buy", "screen"));
      Assert.Equal(0, fuel);
      Harness.run("tap Screens/Dialogs/Dialog(Clone)/Yes", "tap " + LS + "Refill/WatchVideo", "wait 0.1");
      Assert.Equal(1, fuel);
      Assert.Null(GameObject.Find(LS + "Refill"));
      play(); restart.ToString();
      Harness.run("tap " + LS + "Refill/Free");
      Assert.Equal(5, fuel);
      Assert.Contains("blocks 1 1 1 1 1", bar);
    }

    [Fact]
    public void fuelComesBackWithTimeAlsoAfterARestart() {
      start("\"max-fuel\": 5, \"fuel-wait-seconds\": 1, \"free-refills\": false");
      var prefs = Path.GetTempFileName(); File.Delete(prefs);
      PlayerPrefs.useFile(prefs);
      model.useFuel(); model.useFuel();
      System.Threading.Thread.Sleep(1100);
      Harness.run("wait 0.1");
      Assert.Equal(4, fuel);
      System.Threading.Thread.Sleep(1100);
      Engine.reset(); PlayerPrefs.useFile(prefs); Player.Scenes.start("advanced");
      Assert.Equal(5, fuel);
    }

    // City-1's finish: a plain drive (over the bumps), or a flight nose-up with a backflip and no crash.
    static string drive(bool flip) => Harness.run(flip
      ? new[] { "key LeftArrow", "wait 0.24", "unkey LeftArrow", "key RightArrow", "wait 0.24", "unkey RightArrow", "down " + P + "Gas", "wait 1", "key LeftArrow", "wait 2.1", "unkey LeftArrow", "wait 6", "screen" }
      : new[] { "down " + P + "Gas", "wait 8", "screen" });

    [Fact]
    public void finishedNextOpensTheNextLevelsInfo() {
      start(); play(); drive(false);
      Assert.Equal(5, fuel);
      Assert.Contains(LS + "LevelInfo/Title: \"Level 2\"", Harness.run("tap " + Done + "Next", "screen"));
      Assert.Contains("Started | City-2", Harness.run("tap " + LS + "LevelInfo/Play"));
    }

    [Fact]
    public void starsAreWonKeptAndUnlockCars() {
      start();
      Assert.Contains("car=Car3 locked=True", Harness.run("tap Screens/Back", "tap Screens/CarSelect/Car3"));
      Harness.run("tap Screens/CarSelect/Car1");
      play();
      var o = drive(false);
      Assert.Contains("TimeStar", o); Assert.DoesNotContain("FlipsStar", o); Assert.DoesNotContain("NoCrashStar", o);
      Harness.run("tap " + Done + "Won/Restart", "wait 0.1");
      o = drive(true) + Harness.run("tap " + Done + "Won/Restart", "wait 0.1") + drive(false);
      Assert.Equal(2, o.Split("NoCrashStar").Length - 1);
      Assert.Contains("car=Car3 locked=False", Harness.run("tap Screens/Back", "tap Screens/Back", "tap Screens/CarSelect/Car3"));
    }

    [Fact]
    public void fuelModelCapAndTimeRefill() {
      Engine.reset();
      var data = new GameObject("Data").AddComponent<DataForGameTypeAdvanced>();
      AdvancedGameModel m() => new AdvancedGameModel(new AdvancedSettings(3, 60, false), data);
      var a = m();
      a.gotFuel();
      Assert.Equal(3, a.currentFuel.value);
      for (var i = 0; i < 4; i++) a.useFuel();
      Assert.Equal(0, a.currentFuel.value);
      PlayerPrefs.SetString("fuel-regen-start", DateTime.Now.AddSeconds(-150).Ticks.ToString());
      Assert.Equal(2, m().currentFuel.value);
      PlayerPrefs.SetString("fuel-regen-start", DateTime.Now.AddSeconds(-1000).Ticks.ToString());
      Assert.Equal(3, m().currentFuel.value);
    }

    [Theory, InlineData(Achievement.Type.Time, 60, 59.5f, 0, true), InlineData(Achievement.Type.Time, 60, 61, 5, false),
     InlineData(Achievement.Type.Flips, 2, 99, 2, true), InlineData(Achievement.Type.Flips, 2, 1, 1, false)]
    public void checkAchievement(Achievement.Type type, float goal, float time, int flips, bool got) =>
      Assert.Equal(got, new LevelCompletedData(false, 0, 0, 0, time, 60, F.some(new LevelCompletedAdvancedData(flips - flips / 2, flips / 2, true)), 0)
        .checkAchievement(new Achievement { type = type, goal = goal }));

    [Fact]
    public void achievementBitsAreSticky() {
      start();
      var w = Player.Scenes.loader.screens.levelSelect.selectedWorld.value;
      S[] run(float time, int flips, bool perfect) {
        var r = w.levelCompleted(new LevelNumber(1), new LevelCompletedData(true, 0, 0, 0, time, 60, F.some(new LevelCompletedAdvancedData(flips, 0, perfect)), 0)).get;
        return new[] { r.time, r.jump, r.perfectRun };
      }
      Assert.Equal(new[] { S.GOT_NOW, S.NOT_GOT, S.GOT_NOW }, run(10, 0, true));
      Assert.Equal(new[] { S.GOT_EARLIER, S.GOT_NOW, S.GOT_EARLIER }, run(99, 1, false));
      Assert.Equal(new[] { S.GOT_EARLIER, S.GOT_EARLIER, S.GOT_EARLIER }, run(99, 0, false));
      Assert.Equal(4, w.totalStars.value);
    }

    [Theory, InlineData(true, 400, 1, 0), InlineData(true, -400, 0, 1), InlineData(true, 300, 0, 0), InlineData(false, 400, 0, 0)]
    public void flipsCountInTheAir(bool air, float turn, int back, int front) {
      start(); play();
      var car = (AdvancedCar) PlayScreen.carInstance.get;
      if (air) car.body.transform.position += Vector3.up * 3;
      car.body.angularVelocity = turn;
      Harness.run("wait 1");
      Assert.Equal((back, front), (car.backflips.value, car.frontflips.value));
    }

    [Theory, InlineData(0, "1 1 1 1 1"), InlineData(2, "1 1 1 0 0"), InlineData(5, "0 0 0 0 0")]
    public void fuelBarFollowsTheModel(int used, string blocks) {
      start();
      for (var i = 0; i < used; i++) model.useFuel();
      Assert.Contains("blocks " + blocks, bar);
    }
  }
}
