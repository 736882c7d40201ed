/*
 * A push-based event stream: Observable keeps (subscription, callback) pairs, Subject lets outside
 * code push values through it, and AnonObservable defines subscribe by a function, so filter and
 * join build streams that hold no listeners of their own and forward to their sources.
 * Unsubscribing marks a Subscription dead and runs its removal action, and delivery checks that
 * mark, so a callback removed during a push misses the rest of it.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Reactive {
  public interface ISubscription {
    void unsubscribe();
  }

  public interface IObservable<A> {
    ISubscription subscribe(Action<A> onEvent);
    IObservable<A> filter(Func<A, bool> predicate);
  }

  public class Subscription : ISubscription {
    readonly Action onUnsubscribe;
    public bool isSubscribed { get; private set; } = true;

    public Subscription(Action onUnsubscribe) { this.onUnsubscribe = onUnsubscribe; }

    /// <summary>
    /// Repeat calls return early, so the removal action runs at most once.
    /// </summary>
    public void unsubscribe() {
      if (!isSubscribed) return;
      isSubscribed = false;
      onUnsubscribe();
    }
  }

  // Keeps its subscribers and hands each submitted value to those subscribed at that moment.
  public class Observable<A> : IObservable<A> {
    readonly List<Tpl<Subscription, Action<A>>> subscribers = new List<Tpl<Subscription, Action<A>>>();

    protected void submit(A a) {
      // Iterates a copy so callbacks may subscribe or unsubscribe mid-push: new subscribers miss
      // this value, and removed ones are skipped by the isSubscribed check.
      foreach (var s in subscribers.ToArray()) if (s._1.isSubscribed) s._2(a);
    }

    public virtual ISubscription subscribe(Action<A> onEvent) {
      // Declared before it is assigned so the removal lambda can refer to the very entry it is
      // stored in.
      Tpl<Subscription, Action<A>> entry = null;
      entry = F.t(new Subscription(() => subscribers.Remove(entry)), onEvent);
      subscribers.Add(entry);
      return entry._1;
    }

    /// <summary>
    /// Each subscribe on the filtered stream subscribes to this one with a wrapping callback and
    /// returns that subscription.
    /// </summary>
    public IObservable<A> filter(Func<A, bool> predicate) =>
      new AnonObservable<A>(f => subscribe(a => { if (predicate(a)) f(a); }));
  }

  // An observable whose subscribe is given as a function, for streams derived from others.
  class AnonObservable<A> : Observable<A> {
    readonly Func<Action<A>, ISubscription> onSubscribe;
    public AnonObservable(Func<Action<A>, ISubscription> onSubscribe) { this.onSubscribe = onSubscribe; }
    public override ISubscription subscribe(Action<A> onEvent) => onSubscribe(onEvent);
  }

  public class Subject<A> : Observable<A> {
    public void push(A value) => submit(value);
  }

  public static class ObservableExts {
    // The callback also gets its own subscription, so that it can unsubscribe itself.
    public static ISubscription subscribe<A>(this IObservable<A> o, Action<A, ISubscription> onEvent) {
      ISubscription inner = null;
      var own = new Subscription(() => inner?.unsubscribe());
      inner = o.subscribe(a => { if (own.isSubscribed) onEvent(a, own); });
      // A source that calls back at once, such as an RxRef, can have onEvent unsubscribe before
      // inner was assigned; inner was still null then, so it is ended here.
      if (!own.isSubscribed) inner.unsubscribe();
      return own;
    }

    public static IObservable<A> join<A>(this IObservable<A> o, IObservable<A> other) =>
      new AnonObservable<A>(f => {
        // Both sources feed the same callback; the returned subscription ends both.
        var s1 = o.subscribe(f);
        var s2 = other.subscribe(f);
        return new Subscription(() => { s1.unsubscribe(); s2.unsubscribe(); });
      });
  }
}
