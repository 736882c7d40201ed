/*
 * Each class here holds one analytics event's data in readonly fields set by its constructor and
 * turns that data into two forms. One is a Google Analytics object built by toGA: a GAEvent, a
 * GAAppView, a list of GAEvents or GATiming entries. The other is a Firebase parameter dictionary
 * built by firebaseParams, which starts from createEmptyParams and chains addAnd or addOptAnd. The
 * level events share an abstract base that supplies the "level" parameter, which AE_LevelFinished
 * extends. No state is shared between instances.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using static com.beltelor.LORVARELLib.Android.Bindings.Firebase.Analytics.FirebaseEvent;
using static com.beltelor.LORVARELLib.Android.Bindings.Firebase.Analytics.FirebaseEventExts;

namespace Assets.Code.Init {
  /// <summary>
  /// The GA event carries context and contextItem after the name, and Firebase gets them under
  /// "context" and "context_item".
  /// </summary>
  public class AE_NotEnoughCoins : IConvertableToGAEvent, IFirebaseEvent {
    public readonly string context;
    public readonly string contextItem;
    /// <summary>
    /// The interpolated string has no placeholders, so the name is a constant.
    /// </summary>
    public string eventName => $"not_enough_coins";
    public AE_NotEnoughCoins(string context, string contextItem) {
      this.context = context;
      this.contextItem = contextItem;
    }

    public GAEvent toGA() => new GAEvent(eventName, context, contextItem);

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() => 
      createEmptyParams()
      .addAnd("context", firebaseParam(context))
      .addAnd("context_item", firebaseParam(contextItem));
  }

  public class AE_WorldUnlockConfirmation : IConvertableToGAEvent, IFirebaseEvent {
    public readonly string worldName;
    public readonly Method method;
    public readonly bool successful;
    public readonly int price;
    public string eventName => $"world_unlock_confirmation";

    public AE_WorldUnlockConfirmation(
      string worldName, Method method, bool successful, int price
    ) {
      this.worldName = worldName;
      this.method = method;
      this.successful = successful;
      this.price = price;
    }

    /// <summary>
    /// The action slot joins the method and the outcome, so Method.Coins with successful false
    /// gives "Coins failure", and worldName fills the last slot.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, 
      $"{method} {(this.successful ? "success" : "failure")}", 
      worldName
    );

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() => 
      createEmptyParams()
      .addAnd("world_name", firebaseParam(worldName))
      .addAnd("method", firebaseParam(method.ToString()))
      .addAnd("successful", firebaseParam(successful.ToString()))
      .addAnd("price", param(price));

    /// <summary>
    /// The enum is byte-backed and has the single member Coins, so method.ToString() yields
    /// "Coins".
    /// </summary>
    public enum Method : byte { Coins }
  }

  public class AE_IAPPurchase : IConvertableToGAEvent, IFirebaseEvent {
    public readonly string analyticsId;
    public readonly bool success;
    public string eventName => "iap_purchase";

    public AE_IAPPurchase(string analyticsId, bool success) {
      this.analyticsId = analyticsId;
      this.success = success;
    }

    /// <summary>
    /// The outcome string "success" or "failure" goes in the action slot and analyticsId in the
    /// label slot.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, success ? "success" : "failure", analyticsId);

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() => 
      createEmptyParams()
      .addAnd("id", firebaseParam(analyticsId))
      .addAnd("success", firebaseParam(success.ToString()));
  }

  public class AE_RVWatchedForWorld : IConvertableToGAEvent, IFirebaseEvent {
    public readonly string worldName;
    public string eventName => "rv_watched_for_world";

    public AE_RVWatchedForWorld(string worldName) {
      this.worldName = worldName;
    }
    /// <summary>
    /// The middle slot is passed as null, so only the name and worldName carry data.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, null, worldName);

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() => 
      createEmptyParams()
      .addAnd("world_name", firebaseParam(worldName));
  }

  /// <summary>
  /// This converts to a GAAppView rather than a GAEvent, so GA receives only screenName, and
  /// eventName is used on the Firebase side alone.
  /// </summary>
  public class AE_ScreenView : IConvertableToGAAppView, IFirebaseEvent {
    public readonly string screenName;
    public string eventName => "screen_view";

    public AE_ScreenView(string screenName) {
      this.screenName = screenName;
    }

    public GAAppView toGA() => new GAAppView(screenName);

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() => 
      createEmptyParams()
      .addAnd("name", firebaseParam(screenName));
  }

  public class AE_OnTrigger : IConvertableToGAEvent, IFirebaseEvent {
    public readonly string action;
    public readonly string label;
    public string eventName => "on_trigger";

    public AE_OnTrigger(string action, string label) {
      this.action = action;
      this.label = label;
    }

    public GAEvent toGA() => new GAEvent(eventName, action, label);

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() => 
      createEmptyParams()
      .addAnd("action", firebaseParam(action))
      .addAnd("label", firebaseParam(label));
  }

  public class AE_LinkClicked : IConvertableToGAEvent, IFirebaseEvent {
    public readonly string url;
    public string eventName => "link_clicked";

    public AE_LinkClicked(string url) {
      this.url = url;
    }

    public GAEvent toGA() => new GAEvent(eventName, url);

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() => 
      createEmptyParams()
      .addAnd("url", firebaseParam(url, Trim.Left));
  }

  /// <summary>
  /// Subclasses give eventName and may append to the "level" dictionary by calling
  /// base.firebaseParams.
  /// </summary>
  public abstract class AE_LevelEvent : IFirebaseEvent {
    public readonly string levelLabel;
    public abstract string eventName { get; }
    protected AE_LevelEvent(string levelLabel) { this.levelLabel = levelLabel; }
    public virtual IDictionary<string, OneOf<string, long, double>> firebaseParams() => 
      createEmptyParams().addAnd("level", firebaseParam(levelLabel));
  }

  public class AE_LevelStarted : AE_LevelEvent, IConvertableToGAEvent {
    public override string eventName => "level_started";

    public AE_LevelStarted(string levelLabel) : base(levelLabel) { }
    public GAEvent toGA() => new GAEvent(eventName, "Started", levelLabel);
  }

  /// <summary>
  /// Implementing IConvertableToGAEvents means toGA returns a sequence of events rather than a
  /// single one.
  /// </summary>
  public class AE_LevelFinished : AE_LevelEvent, IConvertableToGAEvents {
    public readonly bool won;
    public readonly float averageFPS;
    public readonly Option<int> triesUntilFirstCompletion;

    public override string eventName => "level_finished";

    public AE_LevelFinished(
      string levelLabel, bool won, float averageFps, 
      Option<int> triesUntilFirstCompletion
    ) : base(levelLabel) {
      this.won = won;
      this.averageFPS = averageFps;
      this.triesUntilFirstCompletion = triesUntilFirstCompletion;
    }

    /// <summary>
    /// The won/lost event is always sent, and the loop body runs for a value held in
    /// triesUntilFirstCompletion. When that Option is empty, only one event results.
    /// </summary>
    public IEnumerable<GAEvent> toGA() {
      // ImmutableList.Add returns a new list, so each Add result must be assigned back to events
      // or it is lost.
      var events = ImmutableList.Create(
        new GAEvent(eventName, won ? "Won" : "Lost", levelLabel)
      );
      foreach (var tries in triesUntilFirstCompletion) {
        events = events.Add(new GAEvent(eventName, $"tries_till_first_completion {levelLabel}",
          tries.ToString()
        ));
        // This buckets FPS into bands of 5: the cast truncates, then integer division and
        // multiplication round down to a multiple of 5. For example, 57.8 becomes 57, then 11,
        // then 55, giving the label "55-60". This event sits inside the loop, so it is sent only
        // when tries are present.
        var fps = (int) averageFPS;
        fps /= 5; fps *= 5;
        events = events.Add(new GAEvent(eventName, $"avg_fps {levelLabel}", 
          $"{fps}-{fps + 5}"
        ));
      }
      return events;
    }

    /// <summary>
    /// The dictionary starts from the base's "level" entry. average_fps is sent as the raw float,
    /// and tries_until_first_completion is added only when the Option holds a value.
    /// </summary>
    public override IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      base.firebaseParams()
      .addAnd("won", firebaseParam(won.ToString()))
      .addAnd("average_fps", param(averageFPS))
      .addOptAnd("tries_until_first_completion", triesUntilFirstCompletion.map(param));
  }

  public class AE_BatchRedeem : IConvertableToGAEvent, IFirebaseEvent {
    public readonly string code;
    public string eventName => "batch_redeem";

    public readonly Option<string> failure;

    public AE_BatchRedeem(string code, Option<string> failure) {
      this.code = code;
      this.failure = failure;
    }

    /// <summary>
    /// With no failure, the action is "success" and the label is the code. With a failure, the
    /// action is "error" and the label is the failure text passed through trimTo(500).
    /// </summary>
    public GAEvent toGA() => new GAEvent(
      eventName, failure.fold("success", "error"), 
      failure.fold(code, _ => _.trimTo(500))
    );

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      createEmptyParams()
      .addAnd("code", firebaseParam(code))
      .addOptAnd("failure", failure.map(_ => firebaseParam(_, Trim.Left)));
  }

  public class AE_BatchRestore : IConvertableToGAEvent, IFirebaseEvent {
    public string eventName => "batch_restore";
    public readonly Option<string> failure;

    public AE_BatchRestore(Option<string> failure) { this.failure = failure; }

    /// <summary>
    /// This follows the same pattern as AE_BatchRedeem, but with no code the success label is null,
    /// while a failure text passes through trimTo(500).
    /// </summary>
    public GAEvent toGA() => new GAEvent(
      eventName, failure.fold("success", "error"), 
      failure.fold(null as string, _ => _.trimTo(500))
    );

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      createEmptyParams()
      .addOptAnd("failure", failure.map(_ => firebaseParam(_, Trim.Left)));
  }

  public class AE_ParentalGate : IConvertableToGAEvent, IFirebaseEvent {
    public readonly bool passed;
    public string eventName => "parental_gate";

    public AE_ParentalGate(bool passed) {
      this.passed = passed;
    }

    /// <summary>
    /// The two-argument GAEvent sends only the name and the outcome, written as "Success" or
    /// "Failed" with capitals, unlike the lowercase outcomes elsewhere in this file.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, passed ? "Success" : "Failed");

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      createEmptyParams()
      .addAnd("passed", firebaseParam(passed.ToString()));
  }

  /// <summary>
  /// Both GA interfaces declare a method named toGA with different return types, so each is
  /// implemented explicitly. Callers must reach them through the interface type.
  /// </summary>
  public class AE_Loader_StageTiming : IConvertableToGAEvent, IConvertableToGATimings, IFirebaseEvent {
    public readonly string stageName;
    public readonly Duration elapsedStage;
    public readonly Duration elapsedTotal;

    public string eventName => "loader_timing";

    public AE_Loader_StageTiming(string stageName, Duration elapsedStage, Duration elapsedTotal) {
      this.stageName = stageName;
      this.elapsedStage = elapsedStage;
      this.elapsedTotal = elapsedTotal;
    }

    GAEvent IConvertableToGAEvent.toGA() => new GAEvent(eventName, null, stageName);

    /// <summary>
    /// Two timings are reported, "total" and "stage", each in milliseconds, with stageName as the
    /// last argument.
    /// </summary>
    IEnumerable<GATiming> IConvertableToGATimings.toGA() => new[] {
      new GATiming(eventName, "total", elapsedTotal.millis, stageName),
      new GATiming(eventName, "stage", elapsedStage.millis, stageName),
    };

    /// <summary>
    /// Both durations are sent as numeric millisecond values through param.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      createEmptyParams()
      .addAnd("stage_name", firebaseParam(stageName))
      .addAnd("elapsed_stage", param(elapsedStage.millis))
      .addAnd("elapsed_total", param(elapsedTotal.millis));
  }
}
