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
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
  public class CoinsTests {
    static string start(int c, string taps, string prefs = null) {
      Harness.start("fkr"); Engine.reset(); PlayerPrefs.useFile(prefs);
      if (c >= 0) PlayerPrefs.SetInt("coins", c);
      Player.Scenes.start("fkr");
      return run(taps);
    }
    static string run(string taps) => Harness.run(taps.Split(';').Select(t => t.StartsWith("wait") || t == "screen" ? t : "tap Screens/" + t).ToArray());
    static int coins => PlayerPrefs.GetInt("coins");
    static bool on(string path) => GameObject.Find("Screens/" + path) != null;
    static int shown(string path) => int.Parse(GameObject.Find("Screens/" + path).GetComponent<Text>().text);
    static CarsSkinModel car3 => Player.Scenes.loader.screens.start.selectedWorld.value.carsSkinModels[2];
    static LevelFinishedScreenWithCoins fin => (LevelFinishedScreenWithCoins) Player.Scenes.loader.screens.levelFinished;
    const string cars = "Start/Play;WorldSelect/City", box = "AdditionalButtons/BoxButton(Clone)", buy = box + ";wait 1;BuyBox/Binding/BuyBoxButton";

    [Fact]
    public void counterCountsToEachBalanceInTwoSeconds() {
      start(600, "screen");
      Assert.Equal(600, shown("Coins/CurrencyText"));
      run(cars);
      Assert.False(on("Coins"));
      run(buy + ";wait 1");
      Assert.InRange(shown("Coins/CurrencyText"), 200, 500);
      Assert.Contains("name=BuyCoins", run("wait 1.05;Coins/BuyCoins"));
      Assert.Equal(100, shown("Coins/CurrencyText"));
    }

    [Theory]
    [InlineData(499, false)]
    [InlineData(500, true)]
    [InlineData(501, true)]
    public void boxButtonShowsWhileACarIsLockedInColourFromThePrice(int c, bool colour) {
      start(c, "wait 0");
      Assert.False(on(box));
      run(cars);
      Assert.Equal(new[] { colour, !colour, colour }, new[] { "/ColorBox", "/GrayBox", "/Glitter" }.Select(p => on(box + p)));
      car3.unlockPermanently();
      run("Back;WorldSelect/City");
      Assert.False(on(box));
    }

    [Theory]
    [InlineData(3, 0, "LevelFinished/WinningsBox/CarButton")]
    [InlineData(4, 1, "wait 1")]
    [InlineData(4, 2, "LevelFinished/WinningsBox/DoubleCoins")]
    public void aWinGivesACarOrCoinsToDoubleOrBankThenTheButtons(uint finished, int times, string act) {
      start(0, cars + ";CarSelect/Car1;LevelSelect/LevelSelectPanel/ButtonsParent/1;wait 0.1");
      if (times > 0) car3.unlockPermanently();
      var data = new LevelCompletedData(true, 0, 0, 0, 3, 60, default, 1000);
      data.finishedTimes.value = finished;
      ((Subject<LevelCompletedData>) typeof(PlayScreen).GetField("_finished", BindingFlags.NonPublic | BindingFlags.Instance)
        .GetValue(Player.Scenes.loader.screens.play)).push(data);
      run("wait 6");
      var won = shown("LevelFinished/WinningsBox/CoinAmountText");
      Assert.False(on("LevelFinished/Won/Restart"));
      run(act + ";wait 4;LevelFinished/WinningsBox/BoxOpenCoins;wait 3.1");
      Assert.Equal(times > 0, won >= 85 && won <= 110);
      Assert.Equal((times * won, true, true), (coins, car3.isUnlocked.value, on("LevelFinished/Won/Restart")));
    }

    [Theory]
    [InlineData(999)]
    [InlineData(499)]
    public void aBoxUnlocksACarForGoodOrYesOpensTheShopWhereBuyingEndsUnpaid(int c) {
      var file = Path.GetTempFileName();
      File.Delete(file);
      var s = start(c, cars + ";" + buy + ";screen;Dialogs/Dialog(Clone)/Yes;BuyCoins/Binding/Pack1000/Button;Lottery/Box1/Box;Lottery/Box1/CarButton", file);
      start(-1, "wait 0", file);
      File.Delete(file);
      Assert.Equal((499, c > 500, c > 500), (coins, car3.isUnlocked.value, s.Contains("view name=Lottery")));
      Assert.Equal(c < 500, s.Contains("Buy more?") && s.Contains("name=BuyCoins") && s.Contains("coins_1000 ended unpaid"));
    }

    [Theory]
    [InlineData(5000, "WorldSelect/Snow;WorldUnlock/BuyWithCoins")]
    [InlineData(4999, "WorldSelect/Snow;WorldUnlock/BuyWithCoins")]
    [InlineData(1000, "WorldSelect/City;CarSelect/Car3;CarUnlock/BuyWithCoins")]
    [InlineData(999, "WorldSelect/City;CarSelect/Car3;CarUnlock/BuyWithCoins")]
    public void aWorldOrCarUnlocksForItsCoinPriceOrAsksForCoins(int c, string taps) {
      var s = start(c, "Start/Play;" + taps + ";screen");
      bool paid = c % 1000 == 0, world = taps.Contains("Snow");
      Assert.Equal(paid, world ? Player.Scenes.loader.screens.start.selectedWorld.value.isUnlocked : car3.isUnlocked.value);
      Assert.Equal((paid ? 0 : c, !paid), (coins, s.Contains("not_enough_coins") && s.Contains("Buy more?")));
      Assert.Equal(world, s.Contains($"world_unlock_confirmation | Coins {(paid ? "success" : "failure")} | Snow"));
    }

    [Theory]
    [InlineData(3u, 0f, 1, true)]
    [InlineData(4u, 0f, 1, false)]
    [InlineData(4u, 1f, 1, true)]
    [InlineData(3u, 1f, 0, false)]
    public void aCarIsWonAtTheGuaranteedCountsOrByChanceWhileOneIsLocked(uint finished, float chance, int locked, bool car) {
      Harness.start("fkr");
      var won = false;
      fin.getRandomWinnings(finished, new LevelFinishRewards(chance, ImmutableArray.Create(3u, 10u, 20u, 35u), 0, new FRange(0, 0)),
        new[] { car3 }.Take(locked).ToList(), 7).voidFold(_ => won = true, m => Assert.Equal(7, m.amount));
      Assert.Equal(car, won);
    }

    [Theory]
    [InlineData(100f, 2f, .5f, .5f, 300, 300)]
    [InlineData(1000f, .1f, -.15f, .1f, 84, 110)]
    public void coinsWonAreDistanceTimesRateTimesOnePlusARandomFraction(float d, float rate, float from, float to, int min, int max) {
      Harness.start("fkr");
      var args = new object[] { d, new LevelFinishRewards(0, default, rate, new FRange(from, to)) };
      for (var i = 0; i < 50; i++) Assert.InRange((int) fin.GetType().GetMethod("generateCurrencyWinnings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(fin, args), min, max);
    }

    [Theory]
    [InlineData(0, 8, 3, 7)]
    [InlineData(8, 0, 5, 1)]
    public void theTimerMakesUpEveryStepOwedInSlowFrames(int from, int to, int first, int second) {
      var value = new RxRef<int>(from);
      var timer = new TimerData(value, to);
      Engine.frameTime = 1;
      var seen = Enumerable.Range(0, 4).Select(_ => { Engine.frame(); return (timer.update(), value.value); }).ToArray();
      Engine.frameTime = 1 / 60f;
      Assert.Equal(new[] { (false, first), (false, second), (false, to), (true, to) }, seen);
    }
  }
}
