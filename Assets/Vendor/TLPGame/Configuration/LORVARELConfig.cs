/*
 * Reads the IAP settings from the config at construction, so a missing iap.noAdsSku fails there.
 * It then checks the no-ads purchase by that SKU.
 */
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.Configuration {
  // The services' config, read from a config object: {"iap": {"noAdsSku": ...}}.
  public class LORVARELConfig {
    public readonly IAPConfig iapData;

    public LORVARELConfig(IConfig cfg) {
      iapData = new IAPConfig(cfg.getSubConfig("iap").getString("noAdsSku"));
    }
  }

  public class IAPConfig {
    public readonly string noAdsSku;
    public IAPConfig(string noAdsSku) { this.noAdsSku = noAdsSku; }

    /// <summary>
    /// Looks the purchase up again on each call.
    /// </summary>
    public IRxVal<bool> noAdsPurchased(ITLPIAB iab) => iab.getPurchase(noAdsSku).purchased;
  }
}
