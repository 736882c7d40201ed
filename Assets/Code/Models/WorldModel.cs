/*
 * Holds one world's saved progress and unlock state: levels completed, per-level play counts, best
 * times and achievement bits, all kept in player prefs under keys built from the binding prefix or
 * level labels. The constructor builds the world's car list, loads those prefs, and hooks the
 * purchase and permanent-unlock flags to set isUnlocked. It also computes the timed unlock and the
 * star total. levelCompleted writes results back and pushes anyLevelCompletedObs, which recomputes
 * totalStars; isCarUnlocked compares that total with a car's required stars. Timed unlocks are
 * compared against Time.time, so the saved end date is turned into seconds from now at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Linq;
using Assets.Code.Init;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using static com.beltelor.LORVARELLib.Data.PrefVal;
using static com.beltelor.LORVARELLib.Functional.F;

namespace Assets.Code.Models {
  public class WorldModel {
    // Might turn out super slow optimization target as we're creating a lot of stuff here.
    public WorldModel(
      IPrefStoredPurchaseProvider iab, WorldBinding binding, ImmutableArray<CarsSkinModel> cModels, LORVARELAnalytics analytics
    ) {
      this.analytics = analytics;

      binding.init();

      // remove cars, that are not used in this world
      carsSkinModels = cModels.RemoveAll(c => !c.types.Intersect(binding.carSpriteTypes).Any());
      // carsSkinModels now holds only the models that share a type with the binding's car sprite
      // types; each binding car not present as a prefab is added and unlocked temporarily.
      foreach (var carSprite in binding.cars) {
        if (carsSkinModels.Any(c => c.prefab == carSprite))
          continue;

        var m = CarsSkinModel.fromLocalPrefab(iab, carSprite);
        carsSkinModels = carsSkinModels.Add(m);
        m.unlockTemporary();
      }

      // Built straight from binding.cars in binding order, so it lists exactly this world's cars,
      // whatever the filtering above kept.
      currentWorldCarsSkinModels = binding.cars.Select(car => CarsSkinModel.fromLocalPrefab(iab, car)).ToImmutableArray();

      onLoadCallbacks = binding.GetComponents<IOnLevelLoad>();

      this.binding = binding;
      isAdvanced = binding.advancedMode;

      // The end date defaults to a long-past date, so a fresh world has no timed unlock.
      levelsCompleted = player.integer("completed|" + binding.prefix, 0, true).toRxRef();
      permanentlyUnlocked = player.boolean("permanent|" + binding.prefix, false, true).toRxRef();
      unlockedEndDate = player.dateTime("time|" + binding.prefix, new DateTime(2000, 1, 1), true);

      // Each level gets a play counter and a best time indexed by LevelId, with -1 meaning no time
      // is recorded; achievement slots exist only in advanced mode, so achievements stays empty
      // otherwise.
      for (var i = 0; i < binding.numberOfLevels; i++) {
        var level = getLevelLabel((LevelNumber) new LevelId(i));
        timesPlayed.Add(player.integer("times|" + level, 0, true));
        bestTimes.Add(player.flt("best-time|" + level, -1, true));
        if (isAdvanced) 
          achievements.Add(player.integer("achievments|" + level, 0, true));
      }

      isUnlocked = false;

      purchaseInfo = iab.getPurchase(binding.iapData.skuForPlatform(Application.platform));
      purchaseInfo.purchased.subscribe(purchased => { if (purchased) unlockTemporary(); });
      permanentlyUnlocked.subscribe(unlocked => { if (unlocked) unlockTemporary(); });

      refreshTimed();
      refreshStars();
      anyLevelCompletedObs.subscribe(_ => refreshStars());
    }

    public bool isUnlocked { get; private set; }

    public readonly WorldBinding binding;

    public readonly ImmutableArray<CarsSkinModel> carsSkinModels;
    public readonly ImmutableArray<CarsSkinModel> currentWorldCarsSkinModels;
    public readonly RxRef<int> levelsCompleted;
    readonly RxRef<bool> permanentlyUnlocked;
    readonly PrefVal<DateTime> unlockedEndDate;

    public readonly IPrefStoredPurchase purchaseInfo;

    public bool isUnlockedTimed {
      get { return tempUnlockTime >= Time.time; }
    }

    public double tempUnlockTime { get; private set; }

    public string name {
      get { return binding.prefix; }
    }

    public readonly bool isAdvanced;

    readonly List<PrefVal<int>> timesPlayed = new List<PrefVal<int>>();
    readonly List<PrefVal<float>> bestTimes = new List<PrefVal<float>>();
    public readonly Subject<Unit> anyLevelCompletedObs = new Subject<Unit>();
    readonly List<PrefVal<int>> achievements = new List<PrefVal<int>>();
    public readonly IOnLevelLoad[] onLoadCallbacks;
    public readonly RxRef<int> totalStars = new RxRef<int>(0);
    public readonly LORVARELAnalytics analytics;

    static int one(bool val) { return val ? 1 : 0; }

    /// <summary>
    /// Sums up to four stars per level (completed, time, jump, perfect run): a completed level with
    /// only the jump bit set gives 2.
    /// </summary>
    void refreshStars() {
      var stars = 0;
      for (var i = 0; i < binding.numberOfLevels; i++) 
        stars += getCompletedAchievements(new LevelId(i)).mapVal(t => one(t._1) + one(t._2) + one(t._3) + one(t._4));
      totalStars.value = stars;
    }

    public void unlockTemporary() { isUnlocked = true; }

    public void unlockPermanently() { permanentlyUnlocked.value = true; }

    public void levelStarted(LevelId level) {
      // Counts every start, won or not; levelCompleted reads this as the number of tries until
      // first completion.
      timesPlayed[level.value].value++;
      if (isAdvanced) {
        var achievements = binding.getAchievements(level);
        if (Log.isDebug) Log.rdebug($"Achievements for level {level}: {achievements}");
      }
    }

    public Option<AdvancedLevelResult> levelCompleted(LevelNumber levelNumber, LevelCompletedData data) {
      // Show achievements only if we have won and this is the next uncompleted level
      var newGame = data.won && levelNumber.value > levelsCompleted.value;

      // newGame holds only for a win on a level beyond the saved count. Because level numbers
      // start at 1, timesPlayed[levelNumber - 1] is that level's counter.
      analytics.report(new AE_LevelFinished(
        levelLabel: getLevelLabel(levelNumber),
        won: data.won,
        averageFps: data.averageFPS,
        triesUntilFirstCompletion: newGame ? timesPlayed[levelNumber.value - 1].value.some() : Option<int>.None
      ));

      var ret = none<AdvancedLevelResult>();

      // levelsCompleted only grows, and only on a newGame win; replaying an earlier level leaves
      // it unchanged.
      if (data.won) {
        if (newGame) 
          levelsCompleted.value = levelNumber.value;

        // Set the best time, if there is no best time or our time is lower
        var levelId = (LevelId) levelNumber;
        var bestPV = bestTimes[levelId.value];
        var bestTime = false;
        if (bestPV.value < 0 || data.time < bestPV.value) {
          bestPV.value = data.time;
          bestTime = true;
        }

        if (isAdvanced) {
          var levelAchievements = achievements[levelId.value];
          var levelAchievementBits = levelAchievements.value;
          // The masks 1, 2 and 4 are bits 0, 1 and 2 of the saved int, and each is ORed with this
          // run, so an earned achievement stays set: a saved 1 plus a jump achievement now stores
          // 3.
          var bvData = new BitVector32(levelAchievementBits);
          var timeAchievementEarlier = bvData[1];
          var jumpAchievementEarlier = bvData[2];
          var perfectRunEarlier = bvData[4];
          var bvAchievements = binding.getAchievements(levelId);

          var timeAchievement = data.checkAchievement(bvAchievements.achievement1);
          var jumpAchievement = data.checkAchievement(bvAchievements.achievement2);
          // In advanced mode data.advanced must hold a value, since .get is taken here without a
          // check.
          var perfectRun = data.advanced.get.perfectRun;
          bvData[1] = timeAchievementEarlier || timeAchievement;
          bvData[2] = jumpAchievementEarlier || jumpAchievement;
          bvData[4] = perfectRunEarlier || perfectRun;
          levelAchievements.value = bvData.Data;

          // The first star counts a replay as earned earlier, so only a newGame win reports it as
          // new.
          ret = new AdvancedLevelResult(
                  AdvancedLevelResult.calcStarState(!newGame, true),
                        AdvancedLevelResult.calcStarState(timeAchievementEarlier, timeAchievement),
                        AdvancedLevelResult.calcStarState(jumpAchievementEarlier, jumpAchievement),
                        AdvancedLevelResult.calcStarState(perfectRunEarlier, perfectRun),
                        bestTime).some();
        }

        // Pushed on every win, new or replayed, which reruns refreshStars.
        anyLevelCompletedObs.push(F.unit);
      }
      return ret;
    }

    public Tpl<bool, bool, bool, bool> getCompletedAchievements(LevelId levelId) {
      // With levelsCompleted at 3, ids 0 to 2 count as completed; non-advanced worlds always
      // report false for the three achievement flags.
      var levelCompleted = levelId.value + 1 <= levelsCompleted.value; // levelNumber is levelId count from 1;
      var timeAchievementEarlier = false;
      var jumpAchievementEarlier = false;
      var perfectRunEarlier = false;
      if (isAdvanced) {
        var levelAchievements = achievements[levelId.value];
        var levelAchievementBits = levelAchievements.value;
        var bvData = new BitVector32(levelAchievementBits);
        timeAchievementEarlier = bvData[1];
        jumpAchievementEarlier = bvData[2];
        perfectRunEarlier = bvData[4];
      }
      return t(levelCompleted, timeAchievementEarlier, jumpAchievementEarlier, perfectRunEarlier);
    }

    public bool canPlayLevel(LevelId levelId) {
      // Allows the completed levels plus the next one: with 3 completed, ids 0 to 3 are playable.
      return levelId.value <= levelsCompleted.value;
    }

    public string getLevelLabel(LevelNumber levelNumber) {
      return binding.getLevelLabel(levelNumber);
    }

    public ImmutableArray<CarsSkinModel> getSortedCarsSkinModels() =>
      carsSkinModels.OrderBy(c => !c.isUnlocked.value).ToImmutableArray();

    public void unlockTimed(double seconds) {
      // Max only ever extends the deadline. A past end date gives a value already behind
      // Time.time, so isUnlockedTimed stays false.
      tempUnlockTime = Math.Max(tempUnlockTime, Time.time + seconds);
    }

    public void unlockTimed(DateTime date) {
      var existingDate = unlockedEndDate.value;
      // The stored end date only moves later; refreshTimed then turns it into seconds from now for
      // the in-session deadline.
      if (existingDate < date) unlockedEndDate.value = date;
      refreshTimed();
    }

    void refreshTimed() {
      unlockTimed(unlockedEndDate.value.Subtract(DateTime.Now).TotalSeconds);
    }

    public bool isCarUnlocked(CarSprites car) => totalStars.value >= carRequiredStars(car);
    public int carRequiredStars(CarSprites car) {
      // Cars without a CarUnlockCondition need 0 stars and so always count as unlocked; the test
      // uses Unity's object truth check.
      var unlockCond = car.GetComponent<CarUnlockCondition>();
      if (unlockCond) {
        return unlockCond.starCount;
      }
      else return 0;
    }
    /// <summary>
    /// Returns -1 for a level with no recorded win.
    /// </summary>
    public float bestTime(LevelId levelId) => bestTimes[levelId.value].value;
  }
}
