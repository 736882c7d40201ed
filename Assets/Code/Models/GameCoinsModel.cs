/*
 * Holds the coin balance in the "coins" pref, written and saved whenever coins is set, and mirrors
 * whether an incentivized ad is available.
 */
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;
using static com.beltelor.LORVARELLib.Data.PrefVal;

namespace Assets.Code.Models {
  /// <summary>The player's coin balance, kept in prefs.</summary>
  public class GameCoinsModel {
    readonly RxRef<int> balance = player.integer("coins", 0, true).toRxRef();
    readonly RxRef<bool> adAvailable = new RxRef<bool>(false);

    public GameCoinsModel(Future<LORVARELAds> ads) {
      // Stays false until the ads future completes; after that it follows the ads' own
      // availability value.
      ads.onComplete(a => a.incentivizedAdAvailable.subscribe(available => adAvailable.value = available));
    }

    public IRxVal<int> rx => balance;

    public int coins {
      get { return balance.value; }
      set { balance.value = value; }
    }

    public IRxVal<bool> incentivizedAdAvailable => adAvailable;
  }
}
