using System;

namespace com.beltelor.LORVARELLib.Functional {
  public static class F {
    public static readonly Unit unit = new Unit();

    public static Option<A> some<A>(A a) => new Option<A>(a);
    public static Option<A> none<A>() => Option<A>.None;

    // None for null, and for a Unity object that is unassigned or destroyed (its own null test).
    public static Option<A> opt<A>(A a) where A : class =>
      a == null || (a is UnityEngine.Object o && o == null) ? Option<A>.None : new Option<A>(a);

    public static Tpl<A, B> t<A, B>(A a, B b) => new Tpl<A, B>(a, b);
    public static Tpl<A, B, C, D> t<A, B, C, D>(A a, B b, C c, D d) => new Tpl<A, B, C, D>(a, b, c, d);
  }
}
