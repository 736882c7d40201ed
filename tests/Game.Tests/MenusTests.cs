/*
 * Drives the menu screens end to end through Harness.run tap scripts and checks the analytics and
 * screen lines they print, plus the world model behind them. City is read from the start screen's
 * selected world, so each test calls Harness.start first to build a fresh game of the chosen type.
 * Model tests call WorldModel methods directly and check its stored progress, best times, timed
 * unlock and star totals in player preferences.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using Assets.Code.Models;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class MenusTests {
    /// <summary>
    /// Valid only after Harness.start, since it reads through the loaded scenes.
    /// </summary>
    static WorldModel city => Player.Scenes.loader.screens.start.selectedWorld.value;
    /// <summary>
    /// Only the won flag and the time vary; the other fields are fixed at the values shown.
    /// </summary>
    static LevelCompletedData data(bool won, float time) => new LevelCompletedData(won, 0, 0, 0, time, 60, default, 0);
    /// <summary>
    /// Taps Play, the City world and the given car button, then runs any extra steps and returns
    /// the printed output.
    /// </summary>
    static string run(string car, params string[] more) =>
      Harness.run(new[] { "tap Screens/Start/Play", "tap Screens/WorldSelect/City", "tap Screens/CarSelect/" + car }.Concat(more).ToArray());
    /// <summary>
    /// Tests append a level number to this path to tap that level's button.
    /// </summary>
    const string level = "tap Screens/LevelSelect/LevelSelectPanel/ButtonsParent/";

    [Theory]
    [InlineData("fkr", "Car1", "WorldSelect CarSelect LevelSelect CarSelect WorldSelect Start")]
    [InlineData("advanced", "Car1", "WorldSelect CarSelect LevelSelect CarSelect WorldSelect Start")]
    [InlineData("pony", "", "Customize(Clone) WorldSelect LevelSelect WorldSelect Customize(Clone)")]
    public void navigateForwardThenBackOneStepAtATime(string type, string car, string views) {
      Harness.start(type);
      // Only pony games show the Customize screen and have no CarSelect screen, which is why the
      // pony case passes an empty car and its view list differs.
      var s = Harness.run("tap Screens/Start/Play", "tap Customize(Clone)/Play") + run(car, "tap Screens/Back", "tap Screens/Back", "tap Screens/Back");
      // Keeps the screen_view lines, drops their first 37 characters and trims the rest, leaving
      // the screen names in order.
      Assert.Equal(views, string.Join(" ", s.Split('\n').Where(l => l.Contains("screen_view")).Select(l => l.Substring(37).Trim())));
      Assert.Contains("world_selected world=City locked=False", s);
      // The car event appears only in the cases that tapped a car.
      Assert.Equal(car != "", s.Contains("car_selected car=Car1 locked=False"));
    }

    [Fact]
    public void carButtonsShowIconsAndLocks() {
      Harness.start("fkr");
      run("Car0");
      var icon = GameObject.Find("Screens/CarSelect/Car2/IconParent/Car2(Clone)").transform;
      Assert.Equal((Vector3.one * 15, new Vector3(-15, 1)), (icon.localScale, icon.position));
      Assert.Equal("Car2", Player.Scenes.loader.screens.carButtons[1].carName.text);
      // In an fkr game only the third car button shows its lock.
      Assert.Equal(new[] { false, false, true }, Player.Scenes.loader.screens.carLocks.Select(l => l.activeSelf));
      Assert.Contains("car_selected car=Car3 locked=True", Harness.run("tap Screens/CarSelect/Car3"));
      Harness.start("advanced");
      run("Car0", "tap Screens/Back");
      Assert.True(Player.Scenes.loader.screens.carLocks[2].activeSelf);
      // Setting the count alone is not enough: pushing on anyLevelCompletedObs makes the car locks
      // update, so Car3 then reports unlocked.
      city.levelsCompleted.value = 2;
      city.anyLevelCompletedObs.push(F.unit);
      Assert.Contains("car=Car3 locked=False", run("Car3"));
    }

    [Fact]
    public void aLockedWorldOpensItsUnlockScreenAndBuyingEndsUnpaid() {
      Harness.start("fkr");
      var s = Harness.run("tap Screens/Start/Play", "tap Screens/WorldSelect/Snow", "tap Screens/WorldUnlock/Buy", "screen",
        "tap Screens/Dialogs/Dialog(Clone)/Yes", "tap Screens/Back", "tap Screens/WorldSelect/Snow");
      foreach (var hit in new[] { "WorldUnlock Snow", "id=world_snow success=False", "\"Purchase failed.\"", "name=WorldSelect" }) Assert.Contains(hit, s);
      // Snow is reported locked both times it is tapped, before and after the failed purchase.
      Assert.Equal(2, s.Split("world=Snow locked=True").Length - 1);
    }

    [Fact]
    public void progressAndSoundsAreKeptInThePrefsFile() {
      var file = Path.GetTempFileName();
      // The temp file is deleted so the first start finds no prefs file.
      File.Delete(file);
      void start() => Harness.start("fkr", prefs: () => PlayerPrefs.useFile(file));
      start();
      city.levelCompleted(new LevelNumber(1), data(true, 10));
      Assert.Contains("\"Sounds: off\"", Harness.run("tap Screens/Settings", "screen"));
      Assert.Contains("\"sounds-enabled\":\"0\"", File.ReadAllText(file));
      Harness.run("tap Screens/Settings");
      // The second start reads back the file written by the first, so the sounds setting and the
      // level 1 win are still there.
      start();
      var s = run("Car1", level + 3, level + 2);
      // With only level 1 won, tapping level 3 starts nothing while level 2 starts.
      Assert.DoesNotContain("level=City-3", s);
      Assert.Contains("level_started level=City-2", s);
    }

    [Fact]
    public void levelCompletedProgressesOnAFirstWinKeepsTheBestTimeAndReportsTries() {
      Harness.start("fkr");
      city.levelStarted(new LevelId(0));
      city.levelStarted(new LevelId(0));
      // Trace: a loss leaves 0 completed and best -1; the first win at 20 sets 1 and 20; a slower
      // 30 keeps 20; a faster 10 replaces it.
      foreach (var (won, time, completed, best) in new[] { (false, 5f, 0, -1f), (true, 20f, 1, 20f), (true, 30f, 1, 20f), (true, 10f, 1, 10f) }) {
        city.levelCompleted(new LevelNumber(1), data(won, time));
        Assert.Equal((completed, best), (city.levelsCompleted.value, city.bestTime(new LevelId(0))));
      }
      // Two levelStarted calls come before the first win, so tries is reported as 2 and only once.
      Assert.Single(Harness.printed.Split('\n'), l => l.Contains("tries_until_first_completion=2"));
      // After one win levels 0 and 1 can be played and level 2 cannot.
      Assert.Equal(new[] { true, true, false }, new[] { 0, 1, 2 }.Select(i => city.canPlayLevel(new LevelId(i))));
    }

    [Fact]
    public void aTimedUnlockByDateOnlyMovesForward() {
      Harness.start("fkr");
      var later = DateTime.Now.AddHours(2);
      city.unlockTimed(later);
      // An earlier date does not replace the later one, so the stored ticks stay at later.
      city.unlockTimed(later.AddHours(-1));
      Assert.True(city.isUnlockedTimed);
      Assert.Equal(later.Ticks.ToString(), PlayerPrefs.GetString("time|City"));
    }

    [Theory, InlineData(0, 0, 0, 0), InlineData(1, 4, 0, 2), InlineData(2, 7, 2, 6)]
    public void starTotalsCountCompletedLevelsAndAchievementBits(int completed, int bits1, int bits2, int stars) {
      Harness.start("advanced");
      PlayerPrefs.SetInt("completed|City", completed);
      PlayerPrefs.SetInt("achievments|City-1", bits1);
      PlayerPrefs.SetInt("achievments|City-2", bits2);
      // A new WorldModel reads the counts just written; rows: 0,0,0 gives 0 stars, 1,4,0 gives 2,
      // and 2,7,2 gives 6.
      Assert.Equal(stars, new WorldModel(new TLPIAB(), Player.Scenes.loader.worlds[0], ImmutableArray<CarsSkinModel>.Empty, city.analytics).totalStars.value);
    }
  }
}
