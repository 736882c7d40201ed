using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Reactive {
  // A value that changes over time: subscribe calls back at once with the current value, then on
  // each real change (setting an equal value emits nothing).
  public interface IRxVal<A> : IObservable<A> {
    A value { get; }
  }

  public interface IRxRef<A> : IRxVal<A>, Ref<A> {
    new A value { get; set; }
  }

  public class RxRef<A> : Observable<A>, IRxRef<A> {
    A _value;

    public RxRef(A initial) { _value = initial; }

    public A value {
      get => _value;
      set {
        if (EqualityComparer<A>.Default.Equals(_value, value)) return;
        _value = value;
        submit(value);
      }
    }

    public override ISubscription subscribe(Action<A> onEvent) {
      var sub = base.subscribe(onEvent);
      onEvent(_value);
      return sub;
    }
  }

  public static class RxRef {
    public static IRxRef<A> a<A>(A initial) => new RxRef<A>(initial);
  }

  // A value read through `get`; `changes` subscribes to whatever may change it.
  class RxFn<A> : Observable<A>, IRxVal<A> {
    readonly Func<A> get;
    readonly Func<Action<Unit>, ISubscription> changes;

    public RxFn(Func<A> get, Func<Action<Unit>, ISubscription> changes) {
      this.get = get;
      this.changes = changes;
    }

    public A value => get();

    public override ISubscription subscribe(Action<A> onEvent) {
      var last = get();
      onEvent(last);
      return changes(_ => {
        var v = get();
        if (EqualityComparer<A>.Default.Equals(v, last)) return;
        last = v;
        onEvent(v);
      });
    }
  }

  public static class RxValExts {
    static Func<Action<Unit>, ISubscription> on<A>(IRxVal<A> src) => f => src.subscribe(_ => f(F.unit));

    // Any of the sources' changes.
    static Func<Action<Unit>, ISubscription> any(params Func<Action<Unit>, ISubscription>[] sources) => f => {
      var subs = Array.ConvertAll(sources, s => s(f));
      return new Subscription(() => { foreach (var s in subs) s.unsubscribe(); });
    };

    public static IRxVal<B> map<A, B>(this IRxVal<A> src, Func<A, B> f) =>
      new RxFn<B>(() => f(src.value), on(src));

    public static IRxVal<Tpl<A, B, C>> zip<A, B, C>(this IRxVal<A> a, IRxVal<B> b, IRxVal<C> c) =>
      new RxFn<Tpl<A, B, C>>(() => new Tpl<A, B, C>(a.value, b.value, c.value), any(on(a), on(b), on(c)));

    public static IRxVal<C> zip<A, B, C>(this IRxVal<A> a, IRxVal<B> b, Func<A, B, C> f) =>
      new RxFn<C>(() => f(a.value, b.value), any(on(a), on(b)));

    // None while the source is None, otherwise Some of the current value of f(a).
    public static IRxVal<Option<B>> optFlatMap<A, B>(this IRxVal<Option<A>> src, Func<A, IRxVal<B>> f) =>
      new RxFn<Option<B>>(() => src.value.map(a => f(a).value), onChange => {
        ISubscription inner = null;
        var outer = src.subscribe(opt => {
          inner?.unsubscribe();
          inner = null;
          foreach (var a in opt) inner = f(a).subscribe(_ => onChange(F.unit));
          onChange(F.unit);
        });
        return new Subscription(() => { outer.unsubscribe(); inner?.unsubscribe(); });
      });

    // None until the future completes, then Some of its result.
    public static IRxVal<Option<A>> toRxVal<A>(this Future<A> future) =>
      new RxFn<Option<A>>(() => future.value, f => {
        var sub = new Subscription(() => { });
        future.onComplete(_ => { if (sub.isSubscribed) f(F.unit); });
        return sub;
      });
  }
}
