using UnityEngine;

namespace com.beltelor.LORVARELGame.Native {
  // Starts the Batch SDK with the platform's key and the config's callbacks; the player redeems codes here.
  public class BatchOps {
    readonly Batch.BatchPlugin plugin = new Batch.BatchPlugin();

    public BatchOps(BatchCfg cfg) {
      cfg.setupCallbacks.preStart(plugin);
      plugin.StartPlugin(Application.platform == RuntimePlatform.IPhonePlayer ? cfg.iOSApiKey : cfg.androidApiKey);
      cfg.setupCallbacks.start(plugin);
    }

    public void redeemCode(string code) => plugin.Unlock.RedeemCode(code);
  }
}
