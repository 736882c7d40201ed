/*
 * Extends the shared screen setup with a fuel economy. A level that actually starts spends one
 * fuel, and a won level can give one back. With an empty tank the player is sent to the level
 * select refill panel. Refill click events top the tank up for free, through a purchase or through
 * a rewarded ad. One AdvancedGameModel holds the fuel and is handed to every advanced element
 * found on the screens.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Forwarded;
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
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static com.beltelor.LORVARELLib.Extensions.AnyExts;
using static com.beltelor.LORVARELLib.Functional.F;

namespace Assets.Code.Init {
  public class ScreensInitPartAdvanced : ScreensInitPart {
    public readonly DataForGameTypeAdvanced gameData;
    public readonly AdvancedGameModel model;
    public readonly LevelSelectScreenAdvanced levelSelect;
    public readonly bool isLevelTestMode;

    public ScreensInitPartAdvanced(
      DataForGameTypeAdvanced gameData,
      ImmutableArray<WorldModel> wModels,
      ScreensBinding screens, RateUs rateUs,
      RectTransform additionalButtonsPanel,
      IRxRef<WorldModel> selectedWorld, 
      bool isLevelTestMode,
      AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      LORVARELAnalytics analytics, ITLPIAB iab,
      Option<BatchOps> batchOpt,
      IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig,
      AdvancedGameConfig gameConfig,
      DialogFactory dialogFactory
    )
    : base(
      gameData, wModels, screens, rateUs, 
      additionalButtonsPanel, selectedWorld,
      isLevelTestMode, 
      adsPart, menuTerrain,
      buyWholeGameScreens,
      analytics,
      iab, batchOpt,
      lorvarelConfig,
      gameConfig,
      dialogFactory
    ) {
      this.gameData = gameData;
      this.isLevelTestMode = isLevelTestMode;
      // The current level select screen must be a LevelSelectScreenAdvanced, or this cast throws.
      this.levelSelect = (LevelSelectScreenAdvanced) screens.levelSelect.currentScreen;
      this.model = new AdvancedGameModel(gameConfig.mapVal(c => c.advancedSettings), gameData);
    }

    public override void init() {
      base.init();
      // Base setup runs first. The query then collects IAdvancedScreenElement components under
      // every screen, inactive ones included, so all of them share the one model.
      var screensElements =
        from screen in screens.allScreens
        from element in screen.GetComponentsInChildren<IAdvancedScreenElement>(true)
        select element;

      foreach (var el in screensElements) el.initAdvanced(model);
    }

    protected override void onLevelCompleted(LevelCompletedData data) {
      // Give a new fuel for each won level.
      if (data.won && model.rewardFuelOnWin) model.gotFuel();
      base.onLevelCompleted(data);
    }

    protected override bool hideBackButton(Screen s) {
      return base.hideBackButton(s) || s is PlayScreen;
    }

    protected override bool handleScreenEvent(ScreenEvent evt) {
      // The loop body runs only when the event is a refill click, and it returns from inside, so
      // such events never reach the base handler.
      foreach (var refill in (evt as ScreenEventRefillClicked).opt()) {
        if (refill.mode == ScreenEventRefillClicked.Mode.Free) model.fullRefill();
        else if (refill.mode == ScreenEventRefillClicked.Mode.Buy) {
          // Billing support is an option nested in an option and is flattened. Either level being
          // empty shows the connection dialog, and fuel is refilled only after a successful
          // purchase.
          iab.billingSupported.value
          .flatMap(a => a)
          .voidFold(
            () => dialogFactory.createShortInfo("Connection problem.\nTry again later.", "Close",
              ModalDialog.ButtonColor.ORANGE),
            (_iab) => PurchasesInitPart
            .purchaseItem(sc, false, analytics, _iab, gameData.refillFuel.toPurchaseOrder,
              screens, dialogFactory)
            .onComplete(success => { if (success) model.fullRefill(); })
          );
        }
        else if (refill.mode == ScreenEventRefillClicked.Mode.WatchAd) {
          // Without an ad network, or when no rewarded video can be shown, the info dialog
          // appears. A watched ad gives a single fuel rather than a full refill, then closes the
          // refill panel.
          adsPart.ads.value
          .flatMap(ads => ads.showIncentivized())
          .voidFold(
            () => dialogFactory.createShortInfo("No videos available.\nTry again later.", "Close",
              ModalDialog.ButtonColor.ORANGE),
            f => f.onComplete(success => {
              if (success) {
                model.gotFuel();
                levelSelect.hideRefillPanel();
              }
            })
          );
        }
        else {
          // An unknown mode is logged and reported as unhandled.
          Log.error($"Unknown mode '{refill.mode}' for {refill}!");
          return false;
        }
        return true;
      }
      return base.handleScreenEvent(evt);
    }


    protected override void nextLevel() {
      // Leaving the finished level returns to the previous screen and opens the info panel for the
      // next level instead of loading it.
      sc.back();
      levelSelect.showLevelInfoPanel(selectedLevelNumber.next);
    }

    protected override bool loadSelectedLevel() {
      // With zero fuel nothing loads. Fuel is spent only when the base load reports a start, so
      // with one fuel a started level leaves zero and the next attempt shows the refill panel.
      var outOfFuel = model.currentFuel.value == 0;
      if (outOfFuel) {
        sc.backTo(screens.levelSelect);
        levelSelect.showRefillPanel();
        return false;
      }
      else {
        var started = base.loadSelectedLevel();
        if (started) model.useFuel();
        return started;
      }
    }
  }
}
