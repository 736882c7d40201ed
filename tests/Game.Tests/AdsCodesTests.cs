/*
 * Exercises the ad, world-unlock and promo-code flows end to end through the Harness, reading the
 * game's world models and their timers afterwards. Each test starts a fresh harness run with the
 * "fkr" game type, sometimes with a text edit applied to the config first. It then drives taps and
 * commands and checks the printed log and the world state. Offers and failures are registered on
 * UnlockModule before the matching "redeem" command is run. Timed unlocks are measured by
 * comparing a world's tempUnlockTime with Time.time.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using Assets.Code.Init;
using Assets.Code.Models;
using Batch;
using UnityEngine;
using Xunit;
using static Batch.CodeErrorInfoType;
using static Batch.FailReason;

namespace Game.Tests {
  public class AdsCodesTests {
    /// <summary>
    /// Reads the private instance field "wModels" by reflection from the loader's current
    /// screensPart, so every access reflects the latest Harness.start. If the field is renamed,
    /// GetField returns null and every test using worlds fails with a NullReferenceException.
    /// </summary>
    static ImmutableArray<WorldModel> worlds => (ImmutableArray<WorldModel>) typeof(ScreensInitPart)
      .GetField("wModels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Player.Scenes.loader.screensPart);
    /// <summary>
    /// Seconds left on world w's timed unlock, measured against Time.time; the result is near zero
    /// or negative once the timer has run out. In these tests index 1 is the world redeemed as
    /// Desert and index 2 is Snow.
    /// </summary>
    static double left(int w) => worlds[w].tempUnlockTime - Time.time;
    static bool open(WorldModel w) => w.isUnlocked || w.isUnlockedTimed;

    /// <summary>
    /// Each search starts at the index where the previous part was found, not after it, so two
    /// parts may match at the same spot. The failure message names the part that was not found.
    /// </summary>
    static void inOrder(string s, params string[] parts) {
      var at = 0;
      foreach (var p in parts) Assert.True((at = s.IndexOf(p, at, StringComparison.Ordinal)) >= 0, p);
    }

    /// <summary>
    /// Registers an offer under the code world + quantity, for example "desert10048", and returns
    /// the log of redeeming it. An empty feature still adds a Feature, with an empty reference.
    /// </summary>
    static string redeem(string world, int quantity, string feature = "") {
      Harness.start("fkr");
      UnlockModule.giveOffer(world + quantity, new Offer {
        Resources = { new Resource { Reference = world, Quantity = quantity } },
        Features = { new Feature { Reference = feature } }
      });
      return Harness.run("redeem " + world + quantity);
    }

    [Fact]
    public void videoOpensAWorldForAWhile() {
      Harness.start("fkr");
      var s = Harness.run("tap Screens/Start/Play", "tap Screens/WorldSelect/Snow", "tap Screens/WorldUnlock/WatchVideo",
        "tap Screens/WorldSelect/Snow", "screen");
      // The second tap on Snow reaches CarSelect only because the rewarded video opened the world.
      inOrder(s, "ad: rewarded video shown", "rv_watched_for_world world_name=Snow", "locked=False", "screen: CarSelect");
      // The video unlock lasts about 90 seconds, so 91 seconds of waiting in the next run is
      // enough for Snow to fall back to the WorldUnlock screen.
      Assert.InRange(left(2), 89, 90);
      s = Harness.run("tap Screens/Back", "wait 91", "tap Screens/WorldSelect/Snow", "screen");
      Assert.Contains("screen: WorldUnlock", s);
    }

    [Fact]
    public void adsFollowTheConfigsScreens() {
      // A plain text replace switches on every config key that ends in button": false, not just
      // one. A "show" of a hidden object prints "no active object".
      Harness.start("fkr", c => c.Replace("button\": false", "button\": true"));
      const string banner = "console AdsInitPart/Is banner showing?", noAds = "show Screens/NoAds";
      var s = Harness.run(noAds, "tap Screens/Offerwall", "tap Screens/Start/Play", "tap Screens/WorldSelect/City", banner,
        "tap Screens/NoAds", "screen", "show Screens/Offerwall", "console AdsInitPart/Togle banner is showing", banner);
      // The purchase of no_ads ends unpaid, so a failure dialog follows. After the banner toggle,
      // the banner query reads False.
      inOrder(s, "no active object", "ui_button_click button_name=Offerwall", "ad: offerwall shown", "ad: banner shown",
        "? -> True", "store: purchase of no_ads ended unpaid", "id=no_ads success=False", "\"Purchase failed.\"",
        "no active object", "? -> False");
      // Once no_ads is owned, the NoAds button is no longer shown, even from a fresh show command.
      Store.Billing.SetOwned("no_ads");
      Assert.Contains("no active object", Harness.run(noAds));
    }

    [Fact]
    public void eachBannerScreenShowsTheBannerAnewWithNoNoAdsButton() {
      // Inserting "WorldSelect" before "Play" in the config list makes both screens banner
      // screens. Entering each one should print "ad: banner shown" once, for two in all.
      Harness.start("fkr", c => c.Replace("[\"Play\"", "[\"WorldSelect\", \"Play\""));
      var s = Harness.run("tap Screens/Start/Play", "tap Screens/WorldSelect/City", "show Screens/NoAds");
      Assert.Equal((2, true), (s.Split("ad: banner shown").Length - 1, s.EndsWith("no active object at Screens/NoAds\n")));
    }

    [Fact]
    public void owningNoAdsHidesTheBannerAndShowsNoMoreAds() {
      Harness.start("fkr");
      Harness.run("tap Screens/Start/Play", "tap Screens/WorldSelect/City");
      Store.Billing.SetOwned("no_ads");
      // The banner is hidden at the moment no_ads becomes owned, so the hide is the last printed
      // line.
      Assert.EndsWith("ad: banner hidden\n", Harness.printed);
      Assert.DoesNotContain("ad: ", Harness.run("tap Screens/CarSelect/Car1", "tap Screens/LevelSelect/LevelSelectPanel/ButtonsParent/1",
        "down Screens/Play/PlayUI(Clone)/Controls/Go", "wait 8"));
    }

    [Fact]
    public void dayUnlockOpensTodaysWorld() {
      // Turns day unlocks on and sets the configured worlds value to 0. Today's world is the day
      // of the year modulo the world count; for example, day 200 with 4 worlds gives index 0.
      Harness.start("fkr", c => c.Replace("unlocks\": false", "unlocks\": true").Replace("worlds\": 1", "worlds\": 0"));
      var now = DateTime.Now;
      var day = now.DayOfYear % worlds.Length;
      Assert.Equal(worlds.Select((w, i) => i == day), worlds.Select(open));
      // Today's world stays open until the next midnight, so its remaining time should match the
      // seconds to midnight within 2.
      Assert.InRange(left(day) - (now.Date.AddDays(1) - now).TotalSeconds, -2, 2);
    }

    [Fact]
    public void promoCodes() {
      Harness.start("fkr");
      // OLD is set to fail as already redeemed. GIFT grants PRO_VERSION, a custom reward message
      // and Desert with quantity 10048.
      UnlockModule.giveFailure("OLD", SERVER_FAILURE, ALREADY_REDEEMED);
      UnlockModule.giveOffer("GIFT", new Offer {
        Features = { new Feature { Reference = "PRO_VERSION" } }, AdditionalParameters = { ["reward_message"] = "Yay!" },
        Resources = { new Resource { Reference = "Desert", Quantity = 10048 } }
      });
      // ABC is never registered, so it is reported as invalid. Redeeming GIFT a second time is
      // expected to show a restore message rather than the reward.
      var s = Harness.run("redeem ABC", "screen", "redeem OLD", "screen", "redeem GIFT", "screen", "redeem GIFT", "screen");
      inOrder(s, "code=ABC failure=The code you entered is", "code:\nThe code you entered is invalid",
        "batch_restore failure", "\"Restore failed.\"", "code=GIFT", "\"Yay!\"", "batch_restore", "Restore <color");
      // Quantity 10048 leaves Desert open for 48 hours, less up to 5 seconds of elapsed run time.
      Assert.InRange(left(1), 48 * 3600 - 5, 48 * 3600);
      // The PRO_VERSION feature is the only thing that sets the "batch-unlocked-all" pref;
      // unknownWorldOrFeatureUnlocksNothing checks that it stays 0 without it.
      Assert.Equal(1, PlayerPrefs.GetInt("batch-unlocked-all"));
    }

    [Theory]
    [InlineData(NETWORK_FAILED, CODE_INVALID, "internet")]
    [InlineData(SERVER_FAILURE, ALREADY_ACQUIRED, "already acquired")]
    [InlineData(SERVER_FAILURE, CAP_REACHED, "cap was")]
    [InlineData(SERVER_FAILURE, CODE_EXPIRED, "has expired")]
    [InlineData(SERVER_FAILURE, CONDITION_NOT_REACHED, "conditions")]
    [InlineData(SERVER_FAILURE, EARLY_REDEEM, "not been")]
    [InlineData(SERVER_FAILURE, INELIGIBLE, "not eligible")]
    [InlineData(SERVER_FAILURE, NOT_SUPPORTED, "unsupported")]
    [InlineData(SERVER_FAILURE, REDEEM_ERROR, "Server error")]
    [InlineData(SERVER_FAILURE, CODE_PAUSED, "was paused")]
    public void eachFailureReasonHasItsText(FailReason reason, CodeErrorInfoType type, string text) {
      Harness.start("fkr");
      // The code is the two enum names joined, for example "NETWORK_FAILEDCODE_INVALID". The
      // expected text must appear after batch_redeem in the log and again on the code screen after
      // "code:\n".
      UnlockModule.giveFailure($"{reason}{type}", reason, type);
      inOrder(Harness.run($"redeem {reason}{type}", "screen"), "batch_redeem", text, "code:\n", text);
    }

    [Theory]
    [InlineData(10048, false, 48 * 3600)]
    [InlineData(2099123112, false, -1)]
    [InlineData(777, true, 0)]
    [InlineData(5, false, 0)]
    public void quantityForms(int quantity, bool forGood, double seconds) {
      // The reference "desert" is lower-case, yet the test expects it to act on worlds[1].
      redeem("desert", quantity);
      // A negative seconds value marks the case whose expected remaining time runs to a fixed
      // deadline, computed here from the current clock.
      if (seconds < 0) seconds = (new DateTime(2099, 12, 31, 12, 0, 0) - DateTime.Now).TotalSeconds;
      Assert.Equal(forGood, worlds[1].isUnlocked);
      // The window allows 5 seconds of run time in one direction and 1 in the other. The zero
      // cases expect no timed unlock left.
      Assert.InRange(left(1), seconds - 5, seconds + 1);
    }

    [Fact]
    public void unknownWorldOrFeatureUnlocksNothing() {
      // Neither Moon nor GOLD is known, so the code is accepted but no world and no feature is
      // unlocked.
      Assert.Contains("unknown feature reference: 'GOLD'", redeem("Moon", 777, "GOLD"));
      // The first world is skipped, so only the worlds after it are checked for being open.
      Assert.False(worlds.Skip(1).Any(open));
      Assert.Equal(0, PlayerPrefs.GetInt("batch-unlocked-all"));
    }

    [Fact]
    public void noKeyNoBatch() {
      // Harness.start runs while the platform reads iPhone, so the game finds no key for it and
      // leaves batch unconfigured. The finally block restores Linux even if start throws, so later
      // tests are not affected.
      Application.platform = RuntimePlatform.IPhonePlayer;
      try { Harness.start("fkr"); } finally { Application.platform = RuntimePlatform.LinuxPlayer; }
      Assert.Contains("batch: not configured", Harness.run("redeem X"));
    }
  }
}
