using Assets.Code.Configuration;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Components;

namespace Assets.Code.Screens.Unlock {
  /// <summary>
  /// An unlock screen whose watch-a-video option shows once ads exist.
  /// </summary>
  public class ItemUnlockScreenWithAds : Screen, IHasBuyWithCoinsButton {
    public UIClickForwarder watchVideo;
    // The screens init part buys the selected world through the store on a buy click.
    public UIClickForwarder buy;
    public UnityEngine.UI.Text title;
    // FKR: the world also unlocks for coins.
    public UIClickForwarder buyWithCoins;
    public UnityEngine.UI.Text coinPrice;
    bool coins;

    // Left for good once the world is bought, so back skips it.
    public override bool recordInHistory => false;

    LORVARELAds ads;

    public void init(LORVARELAds ads) {
      this.ads = ads;
      watchVideo.onClick.subscribe(_ => { foreach (var f in ads.showIncentivized()) f.onComplete(videoWatched); });
    }

    // The video is offered once ads are up and one is ready, where the config gives the unlock time.
    void OnEnable() {
      watchVideo.gameObject.SetActive(ads != null && ads.incentivizedAdAvailable.value && gameConfig is FKRsGameConfig);
      buyWithCoins.gameObject.SetActive(coins);
      if (coins) coinPrice.text = price.ToString();
    }

    int price => ((FKRsGameConfig) gameConfig).coins.unlockWorldCoinPrice;

    public void init(GameCoinsModel gameCoins) {
      coins = true;
      buyWithCoins.onClick.subscribe(_ => {
        var paid = IHasBuyWithCoinsButton.pay(gameCoins, price, eventStream, world.analytics, "world_unlock", world.name);
        world.analytics.report(new AE_WorldUnlockConfirmation(world.name, AE_WorldUnlockConfirmation.Method.Coins, paid, price));
        if (!paid) return;
        world.unlockPermanently();
        eventStream.push(ScreenEventBackClicked.instance);
      });
    }

    // A video watched to the end opens the world for a while and goes back to the world list.
    void videoWatched(bool watched) {
      if (!watched) return;
      world.unlockTimed(((FKRsGameConfig) gameConfig).generalKids.worldUnlockDurationSeconds);
      world.analytics.report(new AE_RVWatchedForWorld(world.name));
      eventStream.push(ScreenEventBackClicked.instance);
    }
  }
}
