/*
 * Tracks whether one car skin may be used. It is unlocked when its store purchase is owned, when a
 * saved per-SKU flag is set, or when a session-only flag is set. Each of the three sources calls
 * refresh when it changes, and refresh ORs them into isUnlocked for listeners.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using static com.beltelor.LORVARELLib.Data.PrefVal;

namespace Assets.Code.Models {
  /// <summary>
  /// A car skin and whether the player may use it: bought, unlocked for good, or unlocked for this
  /// session.
  /// </summary>
  public class CarsSkinModel {
    public readonly CarSprites prefab;
    readonly RxRef<bool> permanentlyUnlocked, temporarilyUnlocked = new RxRef<bool>(false);
    readonly RxRef<bool> _isUnlocked = new RxRef<bool>(false);
    readonly IPrefStoredPurchase purchase;

    CarsSkinModel(IPrefStoredPurchaseProvider iab, CarSprites prefab) {
      this.prefab = prefab;
      var sku = prefab.iapData.skuForPlatform(Application.platform);
      purchase = iab.getPurchase(sku);
      // Backed by the pref "car-unlocked|" plus the platform SKU and saved on each write, so
      // unlockPermanently lasts across restarts.
      permanentlyUnlocked = player.boolean("car-unlocked|" + sku, false, true).toRxRef();
      purchase.purchased.subscribe(_ => refresh());
      permanentlyUnlocked.subscribe(_ => refresh());
      temporarilyUnlocked.subscribe(_ => refresh());
    }

    public static CarsSkinModel fromLocalPrefab(IPrefStoredPurchaseProvider iab, CarSprites prefab) =>
      new CarsSkinModel(iab, prefab);

    void refresh() {
      _isUnlocked.value = purchase.purchased.value || permanentlyUnlocked.value || temporarilyUnlocked.value;
    }

    public IEnumerable<string> types => prefab.types;

    public IRxVal<bool> isUnlocked => _isUnlocked;

    /// <summary>
    /// Kept only in memory, so a new model starts with this flag false.
    /// </summary>
    public void unlockTemporary() { temporarilyUnlocked.value = true; }

    public void unlockPermanently() { permanentlyUnlocked.value = true; }
  }
}
