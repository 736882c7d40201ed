using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.binding {
  public static class Unity {
    // Each value stops the coroutine started for the previous one (started on ASync's runner).
    public static ISubscription bind<A>(this IObservable<A> source, System.Func<A, Coroutine> f) {
      Coroutine last = null;
      var sub = source.subscribe(a => {
        if (last != null) ASync.StopCoroutine(last);
        last = f(a);
      });
      return new Subscription(() => {
        sub.unsubscribe();
        if (last != null) ASync.StopCoroutine(last);
      });
    }
  }
}
