/*
 * Tests for the pony game type, whose Customize screen replaces car choice and holds three
 * lockable items. The locked state is read from the item lock objects, and each test opens the
 * items through a different path: a failed whole-game purchase, a store ownership flag, or a
 * redeemed code.
 */
using System.Linq;
using Assets.Code;
using Assets.Code.Init;
using Assets.Code.Screens;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests {
  public class PonyTests {
    /// <summary>
    /// Casts to ScreensInitPartPony, so this works only after starting a pony game.
    /// </summary>
    static PonyCustomizeScreen pony => ((ScreensInitPartPony) Player.Scenes.loader.screensPart).ponyScreen;
    static bool[] locks => pony.itemLocks.Select(l => l.activeSelf).ToArray();
    /// <summary>
    /// Expected lock states for the three items.
    /// </summary>
    static readonly bool[] allLocked = { true, true, true }, allOpen = { false, false, false };

    [Fact]
    public void playGoesFromTheLockedCustomizationScreenToALevelWithNoCarSprites() {
      Harness.start("pony");
      Assert.Contains("screen: Customize(Clone)", Harness.run("tap Screens/Start/Play", "screen"));
      Assert.Equal(allLocked, locks);
      var s = Harness.run("tap Customize(Clone)/Play", "tap Screens/WorldSelect/City", "screen",
        "tap Screens/LevelSelect/LevelSelectPanel/ButtonsParent/1", "wait 1", "screen");
      Assert.Contains("screen: LevelSelect", s);
      Assert.Contains("screen: Play", s);
      Assert.DoesNotContain("CarSelect", s);
      Assert.DoesNotContain("exception", s);
      // A pony level makes exactly one car, and it has no car sprites.
      Assert.Null(Object.FindObjectsOfType<BaseCar>().Single().carSprites);
    }

    [Fact]
    public void buyingTheWholeGameEndsUnpaidAndTheItemsStayLocked() {
      Harness.start("pony");
      var s = Harness.run("tap Screens/Start/Play", "tap Customize(Clone)/Buy", "screen");
      // A whole-game purchase ends unpaid and reports failure, so the locks stay shown.
      foreach (var hit in new[] { "store: purchase of whole_game ended unpaid", "id=whole_game success=False", "\"Purchase failed.\"" })
        Assert.Contains(hit, s);
      Assert.Equal(allLocked, locks);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void theItemsShowOpenOnceTheWholeGameIsOwnedOrUnlockedByACode(bool byCode) {
      Harness.start("pony");
      Harness.run("tap Screens/Start/Play");
      if (byCode) {
        // Registers an offer with the PRO_VERSION feature under the code "PRO", then redeems that
        // code.
        Batch.UnlockModule.giveOffer("PRO", new Batch.Offer { Features = { new Batch.Feature { Reference = "PRO_VERSION" } } });
        Harness.run("redeem PRO");
      }
      else Store.Billing.SetOwned(pony.wholeGame.sku);
      Assert.Equal(allOpen, locks);
      // No lock object is left in the printed screen.
      Assert.DoesNotContain("Lock", Harness.run("screen"));
    }
  }
}
