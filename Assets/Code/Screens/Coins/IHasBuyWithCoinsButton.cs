using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens.Coins {
  // A screen where something is bought with coins; the loader hands it the coin balance.
  public interface IHasBuyWithCoinsButton {
    void init(GameCoinsModel gameCoins);

    // Takes the price when the balance covers it; else reports the shortfall and raises need-more-coins.
    static bool pay(
      GameCoinsModel gameCoins, int price, Subject<ScreenEvent> events, LORVARELAnalytics analytics, string context, string item
    ) {
      if (gameCoins.coins < price) {
        analytics.report(new AE_NotEnoughCoins(context, item));
        events.push(ScreenEventNeedMoreCoins.instance);
        return false;
      }
      gameCoins.coins -= price;
      return true;
    }
  }
}
