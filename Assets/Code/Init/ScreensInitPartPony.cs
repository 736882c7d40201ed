/*
 * Adds a pony customisation screen to the shared screen setup. Instances come from the static
 * factory, which clones the pony screen prefab and hands it to the private constructor. The
 * constructor gives that screen to the base as its single extra screen, with the back button
 * hidden. The start button then leads to the pony screen, world selection goes straight to level
 * select, and no car sprites are offered.
 */
using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.Native;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using static com.beltelor.LORVARELLib.Extensions.UIExts;
using static com.beltelor.LORVARELLib.Extensions.IEnumerableExts;
using static com.beltelor.LORVARELLib.Functional.F;

namespace Assets.Code.Init {
  public class ScreensInitPartPony : ScreensInitPart {
    public readonly PonyCustomizeScreen ponyScreen;
    /// <summary>
    /// Whether everything is unlocked, passed on to the pony screen in init.
    /// </summary>
    readonly IRxVal<bool> unlockedAll;

    private ScreensInitPartPony(
      DataForGameTypePony gameData, PonyCustomizeScreen ponyScreen,
      IRxVal<bool> unlockedAll,
      ImmutableArray<WorldModel> wModels,
      ScreensBinding screens, RateUs rateUs, RectTransform additionalButtonsPanel,
      IRxRef<WorldModel> selectedWorld, bool isLevelTestMode,
      AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      LORVARELAnalytics analytics, ITLPIAB iab,
      Option<BatchOps> batchOpt,
      IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig,
      PonyGameConfig gameConfig, DialogFactory dialogFactory
    ) : base(
      gameData, wModels, screens, rateUs, additionalButtonsPanel, selectedWorld, isLevelTestMode,
      adsPart, menuTerrain, buyWholeGameScreens, analytics, iab, batchOpt,
      lorvarelConfig, gameConfig,
      dialogFactory, ponyScreen.Yield<Screen>(), hideBackForRequiredScreens: true
    ) {
      this.ponyScreen = ponyScreen;
      this.unlockedAll = unlockedAll;
    }

    public override void init() {
      base.init();
      // The pony screen receives its state and ad and billing access before its buttons are wired:
      // play goes to world selection and buy purchases the whole game.
      ponyScreen.init(unlockedAll, adsPart.ads, iab);
      ponyScreen.play.onClick.subscribe(_ => sc.changeScreen(screens.worldSelect));
      ponyScreen.buy.onClick.subscribe(_ => purchase(ponyScreen.wholeGame.toPurchaseOrder));
    }

    public static ScreensInitPartPony a(DataForGameTypePony gameData, IRxVal<bool> unlockedAll,
      ImmutableArray<WorldModel> wModels, ScreensBinding screens, RateUs rateUs,
      RectTransform additionalButtonsPanel, IRxRef<WorldModel> selectedWorld, bool isLevelTestMode,
      AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain,
      ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      LORVARELAnalytics analytics, ITLPIAB iab, Option<BatchOps> batchOpt,
      IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig, PonyGameConfig gameConfig,
      DialogFactory dialogFactory) {
      // Each call clones a fresh pony screen from the prefab; the constructor both passes it to
      // the base and keeps it.
      var ponyScreen = gameData.ponyScreenPrefab.clone();
      return new ScreensInitPartPony(gameData, ponyScreen, unlockedAll, wModels, screens, rateUs, additionalButtonsPanel, selectedWorld, isLevelTestMode, adsPart, menuTerrain, buyWholeGameScreens, analytics, iab, batchOpt, lorvarelConfig, gameConfig, dialogFactory);
    }

    protected override Screen onStartClickChangeScreen => ponyScreen;
    protected override Screen onWorldSelectClickChangeScreen => screens.levelSelect;
    /// <summary>
    /// Returns none, so no car sprites are selected in this game type.
    /// </summary>
    protected override Option<CarSprites> selectedCarSprites => none<CarSprites>();
  }
}
