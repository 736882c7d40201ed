/*
 * Carries the results of one finished level and checks achievement goals against them.
 * AdvancedLevelResult turns earlier and current star results into how each star is shown.
 */
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Models {
  public class LevelCompletedData {
    // Levels finished (won) over all sessions; the finish screen's guaranteed car wins count these.
    static readonly PrefVal<uint> finishedCount = PrefVal.player.uinteger("finished-times", 0, true);

    public readonly bool won;
    public readonly int coins;
    public readonly float time, averageFPS, distance;
    public readonly Option<LevelCompletedAdvancedData> advanced;

    public LevelCompletedData(
      bool won, int coinsCollected, int achivementStarsCollected, int clickedGoTimes, float levelPlayTime,
      float averageFPS, Option<LevelCompletedAdvancedData> advData, float distanceTravelled
    ) {
      this.won = won;
      coins = coinsCollected;
      time = levelPlayTime;
      this.averageFPS = averageFPS;
      advanced = advData;
      distance = distanceTravelled;
      // Every won result built here adds one to the shared saved count, so building the same
      // result twice counts it twice.
      if (won) finishedCount.value++;
    }

    /// <summary>
    /// This is the same static pref for every instance, not a per-level value.
    /// </summary>
    public PrefVal<uint> finishedTimes => finishedCount;

    /// <summary>
    /// A time goal passes when the play time is at or under the goal. Any other type reads
    /// advanced.get, which throws on None, and passes when backflips plus frontflips reach the
    /// goal, so 2 + 1 meets a goal of 3.
    /// </summary>
    public bool checkAchievement(Achievement a) =>
      a.type == Achievement.Type.Time
        ? time <= a.goal
        : advanced.get.backflips + advanced.get.frontflips >= a.goal;
  }

  public class LevelCompletedAdvancedData {
    public readonly int backflips, frontflips;
    public readonly bool perfectRun;

    public LevelCompletedAdvancedData(int backflips, int frontflips, bool perfectRun) {
      this.backflips = backflips;
      this.frontflips = frontflips;
      this.perfectRun = perfectRun;
    }
  }

  /// <summary>How each star of a won advanced level is shown on the finish screen.</summary>
  public class AdvancedLevelResult {
    public enum StarState { NOT_GOT, GOT_EARLIER, GOT_NOW }

    public readonly StarState completed, time, jump, perfectRun;
    public readonly bool bestTime;

    public AdvancedLevelResult(StarState completed, StarState time, StarState jump, StarState perfectRun, bool bestTime) {
      this.completed = completed;
      this.time = time;
      this.jump = jump;
      this.perfectRun = perfectRun;
      this.bestTime = bestTime;
    }

    /// <summary>
    /// An earlier star takes precedence: (true, true) gives GOT_EARLIER and (false, true) gives
    /// GOT_NOW.
    /// </summary>
    public static StarState calcStarState(bool earlier, bool now) =>
      earlier ? StarState.GOT_EARLIER : now ? StarState.GOT_NOW : StarState.NOT_GOT;
  }
}
