// Stand-in for the ad networks' SDKs: banner, interstitial, offerwall and rewarded video "show" as printed lines.
using System;

namespace Ads {
  public static class AdNetwork {
    public static bool RewardedVideoReady => true;

    public static void ShowBanner() { Console.WriteLine("ad: banner shown"); }
    public static void HideBanner() { Console.WriteLine("ad: banner hidden"); }
    public static void ShowInterstitial() { Console.WriteLine("ad: interstitial shown"); }
    public static void ShowOfferwall() { Console.WriteLine("ad: offerwall shown"); }

    public static void ShowRewardedVideo(Action<bool> done) {
      Console.WriteLine("ad: rewarded video shown, watched to the end");
      done(true);
    }
  }
}
