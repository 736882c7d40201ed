/*
 * Builds the Batch SDK configuration for the game, or returns none when the running mobile
 * platform has no key. The config carries setup callbacks. Before start, they may set the GCM
 * sender id and hook automatic offers. At start, they may register for push and wire the
 * redeem-code and restore events to analytics reports, dialogs and unlocks. Offers go through
 * redeem, which turns each resource into a world unlock and passes features to redeemFeatures.
 * There the one known feature sets the shared unlock-all flag, and failReasonString turns failures
 * into player-facing text.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Object = System.Object;

namespace Assets.Code {
  /// <summary>
  /// Static entry point that hands out the single RealBatchGameSupport instance.
  /// </summary>
  public static class BatchGameSupport {
    public static IBatchGameSupport instance { get { return RealBatchGameSupport.instance; } }
  }

  class RealBatchGameSupport : IBatchGameSupport {
    public static readonly RealBatchGameSupport instance = new RealBatchGameSupport();

    /// <summary>
    /// The private constructor keeps the static instance the only one.
    /// </summary>
    RealBatchGameSupport() {}

    public Option<BatchCfg> createBatchCfg(
      ImmutableArray<Models.WorldModel> wModels, IRxRef<bool> batchUnlockedAll, 
      LORVARELAnalytics analytics, Screens.Factories.DialogFactory dialogFactory
    ) {
      var batchAndroidKey = GeneratedBuildInfo.batchAndroidKey;
      var batchIOSKey = GeneratedBuildInfo.batchIOSKey;

      // Without a key for the current platform Batch is not configured at all; other platforms
      // always get a config.
      if (
        (Application.platform == RuntimePlatform.Android && String.IsNullOrEmpty(batchAndroidKey)) ||
        (Application.platform == RuntimePlatform.IPhonePlayer && String.IsNullOrEmpty(batchIOSKey))
      ) {
        return F.none<BatchCfg>();
      }
      else {
        // This one flag gates both the preStart hookup and the push registration at start, so both
        // happen or neither does.
        var useNotifications = !String.IsNullOrEmpty(GeneratedBuildInfo.batchGCMSenderId);

        var setupCallbacks = new BatchCfg.SetupCallbacks(
          preStart: batch => {
            // Automatic offers are hooked only when a GCM sender id exists, together with push.
            if (useNotifications) {
              batch.Push.GCMSenderID = GeneratedBuildInfo.batchGCMSenderId;
              batch.Unlock.RedeemAutomaticOffer +=
                offer => redeem(wModels, batchUnlockedAll, offer);
            }
          },
          start: batch => {
            var push = batch.Push;
            if (useNotifications) {
              push.RegisterForRemoteNotifications();
              push.DismissNotifications();
            }

            batch.Unlock.RedeemCodeSuccess += (code, offer) => {
              // A None error marks this report as a success, as opposed to the failure report
              // below.
              analytics.report(new Init.AE_BatchRedeem(code, Option<string>.None), false);
              redeem(wModels, batchUnlockedAll, offer);

              // Rich-text markup colours only the word after "Code redeemed".
              var dialogStr = "Code redeemed <color=\"green\">successfully!</color>";
              // An offer's reward_message, when present, replaces the default success text.
              offer.AdditionalParameters.get("reward_message").each(m => {
                dialogStr = m;
              });
              dialogFactory.createShortInfo(dialogStr, buttonColor: Screens.Dialog.ModalDialog.ButtonColor.ORANGE);
            };
            batch.Unlock.RedeemCodeFailed += (code, reason, infos) => {
              // The reason text is built before the already-redeemed check, so analytics gets it
              // even when a restore follows instead of a dialog.
              var errStr = failReasonString(reason, infos);
              analytics.report(new Init.AE_BatchRedeem(code, errStr.some()), false);

              // An already-redeemed code starts a restore instead, so the player gets the restore
              // dialog and regains what was unlocked.
              if (infos != null && infos.Type == Batch.CodeErrorInfoType.ALREADY_REDEEMED) {
                batch.Unlock.Restore();
              }
              else {
                dialogFactory.createShortInfo(
                  $"<color=\"red\">Error</color> redeeming code:\n{errStr}", 
                  buttonColor: Screens.Dialog.ModalDialog.ButtonColor.ORANGE,
                  height: 300
                );
              }
            };

          // A restore re-applies only features, so world resources from earlier offers are not
          // unlocked again on this path.
          batch.Unlock.RestoreSuccess += features => {
              analytics.report(new Init.AE_BatchRestore(Option<string>.None), false);
              redeemFeatures(batchUnlockedAll, features);
              dialogFactory.createShortInfo(
                "Restore <color=\"green\">successful!</color>", 
                buttonColor: Screens.Dialog.ModalDialog.ButtonColor.ORANGE
              );
            };
            batch.Unlock.RestoreFailed += reason => {
              analytics.report(new Init.AE_BatchRestore(reason.ToString().some()), false);
              dialogFactory.createShortInfo(
                "Restore failed.", buttonColor: Screens.Dialog.ModalDialog.ButtonColor.ORANGE
              );
            };
          }
        );

        // Both keys are passed as they are, even when the key for the platform not in use is
        // empty.
        var cfg = new BatchCfg(
          GeneratedBuildInfo.batchAndroidKey,
          GeneratedBuildInfo.batchIOSKey,
          setupCallbacks: setupCallbacks
        );

        return cfg.some();
      }
    }

    /// <summary>
    /// Maps each resource to a world by prefix, with underscores read as spaces, and unlocks it;
    /// any exception is logged and not thrown.
    /// </summary>
    static void redeem(
      ImmutableArray<Models.WorldModel> wModels, IRxRef<bool> batchUnlockedAll, 
      Batch.Offer offer
    ) {
      try {
        if (Log.isDebug) Log.rdebug($"[Batch] redeem offer: {offer.Reference}");
        foreach (var rawResource in offer.Resources) {
          // For example, a resource "City_Night" becomes "City Night" and is matched
          // case-insensitively against each world prefix; the first match wins.
          var res = rawResource.Reference.Replace('_', ' ');
          var w = wModels.FirstOrDefault(
            worldModel => string.Equals(worldModel.binding.prefix, res, StringComparison.OrdinalIgnoreCase)
          );
          if (w == null) {
            if (Log.isDebug) Log.rdebug($"[Batch] Unknown resource: {res}");
          } else {
            var quantity = rawResource.Quantity;
            var quantityStr = quantity.ToString(); 
            
            // Local time is used; each branch either moves this forward or leaves it at now.
            var unlockEnd = DateTime.Now;
            // Quantities starting with 100 mean hours from now: 10048 gives 48 hours.
            if (quantityStr.StartsWith("100")) {
              // The prefix test runs before the ten-digit test, so 1002030405 takes this branch
              // and gives 2030405 hours. A bare 100 leaves an empty suffix, and Parse throws into
              // the catch below.
              var hours = Int32.Parse(quantityStr.Substring(3)); // drop the 100
              unlockEnd = unlockEnd.AddHours(hours);
            }
            else if (quantity >= 1000000000) {
              // batch dates are in yyyymmddHH format
              var hour = quantity % 100;
              // Quantity is divided in place, so after this branch it holds only the year and no
              // longer the raw value.
              quantity /= 100;

              var day = quantity % 100;
              quantity /= 100;

              var month = quantity % 100;
              quantity /= 100;

              var year = quantity;

              // Out-of-range parts make the DateTime constructor throw, which the catch below
              // logs, and no later resource is handled.
              unlockEnd = new DateTime(year, month, day, hour, 0, 0);
            }
            else if (quantity == 777) {
              // permanent unlocking of world
              w.unlockPermanently();
              if (Log.isDebug) Log.rdebug($"[Batch] unlocked world {w.binding.name} PERMANENTLY");
            }
            else {
              // A bad format only logs here; the world still gets the timed unlock below, ending
              // now.
              Log.error($"[Batch] wrong date format: '{quantityStr}'");
            }

            // Quantity is never -1 here, so every known world gets a timed unlock, the
            // wrong-format branch included.
            if (quantity != -1) {
              if (Log.isDebug) Log.rdebug($"[Batch] unlocked world {w.binding.name} for {unlockEnd}");
              w.unlockTimed(unlockEnd);
            }
          }
        }

        // Features are applied only after every resource passes without an exception, so a throw
        // above skips them too.
        redeemFeatures(batchUnlockedAll, offer.Features);
      }
      catch (Exception e) {
        // The exception is logged in two calls: first the prefix message, then the exception
        // itself.
        Log.error("[Batch] redeem error: ");
        Log.error(e);
      }
    }

    static void redeemFeatures(IRxRef<bool> batchUnlockedAll, System.Collections.Generic.IEnumerable<Batch.Feature> features) {
      foreach (var feature in features) {
        // Only PRO_VERSION is known; it unlocks the full version.
        if (feature.Reference == "PRO_VERSION") {
          // Setting the flag again on a repeat feature writes the same true value.
          batchUnlockedAll.value = true;
        }
        else {
          Log.error($"[Batch] unknown feature reference: '{feature.Reference}'");
        }
      }
    }
    
    /// <summary>
    /// Both this method and the redeem-code failure handler feed the returned text to analytics and
    /// the error dialog.
    /// </summary>
    static string failReasonString(Batch.FailReason reason, Batch.CodeErrorInfo infos) {
      switch (reason) {
        // Network failures return before infos is read.
        case Batch.FailReason.NETWORK_FAILED: return "Error connecting to the internet.";
        case Batch.FailReason.SERVER_FAILURE:
          // For server failures the text depends on the error info; infos is not checked for null
          // on this path.
          switch (infos.Type) {
            case Batch.CodeErrorInfoType.ALREADY_ACQUIRED: return "This code was already acquired.";
            case Batch.CodeErrorInfoType.ALREADY_REDEEMED: return "You have already consumed this offer.";
            case Batch.CodeErrorInfoType.CAP_REACHED: return "Offer cap was already reached. Be quicker next time!";
            case Batch.CodeErrorInfoType.CODE_EXPIRED: return "This code has expired.";
            case Batch.CodeErrorInfoType.CODE_INVALID: return "The code you entered is invalid.";
            case Batch.CodeErrorInfoType.CONDITION_NOT_REACHED: return "Not all conditions were met for this offer.";
            case Batch.CodeErrorInfoType.EARLY_REDEEM: return "This promotion has not been started yet.";
            case Batch.CodeErrorInfoType.INELIGIBLE: return "You are not eligible for this offer.";
            case Batch.CodeErrorInfoType.NOT_SUPPORTED: return "Offer unsupported.";
            case Batch.CodeErrorInfoType.REDEEM_ERROR: return "Server error.";
            case Batch.CodeErrorInfoType.CODE_PAUSED: return "This offer was paused.";
          }

          // Error-info types not listed above, and every other reason, fall through to the generic
          // message.
          break;
      }

      return "Unknown error while redeeming code.";
    }
  }
}
