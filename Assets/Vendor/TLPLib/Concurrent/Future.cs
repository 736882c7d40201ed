using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Concurrent {
  // The read side of a value that arrives later; callbacks run once, at once if it is already there.
  public class Future<A> {
    Option<A> _value;
    List<Action<A>> listeners = new List<Action<A>>();

    internal Future() { }

    public Option<A> value => _value;

    public void onComplete(Action<A> f) {
      if (_value.isSome) f(_value.get);
      else listeners.Add(f);
    }

    internal bool tryComplete(A a) {
      if (_value.isSome) return false;
      _value = F.some(a);
      var ls = listeners;
      listeners = null;
      foreach (var f in ls) f(a);
      return true;
    }

    public Future<B> map<B>(Func<A, B> f) => Future.a<B>(p => onComplete(a => p.complete(f(a))));
  }

  // The write side of a future; the first complete wins.
  public class Promise<A> {
    public readonly Future<A> future = new Future<A>();
    public bool complete(A a) => future.tryComplete(a);
  }

  public static class Future {
    public static Future<A> a<A>(Action<Promise<A>> body) {
      var p = new Promise<A>();
      body(p);
      return p.future;
    }

    public static Future<A> successful<A>(A value) => a<A>(p => p.complete(value));
  }
}
