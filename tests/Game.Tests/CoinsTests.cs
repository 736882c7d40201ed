/*
 * Checks the coin economy through the Harness "fkr" game type. This covers the animated counter,
 * buying and opening the car box, level-win rewards, buying worlds and cars with coins, and the
 * countdown timer data. The helpers set the starting coin balance and, if wanted, a prefs file
 * before the game starts. They then read the balance from PlayerPrefs and read what is on screen
 * through GameObject.Find.
 */
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Forwarded;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class CoinsTests {
    /// <summary>
    /// The prefs callback runs during Harness.start, so the prefs file and the balance are in place
    /// before the game reads them. A negative c keeps whatever balance the file already holds,
    /// which lets a second start reload a saved balance.
    /// </summary>
    static string start(int c, string taps, string prefs = null) {
      Harness.start("fkr", prefs: () => {
        PlayerPrefs.useFile(prefs);
        if (c >= 0) PlayerPrefs.SetInt("coins", c);
      });
      return run(taps);
    }
    /// <summary>
    /// Steps are split on ';'. Waits (any step starting with 'w') and "screen" pass through
    /// unchanged, and every other step becomes a tap under Screens/. Each step must be non-empty,
    /// because t[0] is read.
    /// </summary>
    static string run(string taps) => Harness.run(taps.Split(';').Select(t => t[0] == 'w' || t == "screen" ? t : "tap Screens/" + t).ToArray());
    static int coins => PlayerPrefs.GetInt("coins");
    /// <summary>
    /// The implicit bool conversion of GameObject makes a missing object read false.
    /// </summary>
    static bool on(string path) => GameObject.Find("Screens/" + path);
    /// <summary>
    /// Throws if the object is missing or its text is not a whole number.
    /// </summary>
    static int shown(string path) => int.Parse(GameObject.Find("Screens/" + path).GetComponent<UnityEngine.UI.Text>().text);
    static ScreensBinding screens => Player.Scenes.loader.screens;
    static CarsSkinModel car3 => screens.start.selectedWorld.value.carsSkinModels[2];
    /// <summary>
    /// The buy step taps the box, waits 1 second for the box dialog, then taps its buy button.
    /// </summary>
    const string cars = "Start/Play;WorldSelect/City", box = "AdditionalButtons/BoxButton(Clone)", buy = box + ";wait 1;BuyBox/Binding/BuyBoxButton";

    [Fact]
    public void counterCountsToTheBalanceIn2s() {
      // 600 coins with a box bought for 500 leaves a balance of 100.
      start(600, cars);
      Assert.False(on("Coins"));
      run(buy + ";wait 1");
      // After 1 of the counter's 2 seconds, the shown value is somewhere between the old and new
      // balance.
      Assert.InRange(shown("Coins/CurrencyText"), 200, 500);
      Assert.Contains("name=BuyCoins", run("wait 1.05;Coins/BuyCoins"));
      // After just over 2 seconds the counter has settled on the new balance of 100.
      Assert.Equal(100, shown("Coins/CurrencyText"));
    }

    [Theory]
    [InlineData(499, false)]
    [InlineData(500, true)]
    [InlineData(501, true)]
    public void boxButtonShowsIfACarIsLockedInColourFromThePrice(int c, bool colour) {
      start(c, "wait 0");
      Assert.False(on(box));
      run(cars);
      // The box costs 500: at 499 coins it is gray with no glitter, and at 500 or more it is
      // coloured with glitter.
      Assert.Equal(new[] { colour, !colour, colour }, new[] { "/ColorBox", "/GrayBox", "/Glitter" }.Select(p => on(box + p)));
      // With car3 unlocked, no locked car is left to offer, so re-entering the world shows no box.
      car3.unlockPermanently();
      run("Back;WorldSelect/City");
      Assert.False(on(box));
    }

    [Theory]
    [InlineData(3, 0, "CarButton")]
    [InlineData(4, 1, "BoxOpenCoins")]
    [InlineData(4, 2, "DoubleCoins")]
    public void winGivesACarOrCoinsToDoubleOrBank(uint finished, int times, string act) {
      start(0, cars + ";CarSelect/Car1;LevelSelect/LevelSelectPanel/ButtonsParent/1");
      if (times > 0) car3.unlockPermanently();
      void win(int s) {
        // The instance is thrown away, so the test relies on finishedTimes being state that
        // outlives it. The value is set one below the count under test.
        new LevelCompletedData(false, 0, 0, 0, 0, 0, default, 0).finishedTimes.value = finished - 1;
        Harness.run("down Screens/Play/PlayUI(Clone)/Controls/Go", "wait " + s);
      }
      // A car is first won and left by Back before the box opens; on the next win the reused screen's car button
      // keeps its size.
      var button = screens.levelFinished.GetComponentInChildren<WinningsBox>(true).carButton.transform;
      // For the car case, the scale is taken after a first win(6) and a Back. The second win must
      // then leave the reused screen's car button at that same size.
      var scale = button.localScale;
      if (times == 0) {
        win(6);
        scale = button.localScale;
        run("Back;LevelSelect/LevelSelectPanel/ButtonsParent/1");
      }
      win(8);
      // Right after a win the Restart button is still hidden, until the reward is dealt with.
      Assert.Equal((scale, false), (button.localScale, on("LevelFinished/Won/Restart")));
      run("wait 5");
      var won = times > 0 ? shown("LevelFinished/WinningsBox/CoinAmountText") : 0;
      run($"LevelFinished/WinningsBox/{act};wait 5;LevelFinished/WinningsBox/BoxOpenCoins;wait 4");
      // A banked win gives the shown amount once and a doubled win gives it twice, while a won car
      // leaves 0 coins. car3 is unlocked in every case, either beforehand or by the win.
      Assert.Equal((times * won, times > 0, true, true), (coins, won > 0, car3.isUnlocked.value, on("LevelFinished/Won/Restart")));
    }

    [Theory]
    [InlineData(999)]
    [InlineData(499)]
    public void boxUnlocksACarForGoodOrAsksToBuyCoins(int c) {
      // GetTempFileName creates the file, so it is deleted to start prefs from nothing. The second
      // start with -1 reloads the balance saved in that file.
      var file = Path.GetTempFileName();
      File.Delete(file);
      var s = start(c, cars + ";" + buy + ";screen;Dialogs/Dialog(Clone)/Yes;BuyCoins/Binding/Pack1000/Button;screen;Lottery/Box1/Box;Lottery/Box1/CarButton", file);
      start(-1, "wait 0", file);
      File.Delete(file);
      // Both cases end at 499: 999 minus the box price of 500 in one, and the unpaid 1000 pack in
      // the other.
      Assert.Equal((499, c > 500, c > 500), (coins, car3.isUnlocked.value, s.Contains("view name=Lottery")));
      Assert.Equal(c < 500, s.Contains("Buy more?") && s.Contains("name=BuyCoins") && s.Contains("coins_1000 ended unpaid")
        && s.Contains("iap_purchase id=coins_1000 success=False") && s.Contains("\"Purchase failed.\""));
    }

    [Theory]
    [InlineData(5000, true)]
    [InlineData(4999, true)]
    [InlineData(1000, false)]
    [InlineData(999, false)]
    public void worldOrCarUnlocksForCoinsOrAsksForMore(int c, bool world) {
      var s = start(c, "Start/Play;" + (world ? "WorldSelect/Snow;WorldUnlock" : "WorldSelect/City;CarSelect/Car3;CarUnlock") + "/BuyWithCoins;screen");
      // The cases imply a world price of 5000 and a car price of 1000. Only an exact balance pays
      // and leaves 0; one coin short leaves the balance untouched.
      var paid = c % 1000 == 0;
      Assert.Equal(paid, world ? screens.start.selectedWorld.value.isUnlocked : car3.isUnlocked.value);
      Assert.Equal((paid ? 0 : c, !paid), (coins, s.Contains("not_enough_coins") && s.Contains("Buy more?")));
      Assert.Equal(world, s.Contains($"world_unlock_confirmation | Coins {(paid ? "success" : "failure")} | Snow"));
    }

    [Theory]
    [InlineData(3u, 0f, 1, true)]
    [InlineData(4u, 0f, 1, false)]
    [InlineData(4u, 1f, 1, true)]
    [InlineData(3u, 1f, 0, false)]
    public void carWonAtGuaranteedCountsOrByChanceIfLocked(uint finished, float chance, int locked, bool car) {
      Harness.start("fkr");
      var fin = (LevelFinishedScreenWithCoins) screens.levelFinished;
      var won = false;
      // Take(locked) passes either car3 or an empty list. voidFold runs the first action for a car
      // and the second for coins, which must be the 7 passed in. Count 3 is in the guaranteed list
      // (3, 10, 20, 35), so chance 0 still gives the car; count 4 needs chance 1; and with no
      // locked car coins come even at a guaranteed count.
      fin.getRandomWinnings(finished, new LevelFinishRewards(chance, ImmutableArray.Create(3u, 10u, 20u, 35u), 0, new FRange(0, 0)),
        new[] { car3 }.Take(locked).ToList(), 7).voidFold(_ => won = true, m => Assert.Equal(7, m.amount));
      Assert.Equal(car, won);
      // 100 m at 2 coins a metre, times 1 + .5
      Assert.Equal(300, fin.GetType().GetMethod("generateCurrencyWinnings", BindingFlags.NonPublic | BindingFlags.Instance)
        .Invoke(fin, new object[] { 100f, new LevelFinishRewards(0, default, 2, new FRange(.5f, .5f)) }));
    }

    [Theory]
    [InlineData(0, 8, 3, 7)]
    [InlineData(8, 0, 5, 1)]
    public void timerMakesUpStepsInSlowFrames(int from, int to, int first, int second) {
      var v = new RxRef<int>(from);
      var timer = new TimerData(v, to);
      // With 1-second frames, the timer must jump several steps per update: 0 to 8 goes 3, 7, then
      // 8, and 8 to 0 goes 5, 1, then 0. update reports true only on the call after the target is
      // reached. frameTime is restored before the asserts run.
      Engine.frameTime = 1;
      var seen = Enumerable.Range(0, 4).Select(_ => { Engine.frame(); return (timer.update(), v.value); }).ToArray();
      Engine.frameTime = 1 / 60f;
      Assert.Equal(new[] { (false, first), (false, second), (false, to), (true, to) }, seen);
    }
  }
}
