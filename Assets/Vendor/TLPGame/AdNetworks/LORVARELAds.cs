using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Ads;

namespace com.beltelor.LORVARELGame.AdNetworks {
  // The ad networks: banner, interstitial, offerwall and rewarded (incentivized) video.
  public class LORVARELAds {
    readonly IRxRef<Option<string>> _bannerShowing = RxRef.a(F.none<string>());

    public readonly Future<Option<Offerwall>> offerwall =
      Future.successful(F.some(new Offerwall(new Either<OfferwallFns, Unit>(new OfferwallFns()))));
    public IRxVal<Option<string>> bannerShowing => _bannerShowing;
    public readonly IRxVal<bool> incentivizedAdAvailable = RxRef.a(AdNetwork.RewardedVideoReady);

    public void showBanner() {
      AdNetwork.ShowBanner();
      _bannerShowing.value = F.some("banner");
    }

    public void hideBanner() {
      AdNetwork.HideBanner();
      _bannerShowing.value = F.none<string>();
    }

    public void showInterstitial() => AdNetwork.ShowInterstitial();

    // None when no video is ready; otherwise the future holds whether it was watched to the end.
    public Option<Future<bool>> showIncentivized() =>
      incentivizedAdAvailable.value
        ? F.some(Future.a<bool>(p => AdNetwork.ShowRewardedVideo(watched => p.complete(watched))))
        : F.none<Future<bool>>();
  }

  // Left: functions the game's own button calls; Right: the network shows its own button.
  public class Offerwall {
    public readonly Either<OfferwallFns, Unit> fns;
    public Offerwall(Either<OfferwallFns, Unit> fns) { this.fns = fns; }
  }

  public class OfferwallFns {
    public void show() => AdNetwork.ShowOfferwall();
  }
}
