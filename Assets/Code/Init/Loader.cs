/*
 * Boots the game once in Unity's Start. It reads the config, then builds the world and car models,
 * the ads part and the optional BatchOps, and finally the screens part that matches the scene's
 * game-type data. Each stage runs through a local helper that reports how long the stage and the
 * whole load took. The game data type decides which config class is parsed and which ads part and
 * screens part subclass are made.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.Native;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using static com.beltelor.LORVARELLib.Data.PrefVal;

namespace Assets.Code.Init {
  /// <summary>
  /// The game's start: reads the config, builds the models, analytics, store, ads and Batch, and
  /// sets going the screens part for the game type of its data.
  /// </summary>
  public class Loader : MonoBehaviour {
    public DataForGameType gameData;
    public ScreensBinding screens;
    public WorldBinding[] worlds;
    public CarSprites[] cars;
    public RateUs rateUs;
    public RectTransform additionalButtonsPanel;
    public Ferr2DT_PathTerrain menuTerrain;
    public OfferwallButton offerwall;
    public UIClickForwarder noAds;
    public ModalDialog dialogPrefab;
    public Transform dialogParent;
    public GameCoinsView gameCoinsView;
    public BuyCoinsScreen buyCoinsScreen;
    public BuyBoxScreen buyBoxScreen;
    public bool isLevelTestMode;

    /// <summary>
    /// Set only at the end of Start. The no-ads click handler reads it later, so it stays null
    /// until Start finishes.
    /// </summary>
    public ScreensInitPart screensPart { get; private set; }
    public Option<BatchOps> batch { get; private set; }

    void Start() {
      var analytics = new LORVARELAnalytics();
      var total = Stopwatch.StartNew();
      var stage = new Stopwatch();
      // start restarts the per-stage stopwatch, and finish reports that stage's time together with
      // the total since Start began. For example, a 40 ms config stage followed by a 120 ms models
      // stage reports 40/40 and then 120/160.
      var reporting = new StageReporting<string>(
        name => stage.Restart(),
        name => analytics.report(new AE_Loader_StageTiming(
          name, new Duration((int) stage.ElapsedMilliseconds), new Duration((int) total.ElapsedMilliseconds)
        ))
      );
      // Wraps one stage between start and finish and returns its result. If f throws, finish is
      // skipped and nothing is reported for that stage.
      A run<A>(string name, Func<A> f) {
        reporting.start(name);
        var a = f();
        reporting.finish(name);
        return a;
      }

      var configs = run("config", readConfig);
      var gameConfig = configs._1;
      var lorvarelConfig = configs._2;
      Log.info($"Game config: {gameConfig}");
      var iab = new TLPIAB();
      var wModels = run("models", () => {
        var cModels = cars.Select(c => CarsSkinModel.fromLocalPrefab(iab, c)).ToImmutableArray();
        return worlds.Select(w => new WorldModel(iab, w, cModels, analytics)).ToImmutableArray();
      });
      // The first world starts out selected, so at least one WorldBinding must be assigned.
      var selectedWorld = RxRef.a(wModels[0]);
      var dialogFactory = new DialogFactory(dialogPrefab, dialogParent);
      var unlockScreens = screens.GetComponentsInChildren<ItemUnlockScreenWithAds>(true).ToImmutableArray();
      var buyWholeGameScreens = screens.GetComponentsInChildren<IHasBuyWholeGameButton>(true).ToImmutableArray();
      // Ads are available at once, while the config subsystem waits on the services config future,
      // which never completes when readConfig fell back to defaults.
      var adsSubsystem = new DelayedInitSubsystem<LORVARELAds>(Future.successful(new LORVARELAds()));
      var lorvarelSubsystem = new DelayedInitSubsystem<LORVARELConfig>(lorvarelConfig);

      // FKR configs get the FKR ads part, which also needs the world models; every other config
      // gets the plain one.
      var adsPart = run<AdsInitPart>("ads", () =>
        gameConfig is FKRsGameConfig fkrs
          ? new AdsInitPartFKRs(offerwall, noAds, wModels, adsSubsystem, analytics, unlockScreens, iab, lorvarelConfig, fkrs)
          : new AdsInitPart(offerwall, noAds, adsSubsystem, analytics, unlockScreens, iab, lorvarelConfig, gameConfig)
      );
      // The purchase waits for the services config to learn the no-ads SKU, so with default
      // configs the click does nothing.
      noAds.onClick.subscribe(_ => lorvarelConfig.onComplete(cfg => screensPart.purchase(new PurchaseOrder(cfg.iapData.noAdsSku))));
      var batchUnlockedAll = player.boolean("batch-unlocked-all", false, true).toRxRef();
      // This is none when Parts.batch is off or when createBatchCfg gives none. The same result
      // goes to whichever screens part is built.
      batch = run("batch", () =>
        Parts.batch
          ? BatchGameSupport.instance.createBatchCfg(wModels, batchUnlockedAll, analytics, dialogFactory).map(cfg => new BatchOps(cfg))
          : F.none<BatchOps>()
      );

      screensPart = run("screens", () => {
        ScreensInitPart part;
        if (gameData is DataForGameTypeFKR fkrData) {
          var gameCoins = new GameCoinsModel(adsPart.ads);
          var inBuyScreen = new Promise<IRxVal<bool>>();
          // readConfig picks the config class by the same gameData test, so this cast and the ones
          // below match the parsed config.
          part = new ScreensInitPartFKR(
            fkrData, wModels, screens, rateUs, additionalButtonsPanel, selectedWorld, isLevelTestMode, adsPart,
            menuTerrain, buyWholeGameScreens, analytics, iab, batch, lorvarelSubsystem, (FKRsGameConfig) gameConfig,
            dialogFactory, gameCoins, gameCoinsView, fkrData.currencyModule.lotteryScreen, buyCoinsScreen,
            buyBoxScreen, inBuyScreen
          );
          // The coin view starts only after both the inBuyScreen future and billing support are
          // known. Its flag is true only while the buy screen isn't open and billing is supported,
          // and its buy-coins click opens buyCoinsScreen through this part's controller.
          inBuyScreen.future.onComplete(inBuy => iab.billingSupported.onComplete(billing =>
            gameCoinsView.init(gameCoins.rx, inBuy.map(a => !a && billing.isSome))
              .onBuyCoinsClicked.subscribe(_ => part.sc.changeScreen(buyCoinsScreen))
          ));
          buyCoinsScreen.init(part.purchase, gameCoins, gameCoinsView);
          // Every screen with a buy-with-coins button, hidden ones included, gets the same coins
          // model.
          foreach (var s in screens.GetComponentsInChildren<IHasBuyWithCoinsButton>(true)) s.init(gameCoins);
        }
        else if (gameData is DataForGameTypeAdvanced advancedData)
          part = new ScreensInitPartAdvanced(
            advancedData, wModels, screens, rateUs, additionalButtonsPanel, selectedWorld, isLevelTestMode, adsPart,
            menuTerrain, buyWholeGameScreens, analytics, iab, batch, lorvarelSubsystem,
            (AdvancedGameConfig) gameConfig, dialogFactory
          );
        else {
          // The whole game is unlocked once owned through the store or by a promo code.
          var ponyData = (DataForGameTypePony) gameData;
          var owned = iab.getPurchase(ponyData.ponyScreenPrefab.wholeGame.skuForPlatform(Application.platform)).purchased;
          // zip merges the promo flag and the store ownership into one reactive value that is true
          // as soon as either one is.
          part = ScreensInitPartPony.a(
            ponyData, batchUnlockedAll.zip(owned, (b, o) => b || o), wModels, screens, rateUs, additionalButtonsPanel,
            selectedWorld, isLevelTestMode, adsPart, menuTerrain, buyWholeGameScreens, analytics, iab, batch,
            lorvarelSubsystem, (PonyGameConfig) gameConfig, dialogFactory
          );
        }
        // Ads first, so the first screen already gets its offerwall button.
        adsPart.init();
        part.init();
        return part;
      });
    }

    /// <summary>
    /// The game type's defaults stand in when the config is missing or doesn't parse; the
    /// services' config then never arrives.
    /// </summary>
    Tpl<GameConfigBase, Future<LORVARELConfig>> readConfig() {
      // A non-empty test config name from the build info overrides the normal JSON name.
      var name = string.IsNullOrEmpty(GeneratedBuildInfo.customTestGameConfig)
        ? GeneratedBuildInfo.jsonName : GeneratedBuildInfo.customTestGameConfig;
      try {
        var asset = Resources.Load<TextAsset>(name);
        // Resources.Load returns null for a missing asset instead of throwing, so this check sends
        // that case to the fallback path too.
        if (asset == null) throw new Exception($"resource '{name}' is missing");
        var root = Config.parseJson(asset.text);
        GameConfigBase cfg =
          gameData is DataForGameTypeFKR ? new FKRsGameConfig(root)
          : gameData is DataForGameTypeAdvanced ? new AdvancedGameConfig(root)
          : new PonyGameConfig(root);
        return F.t(cfg, Future.successful(new LORVARELConfig(root)));
      }
      catch (Exception e) {
        Log.error($"Game config not read, using the defaults: {e.Message}");
        GameConfigBase cfg =
          gameData is DataForGameTypeFKR ? DefaultGameConfigs.fkrs
          : gameData is DataForGameTypeAdvanced ? DefaultGameConfigs.advanced
          : DefaultGameConfigs.pony;
        // A fresh promise that nothing completes, so anything waiting on the services config never
        // runs.
        return F.t(cfg, new Promise<LORVARELConfig>().future);
      }
    }
  }
}
