// Stand-in for the Batch SDK (promo codes, push): codes answer invalid and restores fail, unless a test gives an offer or a failure.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Batch {
  public class BatchPlugin {
    public readonly PushModule Push = new PushModule();
    public readonly UnlockModule Unlock = new UnlockModule();

    public void StartPlugin(string apiKey) { Console.WriteLine("batch: started"); }
  }

  public class PushModule {
    public string GCMSenderID { get; set; }
    public void RegisterForRemoteNotifications() {}
    public void DismissNotifications() {}
  }

  public class UnlockModule {
    static readonly Dictionary<string, Offer> offers = new Dictionary<string, Offer>();
    static readonly Dictionary<string, (FailReason, CodeErrorInfoType)> failures = new Dictionary<string, (FailReason, CodeErrorInfoType)>();
    readonly List<Offer> redeemed = new List<Offer>();

    public event Action<Offer> RedeemAutomaticOffer;
    public event Action<string, Offer> RedeemCodeSuccess;
    public event Action<string, FailReason, CodeErrorInfo> RedeemCodeFailed;
    public event Action<List<Feature>> RestoreSuccess;
    public event Action<FailReason> RestoreFailed;

    // Tests only: the service holds no code of its own.
    public static void giveOffer(string code, Offer offer) { offers[code] = offer; }
    public static void giveFailure(string code, FailReason reason, CodeErrorInfoType type) { failures[code] = (reason, type); }

    public void RedeemCode(string code) {
      Offer offer;
      if (failures.TryGetValue(code, out var f)) fail(code, f.Item1, f.Item2);
      else if (!offers.TryGetValue(code, out offer)) fail(code, FailReason.SERVER_FAILURE, CodeErrorInfoType.CODE_INVALID);
      else if (redeemed.Contains(offer)) fail(code, FailReason.SERVER_FAILURE, CodeErrorInfoType.ALREADY_REDEEMED);
      else {
        Console.WriteLine($"batch: redeemed {code}");
        redeemed.Add(offer);
        RedeemCodeSuccess?.Invoke(code, offer);
      }
    }

    void fail(string code, FailReason reason, CodeErrorInfoType type) {
      Console.WriteLine($"batch: redeem {code} failed: {type}");
      RedeemCodeFailed?.Invoke(code, reason, new CodeErrorInfo { Type = type });
    }

    public void Restore() {
      Console.WriteLine($"batch: restore {(redeemed.Count == 0 ? "failed" : "succeeded")}");
      if (redeemed.Count == 0) RestoreFailed?.Invoke(FailReason.SERVER_FAILURE);
      else RestoreSuccess?.Invoke(redeemed.SelectMany(o => o.Features).ToList());
    }
  }

  public class Offer {
    public string Reference;
    public List<Resource> Resources = new List<Resource>();
    public List<Feature> Features = new List<Feature>();
    public Dictionary<string, string> AdditionalParameters = new Dictionary<string, string>();
  }

  public class Resource {
    public string Reference;
    public int Quantity;
  }

  public class Feature {
    public string Reference;
  }

  public enum FailReason { NETWORK_FAILED, SERVER_FAILURE }

  public class CodeErrorInfo {
    public CodeErrorInfoType Type { get; set; }
  }

  public enum CodeErrorInfoType {
    ALREADY_ACQUIRED, ALREADY_REDEEMED, CAP_REACHED, CODE_EXPIRED, CODE_INVALID, CONDITION_NOT_REACHED,
    EARLY_REDEEM, INELIGIBLE, NOT_SUPPORTED, REDEEM_ERROR, CODE_PAUSED
  }
}
