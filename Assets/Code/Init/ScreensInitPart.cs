/*
 * Runs the menu-to-level flow that every game type shares, and serves as the base that game-type
 * subclasses extend through its virtual members. The constructor only stores dependencies and
 * starts the screen controller on the start screen; init must then be called once to set up every
 * screen and wire all handlers. Navigation goes through sc, and every change of its active screen
 * runs screenChanged. The handlers share three pieces of state: the selected world, the selected
 * level number and the selected car.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.Native;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Code.Init {
  /// <summary>
  /// The screens shared by every game type: start, world select, car select, level select, play
  /// and level finished, with the back button and the screen events they raise.
  /// </summary>
  public class ScreensInitPart {
    public readonly ScreenController sc;
    protected readonly ScreensBinding screens;
    protected readonly IRxRef<WorldModel> selectedWorld;
    protected readonly LORVARELAnalytics analytics;
    protected readonly ITLPIAB iab;
    protected readonly DialogFactory dialogFactory;
    protected readonly AdsInitPart adsPart;
    protected readonly UIClickForwarder settingsButton, backButton;
    /// <summary>
    /// Set from level select and stepped by nextLevel; loadSelectedLevel converts it to a LevelId.
    /// </summary>
    protected LevelNumber selectedLevelNumber;

    readonly ImmutableArray<WorldModel> wModels;
    readonly Ferr2DT_PathTerrain menuTerrain;
    readonly GameConfigBase config;
    readonly ImmutableArray<Screen> requiredScreens;
    readonly bool hideBackForRequiredScreens;
    /// <summary>
    /// Every screen raises its events into this subject, and init routes them to handleScreenEvent.
    /// </summary>
    readonly Subject<ScreenEvent> events = new Subject<ScreenEvent>();
    /// <summary>
    /// Cleared when a world is entered and set when an unlocked car is chosen.
    /// </summary>
    Option<CarSprites> selectedCar;

    public ScreensInitPart(
      DataForGameType gameData, ImmutableArray<WorldModel> wModels, ScreensBinding screens, RateUs rateUs,
      RectTransform additionalButtonsPanel, IRxRef<WorldModel> selectedWorld, bool isLevelTestMode,
      AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain, ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
      LORVARELAnalytics analytics, ITLPIAB iab, Option<BatchOps> batchOpt,
      IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig, GameConfigBase gameConfig, DialogFactory dialogFactory,
      IEnumerable<Screen> requiredScreens = null, bool hideBackForRequiredScreens = false
    ) {
      this.wModels = wModels;
      this.screens = screens;
      this.selectedWorld = selectedWorld;
      this.adsPart = adsPart;
      this.menuTerrain = menuTerrain;
      this.analytics = analytics;
      this.iab = iab;
      this.config = gameConfig;
      this.dialogFactory = dialogFactory;
      this.requiredScreens = (requiredScreens ?? new Screen[0]).ToImmutableArray();
      this.hideBackForRequiredScreens = hideBackForRequiredScreens;
      settingsButton = screens.settings;
      backButton = screens.back;
      sc = new ScreenController(screens.start);
    }

    public virtual void init() {
      // Each screen gets the shared event subject, the config and the selected world. Only the
      // controller's active screen stays active, which right after construction is the start
      // screen.
      var all = screens.allScreens.Concat(requiredScreens).ToArray();
      foreach (var s in all) {
        s.setup(events, config, selectedWorld);
        s.gameObject.SetActive(s == sc.active.value);
      }
      events.subscribe(evt => {
        // Events that no override handles are logged as errors.
        if (!handleScreenEvent(evt)) Log.error($"Unhandled screen event {evt}");
      });
      sc.active.subscribe(screenChanged);

      // The first worlds are free to play.
      foreach (var w in wModels.Take(config.init.unlockedWorlds)) w.unlockTemporary();
      // Cars are unlocked in each world model's own order, while the car buttons use the sorted
      // order. For example, with unlockedCars 2, the first two entries of carsSkinModels are
      // unlocked in every world.
      foreach (var w in wModels) foreach (var c in w.carsSkinModels.Take(config.init.unlockedCars)) c.unlockTemporary();
      screens.start.play.onClick.subscribe(_ => sc.changeScreen(onStartClickChangeScreen));
      // Button i opens wModels[i], fixed when the handler is wired.
      for (var i = 0; i < screens.worldButtons.Length; i++) {
        var world = wModels[i];
        screens.worldButtons[i].onClick.subscribe(_ => worldClicked(world));
      }
      for (var i = 0; i < screens.carButtons.Length; i++) {
        // A per-iteration copy is needed because the for variable is shared, and every handler
        // would otherwise see its final value. The car itself is looked up at click time from the
        // selected world, so one button maps to different cars in different worlds.
        var idx = i;
        screens.carButtons[i].gameObject.uiClick().subscribe(_ => carClicked(selectedWorld.value.getSortedCarsSkinModels()[idx]));
      }
      // Level select's id is taken as the level number; if loadSelectedLevel returns false, no
      // screen change happens.
      screens.levelSelect.levelStart.subscribe(id => {
        selectedLevelNumber = (LevelNumber) id;
        loadSelectedLevel();
      });
      screens.play.finished.subscribe(data => {
        onLevelCompleted(data);
        sc.changeScreen(screens.levelFinished);
      });
      screens.levelFinished.showInterstitial.subscribe(_ => {
        foreach (var ads in adsPart.ads.value) if (!adsPart.noAdsPurchased) ads.showInterstitial();
      });
      backButton.onClick.subscribe(_ => sc.back());
      settingsButton.onClick.subscribe(_ => Settings.soundsEnabled.value = !Settings.soundsEnabled.value);
      Settings.soundsEnabled.subscribe(on => {
        foreach (var t in settingsButton.GetComponentsInChildren<Text>()) t.text = on ? "Sounds: on" : "Sounds: off";
      });
      screens.worldUnlock.buy.onClick.subscribe(_ => {
        var world = selectedWorld.value;
        // After payment the world click is replayed, so the player goes on into the world.
        purchase(world.binding.iapData.toPurchaseOrder, () => worldClicked(world));
      });
    }

    /// <summary>
    /// Buys the order through the store, with the config's parental gate, the failure dialog and the
    /// purchase event; onPaid runs once it is paid.
    /// </summary>
    public void purchase(PurchaseOrder order, System.Action onPaid = null) {
      // billingSupported holds a nested option. Flattening it means nothing happens while billing
      // support is unknown or absent, and onPaid runs only when the purchase completes as paid.
      foreach (var billing in iab.billingSupported.value.flatMap(a => a))
        PurchasesInitPart.purchaseItem(sc, config.general.parentalGate, analytics, billing, order, screens, dialogFactory)
          .onComplete(paid => { if (paid) onPaid?.Invoke(); });
    }

    void worldClicked(WorldModel world) {
      var locked = !world.isUnlocked && !world.isUnlockedTimed;
      analytics.report(new AE_WorldSelected(world.name, locked));
      // Set even for a locked world, so the unlock screen's buy button buys this one.
      selectedWorld.value = world;
      if (locked) {
        screens.worldUnlock.nameSuffix = world.name;
        screens.worldUnlock.title.text = world.binding.iapData.defaultLanguageListing.title;
        sc.changeScreen(screens.worldUnlock);
        return;
      }
      selectedCar = F.none<CarSprites>();
      sc.changeScreen(onWorldSelectClickChangeScreen);
    }

    void carClicked(CarsSkinModel car) {
      var locked = carLocked(car);
      analytics.report(new AE_CarSelected(car.prefab.name, locked));
      if (locked) {
        // The car-unlock screen is optional. It is used only when it is present and its show
        // accepts this car; otherwise a short dialog says the car is locked.
        if (screens.carUnlock && screens.carUnlock.show(car)) sc.changeScreen(screens.carUnlock);
        else dialogFactory.createShortInfo("This car is locked.");
        return;
      }
      selectedCar = F.some(car.prefab);
      sc.changeScreen(screens.levelSelect);
    }

    // Owned, or its star condition met.
    bool carLocked(CarsSkinModel car) {
      var w = selectedWorld.value;
      // For example, a car that isn't owned and has a star requirement of 0 stays locked even if
      // isCarUnlocked is true, because the star path needs a requirement above 0.
      return !car.isUnlocked.value && !(w.carRequiredStars(car.prefab) > 0 && w.isCarUnlocked(car.prefab));
    }

    /// <summary>
    /// Saves the progress and fills the finish screen.
    /// </summary>
    protected virtual void onLevelCompleted(LevelCompletedData data) {
      var advanced = selectedWorld.value.levelCompleted(selectedLevelNumber, data);
      screens.levelFinished.refresh(selectedLevelNumber, data, advanced, F.none<System.Tpl<GameCoinsModel, Currency.GameCoinsView>>());
    }

    /// <summary>
    /// The start screen never shows the back button; required screens hide it only when the
    /// constructor flag is set.
    /// </summary>
    protected virtual bool hideBackButton(Screen s) =>
      s is StartScreen || (hideBackForRequiredScreens && requiredScreens.Contains(s));

    /// <summary>
    /// Handles the events every game type shares; false for any other.
    /// </summary>
    protected virtual bool handleScreenEvent(ScreenEvent evt) {
      // Returns true after any of these branches runs, so an override can try base first and
      // handle only what is left.
      if (evt is ScreenEventRestartClicked) loadSelectedLevel();
      else if (evt is ScreenEventNextLevelClicked) nextLevel();
      else if (evt is ScreenEventHomeClicked) sc.backTo(screens.start);
      else if (evt is ScreenEventCarSelectClicked) sc.backTo(screens.carSelect);
      else if (evt is ScreenEventBackClicked) sc.back();
      else return false;
      return true;
    }

    protected virtual void nextLevel() {
      var current = selectedLevelNumber;
      selectedLevelNumber = current.next;
      // If the next level is past the end or can't be played, the old number is restored so a
      // later restart still reloads the current level.
      if (!loadSelectedLevel()) selectedLevelNumber = current;
    }

    /// <summary>
    /// Starts the selected level of the selected world: true only if it is playable. The play
    /// screen shows and is set up once the level's scene has started, so it never runs without a car.
    /// </summary>
    protected virtual bool loadSelectedLevel() {
      var world = selectedWorld.value;
      LevelId id = selectedLevelNumber;
      // Both the range check and canPlayLevel must pass; otherwise nothing loads and the caller
      // gets false.
      if (id.value >= world.binding.numberOfLevels || !world.canPlayLevel(id)) return false;
      // A start from the play screen (its pause panel) or the finish screen leaves it first, so the level starts
      // afresh and back from it reaches level select.
      if (sc.active.value == screens.play || sc.active.value == screens.levelFinished) sc.backTo(screens.levelSelect);
      // The level label serves as the scene name, the analytics label and the play screen's name
      // suffix.
      var label = world.getLevelLabel(selectedLevelNumber);
      world.levelStarted(id);
      analytics.report(new AE_LevelStarted(label));
      screens.play.nameSuffix = label;
      SceneManager.LoadScene(label);
      // Read now, before the delayed call, so an override returns the car chosen at load time.
      var carSprites = selectedCarSprites;
      ASync.WithDelay(0, () => {
        sc.changeScreen(screens.play);
        screens.play.init(world.binding.carPrefab, carSprites, world.binding, label, id, adsPart.bannerIsShowing);
        // The world's load callbacks run only after the play screen has been set up.
        foreach (var cb in world.onLoadCallbacks) cb.run();
      });
      return true;
    }

    protected bool isScreenNameInList(Screen s, ImmutableArray<ScreensEnum> list) =>
      ScreenEnum2.getEnumFromScreenName(s.name).fold(false, e => list.Contains(e));

    /// <summary>
    /// Runs for every screen shown: the back and settings buttons, the menu terrain, the car
    /// buttons, the banner and the offerwall button follow it, and a screen view is reported.
    /// </summary>
    protected virtual void screenChanged(Screen s) {
      backButton.gameObject.SetActive(!hideBackButton(s));
      settingsButton.gameObject.SetActive(s is StartScreen);
      menuTerrain.gameObject.SetActive(s.useBackground);
      if (s == screens.carSelect) {
        var cars = selectedWorld.value.getSortedCarsSkinModels();
        for (var i = 0; i < screens.carButtons.Length; i++) {
          // Buttons past the world's car count are hidden, and carLocks must line up index for
          // index with carButtons.
          screens.carButtons[i].gameObject.SetActive(i < cars.Length);
          if (i < cars.Length) screens.carButtons[i].setCar(cars[i].prefab);
          screens.carLocks[i].SetActive(i < cars.Length && carLocked(cars[i]));
        }
      }
      adsPart.offerwall.gameObject.SetActive(adsPart.offerwall.ready && isScreenNameInList(s, adsPart.showOfferwallScreens));
      // Banner and no-ads state are only updated while the ads object exists; otherwise
      // canShowNoAds keeps its last value.
      foreach (var ads in adsPart.ads.value) {
        var banner = isScreenNameInList(s, adsPart.showBannerScreens) && !adsPart.noAdsPurchased;
        // With alwaysRefreshBanner, every listed screen asks for a new banner; otherwise a banner
        // is requested only when none is showing.
        if (banner && (adsPart.alwaysRefreshBanner || !ads.bannerShowing.value.isSome)) ads.showBanner();
        if (!banner && ads.bannerShowing.value.isSome) ads.hideBanner();
        // The no-ads offer goes with the banner, where the config allows it.
        adsPart.canShowNoAds.value = banner && config.general.showNoAdsButton;
      }
      // For example, a screen named Play with the suffix L3 is reported as "Play L3"; an empty
      // suffix reports just the name.
      analytics.report(new AE_ScreenView(string.IsNullOrEmpty(s.nameSuffix) ? s.name : $"{s.name} {s.nameSuffix}"));
    }

    /// <summary>
    /// Subclasses override these to change where start and world select lead, and which car the
    /// play screen gets.
    /// </summary>
    protected virtual Screen onStartClickChangeScreen => screens.worldSelect;
    protected virtual Screen onWorldSelectClickChangeScreen => screens.carSelect;
    protected virtual Option<CarSprites> selectedCarSprites => selectedCar;
  }
}
