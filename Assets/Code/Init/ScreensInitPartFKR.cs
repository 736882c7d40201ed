/*
 * Adds a coin economy to the shared screen setup: a lottery box bought with coins, a coin shop and
 * a coin counter shown on selected screens. The lottery, buy coins and buy box screens go to the
 * base as extra screens with their back button hidden. A cloned box button in the extra buttons
 * panel opens the buy box screen. Its click event then either starts the lottery or, when coins
 * fall short, offers the coin shop. Level results are stored in the selected world and shown
 * together with the coin model and view.
 */
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Lottery;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.Native;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using static com.beltelor.LORVARELLib.Extensions.UIExts;
using static com.beltelor.LORVARELLib.Functional.F;

namespace Assets.Code.Init {
  // Init part that handles FKR game logic.
  public class ScreensInitPartFKR : ScreensInitPart {
    /// <summary>
    /// Coin balance used by the box button, the lottery screen and the level finished screen, and
    /// checked against the box price before each lottery.
    /// </summary>
    private readonly GameCoinsModel gameCoins;
    private readonly GameCoinsView gameCoinsView;
    private readonly DataForGameTypeFKR gameData;
    private readonly BuyBoxButton lotteryButton;
    private readonly LotteryScreen lotteryScreen;
    private readonly FKRsGameConfig gameConfig;
    public readonly BuyCoinsScreen buyCoinsScreen;
    public readonly BuyBoxScreen buyBoxScreen;
    /// <summary>
    /// Screens on which the buy box button may appear, read from the coin config and matched by
    /// name.
    /// </summary>
    private readonly ImmutableArray<ScreensEnum> screensToShowBuyBoxButton;

    public ScreensInitPartFKR(
      DataForGameTypeFKR gameData,
      ImmutableArray<WorldModel> wModels,
      ScreensBinding screens, RateUs rateUs, RectTransform additionalButtonsPanel,
      IRxRef<WorldModel> selectedWorld, bool isLevelTestMode,
      AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      LORVARELAnalytics analytics, ITLPIAB iab,
      Option<BatchOps> batchOpt,
      IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig,
      FKRsGameConfig gameConfig,
      DialogFactory dialogFactory,
      GameCoinsModel gameCoins, GameCoinsView gameCoinsView,
      LotteryScreen lotteryScreen, BuyCoinsScreen buyCoinsScreen,
      BuyBoxScreen buyBoxScreen, Promise<IRxVal<bool>> inBuyScreenPromise
    ) : base(
      gameData, wModels, screens, rateUs, additionalButtonsPanel, selectedWorld,
      isLevelTestMode, adsPart, menuTerrain, buyWholeGameScreens, analytics, iab,
      batchOpt, lorvarelConfig, gameConfig, dialogFactory,
      new Screen[] { lotteryScreen, buyCoinsScreen, buyBoxScreen }, hideBackForRequiredScreens: true
    ) {
      this.gameData = gameData;
      this.gameCoins = gameCoins;
      this.gameCoinsView = gameCoinsView;
      this.lotteryScreen = lotteryScreen;
      this.buyCoinsScreen = buyCoinsScreen;
      this.buyBoxScreen = buyBoxScreen;
      this.gameConfig = gameConfig;
      // The button is cloned into the extra buttons panel and set up with the live coin balance
      // and the box price.
      this.lotteryButton =
        gameData.currencyModule.lotteryButton.clone(null, null, additionalButtonsPanel)
          .init(gameCoins.rx, gameConfig.coins.lottery.boxPrice);
      this.screensToShowBuyBoxButton = gameConfig.coins.screensToShowBuyBox;
      // Completes the caller's promise with a value that is true only while the buy coins screen
      // is active.
      inBuyScreenPromise.complete(sc.active.map(s => s == buyCoinsScreen));
    }

    public override void init() {
      base.init();
      // The lottery screen gets the coins model, view and lottery config before anything can play
      // it.
      lotteryScreen.init(gameCoins, gameCoinsView, gameConfig.coins.lottery);

      lotteryButton.gameObject.uiClick().subscribe(_ => {
        // Clicks are ignored while the currency module's lottery screen is active. Otherwise the
        // settings and box buttons hide before the buy box screen animates in from the button.
        if (sc.active.value == gameData.currencyModule.lotteryScreen) return;
        analytics.report(new AE_UIButtonClick("Lottery button clicked", selectedWorld.value.name));
        settingsButton.gameObject.SetActive(false);
        lotteryButton.gameObject.SetActive(false);
        sc.changeScreen(buyBoxScreen);
        buyBoxScreen.showAnimated(lotteryButton.transform);
      });

      var buyButtonAvailable =
        adsPart.ads
          .toRxVal()
          .optFlatMap(ads => ads.incentivizedAdAvailable)
          .map(opt => opt.getOrElse(false));
      // Each request from the level finished screen gets the ad's future when an ad network
      // exists, or none otherwise. The return stops the promise from being completed a second
      // time.
      screens.levelFinished.showIncentivized.subscribe(promise => {
        foreach (var a in adsPart.ads.value) {
          promise.complete(a.showIncentivized());
          return;
        }
        promise.complete(none<Future<bool>>());
      });
    }

    protected override bool handleScreenEvent(ScreenEvent evt) {
      // Base handling comes first; only events it leaves unhandled are checked here.
      if (base.handleScreenEvent(evt)) return true;

      if (evt is ScreenEventBuyBoxClicked) {
        // With a box price of 100, a balance of 100 or more starts the lottery. A balance of 60
        // turns the event into a need-more-coins event, which the next check handles.
        if (gameCoins.coins >= gameConfig.coins.lottery.boxPrice) {
          sc.changeScreen(lotteryScreen);
          lotteryScreen.play();
          return true;
        }
        else evt = ScreenEventNeedMoreCoins.instance;
      }

      if (evt is ScreenEventNeedMoreCoins) {
        // When billing is supported, the dialog can lead to the coin shop; otherwise only an info
        // message appears. Both cases count as handled.
        if (iab.billingSupported.value.flatMap(_ => _).isSome) {
          BuyBoxScreen.notEnoughCoinsDialog(dialogFactory).onComplete(result => {
            if (result) sc.changeScreen(buyCoinsScreen);
          });
        }
        else {
          BuyBoxScreen.notEnoughCoinsInfo(dialogFactory);
        }

        return true;
      }
      return false;
    }

    protected override bool hideBackButton(Screen s) {
      return base.hideBackButton(s) || s is LotteryScreen;
    }

    protected override void screenChanged(Screen s) {
      base.screenChanged(s);
      gameCoinsView.gameObject.SetActive(
        s is LotteryScreen ||
        s is IHasBuyWithCoinsButton ||
        s is BuyCoinsScreen ||
        s is BuyBoxScreen ||
        s is StartScreen ||
        s is CarUnlockScreen
      );

      // True when no car skin in the selected world is still locked, which keeps the buy box
      // button hidden on every screen.
      var everythingUnlocked = selectedWorld.value.carsSkinModels
        .Where(c => c.isUnlocked.value == false).ToList().Count == 0;
      var buyBoxButtonVisible = isScreenNameInList(s, screensToShowBuyBoxButton) && !everythingUnlocked;
      lotteryButton.gameObject.SetActive(buyBoxButtonVisible);
      // Back button visibility follows hideBackButton, which here also hides it on the lottery
      // screen.
      backButton.gameObject.SetActive(!hideBackButton(s));
    }

    /// <summary>
    /// Does not call the base handler. The world records the result, then the level finished screen
    /// is refreshed with no advanced result and with the coins model and view.
    /// </summary>
    protected override void onLevelCompleted(LevelCompletedData data) {
      // Refresh & save state.
      selectedWorld.value.levelCompleted(selectedLevelNumber, data);
      screens.levelFinished.refresh(
        selectedLevelNumber, data, none<AdvancedLevelResult>(),
        t(gameCoins, gameCoinsView).some()
      );
    }
  }
}
