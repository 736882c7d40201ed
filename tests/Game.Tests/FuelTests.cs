/*
 * Checks the advanced game type's fuel, stars, best times and flips through the Harness. Commands
 * are written as '|'-separated strings. The fuel model is read from the loader's screensPart,
 * which is cast to ScreensInitPartAdvanced and so only holds after an "advanced" start. The tests
 * start in City, pick Car1, and then play, restart or drive City-1 so that fuel, stars and times
 * build up across runs within one test.
 */
using System;
using System.Linq;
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

namespace Game.Tests {
  public class FuelTests {
    /// <summary>
    /// Won restarts from the win panel and waits, so a following drive plays the level again.
    /// </summary>
    const string LS = "Screens/LevelSelect/", P = "Screens/Play/PlayUI(Clone)/", Won = "tap Screens/LevelFinished/Won/Restart|wait 0.1|";
    static AdvancedGameModel model => ((ScreensInitPartAdvanced) Player.Scenes.loader.screensPart).model;
    static int fuel => model.currentFuel.value;
    static WorldModel world => Player.Scenes.loader.screens.levelSelect.selectedWorld.value;
    static string run(string c) => Harness.run(c.Split('|'));
    static string restart() => run($"tap {P}PauseButton|tap {P}PausePanel/Restart|wait 0.1|screen");
    static void play() => run($"tap {LS}LevelSelectPanel/ButtonsParent/1|tap {LS}LevelInfo/Play|wait 0.1");

    static void start(bool free = false) {
      // The cast gives the conditional a common type with the lambda. A free start switches
      // refills on in the config.
      Harness.start("advanced", free ? c => c.Replace("refills\": false", "refills\": true") : (Func<string, string>) null);
      run("tap Screens/Start/Play|tap Screens/WorldSelect/City|tap Screens/CarSelect/Car1");
    }

    // City-1 to the finish: over the bumps, or flown with a backflip and no crash.
    static string drive(bool flip) {
      // The tilted body, together with 2.1 seconds of held left arrow, makes the jump a backflip.
      // Without the flip the key is pressed and released at once.
      if (flip) PlayScreen.carInstance.get.body.rotation = 11;
      return run($"down {P}Gas|wait 1|key LeftArrow|wait {(flip ? 2.1 : 0)}|unkey LeftArrow|wait 7|screen");
    }

    [Fact]
    public void fuelIsSpentAndRefilled() {
      start(free: true);
      play();
      // Playing spends one unit of fuel, 5 to 4. Four restarts empty the tank, so the fifth
      // restart shows the refill panel with its Free option.
      Assert.Equal(4, fuel);
      for (var i = 0; i < 4; i++) restart();
      Assert.Contains(LS + "Refill/Free", restart());
      Assert.Contains("Purchase failed.", run($"tap {LS}Refill/Buy|screen"));
      // The Yes on the failed-purchase dialog closes it, and watching the video refills a single
      // unit, after which the panel is gone.
      run($"tap Screens/Dialogs/Dialog(Clone)/Yes|tap {LS}Refill/WatchVideo|wait 0.1");
      Assert.Equal(1, fuel);
      Assert.Null(GameObject.Find(LS + "Refill"));
      play(); restart();
      run($"tap {LS}Refill/Free");
      // Emptying the tank again and taking the free refill fills it to 5.
      Assert.Equal(5, fuel);
    }

    [Fact]
    public void nextOpensTheNextLevelsInfo() {
      start(); play(); drive(false);
      // After a won run the fuel reads 5.
      Assert.Equal(5, fuel);
      Assert.Contains(LS + "LevelInfo/Title: \"Level 2\"", run("tap Screens/LevelFinished/Won/Next|screen"));
      Assert.Contains("Started | City-2", run($"tap {LS}LevelInfo/Play"));
    }

    [Fact]
    public void starsAreWonKeptAndUnlockCars() {
      start(); play();
      var car3 = Player.Scenes.loader.cars[2];
      Assert.False(world.isCarUnlocked(car3));
      string stars(string o) => string.Join(" ", new[] { "Time", "Flips", "NoCrash" }.Where(s => o.Contains(s + "Star")));
      // A plain drive earns only the time star, which is already enough to unlock car3 in this
      // world.
      Assert.Equal("Time", stars(drive(false)));
      Assert.True(world.isCarUnlocked(car3));
      Assert.Equal("Time Flips NoCrash", stars(run(Won) + drive(true)));
      // The flip run earns all three, and a later plain run still shows them all, so stars once
      // won are kept.
      Assert.Equal("Time Flips NoCrash", stars(run(Won) + drive(false)));
      // totalStars counts 4, one more than the three goal stars named above.
      Assert.Equal(4, world.totalStars.value);
    }

    [Fact]
    public void aNewBestTimeIsMarkedAndTheInfoPanelShowsItWithTheGoalsAndStars() {
      start(); play();
      string slowed(double brake) => run($"down {P}Gas|wait 1|down {P}Brake|wait {brake}|up {P}Brake|wait 9|screen");
      Assert.Contains("NewBest", slowed(.5));
      // A longer brake gives a slower time, which is not a new best. A plain drive then beats the
      // first run.
      Assert.DoesNotContain("NewBest", run(Won) + slowed(1.5));
      Assert.Contains("NewBest", run(Won) + drive(false));
      var info = run($"tap Screens/Back|tap {LS}LevelSelectPanel/ButtonsParent/1|screen");
      // The best time is printed with two decimals. The flips star is missing because none of
      // these runs flipped.
      foreach (var s in new[] { $"BestTime: \"Best time: {world.bestTime(new LevelId(0)):F2}\"", "Goals: \"Goals: Time 60, Flips 1\"", "LevelInfo/CompletedStar", "LevelInfo/TimeStar" })
        Assert.Contains(s, info);
      Assert.DoesNotContain("LevelInfo/FlipsStar", info);
    }

    [Fact]
    public void fuelModelCapAndTimeRefill() {
      Engine.reset();
      // Each call builds a new model from saved prefs. That is why the regen start set below
      // changes what m() starts with.
      AdvancedGameModel m() => new AdvancedGameModel(new AdvancedSettings(5, 60, false), new DataForGameTypeAdvanced());
      var a = m();
      a.gotFuel();
      // Six uses after taking fuel stop at 0 rather than going negative.
      for (var i = 0; i < 6; i++) a.useFuel();
      Assert.Equal(0, a.currentFuel.value);
      foreach (var (s, f) in new[] { (-150, 2), (-999, 5) }) {
        PlayerPrefs.SetString("fuel-regen-start", DateTime.Now.AddSeconds(s).Ticks.ToString());
        // The results fit a refill every 60 seconds up to a cap of 5: 150 seconds ago gives 2
        // whole periods, and 999 seconds ago stops at the cap.
        Assert.Equal(f, m().currentFuel.value);
      }
    }

    [Theory, InlineData(0, 59.5f, 0, true), InlineData(0, 61, 5, false), InlineData(1, 99, 60, true), InlineData(1, 1, 59, false)]
    public void checkAchievement(int type, float time, int flips, bool got) =>
      Assert.Equal(got, new LevelCompletedData(false, 0, 0, 0, time, 0, F.some(new LevelCompletedAdvancedData(flips - flips / 2, flips / 2, true)), 0)
        .checkAchievement(new Achievement { type = (Achievement.Type) type, goal = 60 }));

    [Theory, InlineData(3, 400, 1, 0), InlineData(3, -400, 0, 1), InlineData(3, 300, 0, 0), InlineData(0, 400, 0, 0)]
    public void flipsCountInTheAir(float lift, float turn, int back, int front) {
      start(); play();
      var car = (AdvancedCar) PlayScreen.carInstance.get;
      // Starting 3 above the ground with a spin of 400 or -400 gives one backflip or one
      // frontflip. A spin of 300, or no lift, gives none.
      car.body.transform.position += Vector3.up * lift;
      car.body.angularVelocity = turn;
      run("wait 1");
      Assert.Equal((back, front), (car.backflips.value, car.frontflips.value));
    }

    [Theory, InlineData(0, "1 1 1 1 1"), InlineData(2, "1 1 1 0 0"), InlineData(5, "0 0 0 0 0")]
    public void fuelBarFollowsTheModel(int used, string blocks) {
      start();
      for (var i = 0; i < used; i++) model.useFuel();
      // Each used unit empties one of the five blocks from the right; 2 used gives "1 1 1 0 0".
      Assert.Contains("blocks " + blocks, run($"show {LS}FuelBar"));
    }
  }
}
