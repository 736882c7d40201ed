using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELGame {
  public interface IPrefStoredPurchase {
    IRxVal<bool> purchased { get; }
  }

  public interface IPrefStoredPurchaseProvider {
    IPrefStoredPurchase getPurchase(string sku);
  }

  // The billing front the game uses: the purchases it knows and, once billing is known to work, the biller.
  public interface ITLPIAB : IPrefStoredPurchaseProvider {
    Future<Option<IAB>> billingSupported { get; }
  }

  // A store product: one SKU on every store, and its listing in the default language.
  [Serializable]
  public class IAPItem {
    [Serializable] public class Listing { public string title = ""; }

    public string sku = "";
    public Listing defaultLanguageListing = new Listing();

    public string skuForPlatform(RuntimePlatform platform) => sku;
    public PurchaseOrder toPurchaseOrder => new PurchaseOrder(sku);
  }

  public class PurchaseOrder {
    public readonly string sku;
    public PurchaseOrder(string sku) { this.sku = sku; }
  }

  // Ownership comes from the store only, so no pref or setting can mark a product owned.
  class StorePurchase : IPrefStoredPurchase {
    public readonly RxRef<bool> owned;
    public IRxVal<bool> purchased => owned;

    public StorePurchase(string sku) {
      owned = new RxRef<bool>(Store.Billing.IsOwned(sku));
      Store.Billing.Owned += s => { if (s == sku) owned.value = true; };
    }
  }

  public class TLPIAB : ITLPIAB {
    readonly Dictionary<string, StorePurchase> purchases = new Dictionary<string, StorePurchase>();
    public Future<Option<IAB>> billingSupported { get; }

    public TLPIAB() {
      billingSupported = Future.successful(Store.Billing.IsSupported ? F.some(new IAB(this)) : F.none<IAB>());
    }

    public IPrefStoredPurchase getPurchase(string sku) {
      if (!purchases.TryGetValue(sku, out var p)) purchases[sku] = p = new StorePurchase(sku);
      return p;
    }

    internal void bought(string sku) => ((StorePurchase) getPurchase(sku)).owned.value = true;
  }

  // The biller: the future holds whether the order was paid.
  public class IAB {
    readonly TLPIAB iab;
    public IAB(TLPIAB iab) { this.iab = iab; }

    public Future<bool> purchase(PurchaseOrder order) => Future.a<bool>(p => Store.Billing.Purchase(order.sku, paid => {
      if (paid) iab.bought(order.sku);
      p.complete(paid);
    }));
  }

  public class BatchCfg {
    public readonly string androidApiKey, iOSApiKey;
    public readonly SetupCallbacks setupCallbacks;

    public BatchCfg(string androidApiKey, string iOSApiKey, SetupCallbacks setupCallbacks) {
      this.androidApiKey = androidApiKey;
      this.iOSApiKey = iOSApiKey;
      this.setupCallbacks = setupCallbacks;
    }

    // preStart runs just before the SDK starts, start right after.
    public class SetupCallbacks {
      public readonly Act<Batch.BatchPlugin> preStart, start;

      public SetupCallbacks(Act<Batch.BatchPlugin> preStart, Act<Batch.BatchPlugin> start) {
        this.preStart = preStart;
        this.start = start;
      }
    }
  }
}
