using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Concurrent;

namespace Assets.Code.Init {
  public static class PurchasesInitPart {
    /// <summary>
    /// Buys the order, reports the result and tells the player when it failed. The future is true
    /// when the order was paid.
    /// </summary>
    public static Future<bool> purchaseItem(
      ScreenController sc, bool parentalGate, LORVARELAnalytics analytics, IAB iab, PurchaseOrder order,
      ScreensBinding screens, DialogFactory dialogFactory
    ) => iab.purchase(order).map(paid => {
      analytics.report(new AE_IAPPurchase(order.sku, paid));
      if (!paid) dialogFactory.createShortInfo("Purchase failed.", "Close", ModalDialog.ButtonColor.ORANGE);
      return paid;
    });
  }
}
