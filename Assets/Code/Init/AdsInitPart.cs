/*
 * Wires the ads subsystem into the UI once its future completes, keeps the no-ads button and
 * banner state in step with purchase data, and defines the analytics events for button clicks,
 * world picks and car picks. The constructor only stores dependencies, reads the banner and
 * offerwall screen lists from the game config and adds debug console entries. init must then be
 * called to hook the futures and subscriptions. When the ads future completes, onAdsInitialized
 * sets up the offerwall button and the unlock screens and mirrors banner state into
 * bannerIsShowing. The subclass also gives one world a timed unlock that ends at local midnight.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Unlock;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELLib.Android.Bindings.Firebase.Analytics;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  public class AdsInitPart {
    public Future<LORVARELAds> ads => subsystem.future;
    public readonly ImmutableArray<ScreensEnum> showBannerScreens;
    public readonly ImmutableArray<ScreensEnum> showOfferwallScreens;
    public readonly IRxRef<bool> canShowNoAds;
    public readonly IRxRef<bool> bannerIsShowing;
    public readonly bool alwaysRefreshBanner;
    public readonly OfferwallButton offerwall;
    readonly UIClickForwarder noAds;
    public readonly IDelayedInitSubsystem<LORVARELAds> subsystem;
    readonly LORVARELAnalytics analytics;
    readonly ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds;
    readonly ITLPIAB iab;
    readonly Future<LORVARELConfig> lorvarelConfigF;
    /// <summary>
    /// Reads false until the config future has completed; after that it returns the current no-ads
    /// purchase flag for this purchase provider.
    /// </summary>
    public bool noAdsPurchased => lorvarelConfigF.value.fold(false, cfg => cfg.iapData.noAdsPurchased(iab).value);

    public AdsInitPart(
      OfferwallButton offerwall, UIClickForwarder noAds, IDelayedInitSubsystem<LORVARELAds> subsystem,
      LORVARELAnalytics analytics, ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds, ITLPIAB iab,
      Future<LORVARELConfig> lorvarelConfigF, GameConfigBase gameConfig
    ) {
      this.offerwall = offerwall;
      this.noAds = noAds;
      this.subsystem = subsystem;
      this.analytics = analytics;
      this.unlockScreensWithAds = unlockScreensWithAds;
      this.iab = iab;
      this.lorvarelConfigF = lorvarelConfigF;
      // Both flags start false, and this class never sets canShowNoAds to true, so the no-ads
      // button stays hidden until outside code raises it.
      canShowNoAds = RxRef.a(false);
      bannerIsShowing = RxRef.a(false);
      alwaysRefreshBanner = gameConfig.general.alwaysRefreshBanner;
      showBannerScreens = gameConfig.general.showBannerScreens;
      showOfferwallScreens = gameConfig.general.showOfferwallScreens;
      // Each time the debug console opens, entries are registered that read and flip
      // bannerIsShowing; a flip writes only this flag, and the next banner report from the ads
      // object overwrites it.
      DConsole.instance.onShow += console => {
        var reg = console.registrarFor(nameof(AdsInitPart));
        reg.register("Is banner showing?", () => bannerIsShowing.value);
        reg.register("Togle banner is showing", () => bannerIsShowing.value = !bannerIsShowing.value);
      };
    }

    public virtual void init() {
      // ads init
      ads.onComplete(onAdsInitialized);
      // The button is hidden up front because its visibility is only decided once the config
      // future completes below.
      noAds.gameObject.SetActive(false);
      lorvarelConfigF.onComplete(lorvarelCfg => {
        // Owning no-ads takes a showing banner down at once.
        lorvarelCfg.iapData.noAdsPurchased(iab).subscribe(owned => {
          // ads.value is empty until the ads future completes, so a purchase seen before then
          // hides nothing; the loop body runs at most once.
          foreach (var a in ads.value) if (owned && a.bannerShowing.value.isSome) a.hideBanner();
        });
        // For each combined triple the button is shown only if no-ads is not owned, canShowNoAds
        // is true and billing support is known and defined.
        lorvarelCfg.iapData.noAdsPurchased(iab)
         .zip(
            canShowNoAds,
            iab.billingSupported.toRxVal().map(a => a.flatten().isDefined)
          )
         .subscribe(t => t.ua((noAdsPurchased,  _canShowNoAds, billingSupported) =>
            noAds.gameObject.SetActive(!noAdsPurchased && _canShowNoAds && billingSupported))
          );
      });
    }

    void onAdsInitialized(LORVARELAds _ads) {
      // The offerwall button is initialised only if the offerwall future yields a value whose fns
      // holds the left alternative; otherwise nothing happens.
      _ads.offerwall.onComplete(owOpt => owOpt.each(ow => ow.fns.leftValue.each(fns => offerwall.init(fns, analytics))));
      unlockScreensWithAds.each(s => s.init(_ads));
      // Gives UI code an observable that reads false before ads load and then tracks whether the
      // ads object holds a banner.
      _ads.bannerShowing.subscribe(opt => {
        bannerIsShowing.value = opt.isSome;
      });
    }
  }

  public class AdsInitPartFKRs : AdsInitPart {
    readonly ImmutableArray<WorldModel> wModels;
    readonly FKRsGameConfig gameConfig;

    public AdsInitPartFKRs(
      OfferwallButton offerwall, UIClickForwarder noAds, ImmutableArray<WorldModel> wModels,
      IDelayedInitSubsystem<LORVARELAds> subsystem, LORVARELAnalytics analytics,
      ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds, ITLPIAB iab,
      Future<LORVARELConfig> lorvarelConfigF, FKRsGameConfig gameConfig
    ) : base(offerwall, noAds, subsystem, analytics, unlockScreensWithAds, iab, lorvarelConfigF, gameConfig) {
      this.wModels = wModels;
      this.gameConfig = gameConfig;
    }

    public override void init() {
      base.init();
      if (gameConfig.generalKids.dayUnlocks) doDayUnlocks(wModels);
    }

    /// <summary>
    /// Picks the world by day of year modulo the world count, so the choice rotates daily: day 45
    /// with 4 worlds gives index 1. wModels must be non-empty, or the modulo divides by zero.
    /// </summary>
    static void doDayUnlocks(ImmutableArray<WorldModel> wModels) {
      var date = DateTime.Now;
      var day = date.DayOfYear;
      var worldIndex = day % wModels.Length;
      var wModel = wModels[worldIndex];
      // Seconds until local midnight: at 23:59:30 this is 30 + 0 + 0 = 30, and at 00:00:00 it is
      // 60 + 3540 + 82800 = 86400, so the unlock lasts for the rest of the day.
      var secondsLeft = 
        (60 - date.Second) + (59 - date.Minute) * 60 + (23 - date.Hour) * 60 * 60;
      wModel.unlockTimed(secondsLeft);
    }
  }
}

namespace Assets.Code.Init {
  /// <summary>
  /// A null context becomes an empty option, is passed to GA as null and is left out of the
  /// Firebase params.
  /// </summary>
  public class AE_UIButtonClick : IConvertableToGAEvent, IConvertableToGA, IAnalyticsEvent, IFirebaseEvent {
    public readonly string buttonName;
    public readonly Option<string> context;

    public AE_UIButtonClick(string buttonName, string context = null) {
      this.buttonName = buttonName;
      this.context = F.opt(context);
    }

    public string eventName => "ui_button_click";

    public GAEvent toGA() => new GAEvent(eventName, 
      context.getOrNull(), buttonName);

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
       .addAnd("button_name", buttonName.firebaseParam())
       .addOptAnd("context", context.map(_ => _.firebaseParam()));
  }
}

namespace Assets.Code.Init {
  public class AE_WorldSelected : IConvertableToGAEvent, IConvertableToGA, IAnalyticsEvent, IFirebaseEvent {
    public readonly string world;
    public readonly bool locked;

    public AE_WorldSelected(string world, bool locked) {
      this.world = world;
      this.locked = locked;
    }

    public string eventName => "world_selected";

    /// <summary>
    /// The locked flag picks the GA label, while Firebase gets it as the bool's string form, True
    /// or False.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName,
      locked ? "selected_locked" : "selected_unlocked", world);

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("world", world.firebaseParam())
        .addAnd("locked", locked.ToString().firebaseParam());
  }
}

namespace Assets.Code.Init {
  public class AE_CarSelected : IConvertableToGAEvent, IConvertableToGA, IAnalyticsEvent, IFirebaseEvent {
    public readonly string car;
    public readonly bool locked;

    public AE_CarSelected(string car, bool locked) {
      this.car = car;
      this.locked = locked;
    }

    public string eventName => "car_selected";

    public GAEvent toGA() => new GAEvent(eventName, 
      locked ? "selected_locked" : "selected_unlocked", car);

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() => 
      FirebaseEvent.createEmptyParams()
       .addAnd("car", car.firebaseParam())
       .addAnd("locked", locked.ToString().firebaseParam());
  }
}
