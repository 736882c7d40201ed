/*
 * Contract for building an optional BatchCfg from the world models, the shared unlocked-all flag,
 * analytics and the dialog factory; none means no BatchCfg is used.
 */
using System.Collections.Immutable;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code {
  public interface IBatchGameSupport {
    Option<BatchCfg> createBatchCfg(
      ImmutableArray<Models.WorldModel> wModels, IRxRef<bool> batchUnlockedAll,
      LORVARELAnalytics analytics, Screens.Factories.DialogFactory dialogFactory
    );
  }
}
