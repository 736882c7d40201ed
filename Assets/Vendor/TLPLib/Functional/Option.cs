/*
 * An optional value as a struct, with mapping, folding and defaults. It also supports foreach,
 * plus operators so an Option can be tested or combined like a bool.
 */
using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
  // Either empty or holding one value; default(Option<A>) is None.
  public struct Option<A> : IEquatable<Option<A>> {
    public static Option<A> None => default;

    readonly A value;
    public readonly bool isSome;

    /// <summary>
    /// Wraps any value as Some, null included.
    /// </summary>
    public Option(A value) { this.value = value; isSome = true; }

    public bool isDefined => isSome;
    /// <summary>
    /// Throws on None; check isSome first or use getOrElse.
    /// </summary>
    public A get => isSome ? value : throw new InvalidOperationException("Option.get on None");
    public A getOrElse(A orElse) => isSome ? value : orElse;
    /// <summary>
    /// The function runs only on None, so a costly default is not built otherwise.
    /// </summary>
    public A getOrElse(Func<A> orElse) => isSome ? value : orElse();

    public Option<B> map<B>(Func<A, B> f) => isSome ? new Option<B>(f(value)) : Option<B>.None;
    public Option<B> flatMap<B>(Func<A, Option<B>> f) => isSome ? f(value) : Option<B>.None;
    public Option<A> filter(Func<A, bool> predicate) => isSome && predicate(value) ? this : None;
    public B fold<B>(B ifNone, B ifSome) => isSome ? ifSome : ifNone;
    public B fold<B>(B ifNone, Func<A, B> ifSome) => isSome ? ifSome(value) : ifNone;

    public void each(Action<A> f) { if (isSome) f(value); }
    public Option<A> tap(Action<A> f) { each(f); return this; }
    public void voidFold(Action ifNone, Action<A> ifSome) { if (isSome) ifSome(value); else ifNone(); }

    /// <summary>
    /// Lets foreach run its body once for Some and never for None.
    /// </summary>
    public IEnumerator<A> GetEnumerator() { if (isSome) yield return value; }

    /// <summary>
    /// Together with the true and false operators, this allows a || b, which evaluates b only when
    /// a is None; None || Some(2) gives Some(2).
    /// </summary>
    public static Option<A> operator |(Option<A> a, Option<A> b) => a.isSome ? a : b;
    public static bool operator true(Option<A> o) => o.isSome;
    public static bool operator false(Option<A> o) => !o.isSome;

    /// <summary>
    /// Any two Nones are equal; two Somes compare their values with the default comparer.
    /// </summary>
    public bool Equals(Option<A> o) => isSome == o.isSome && (!isSome || EqualityComparer<A>.Default.Equals(value, o.value));
    public override bool Equals(object o) => o is Option<A> opt && Equals(opt);
    public override int GetHashCode() => isSome ? HashCode.Combine(true, value) : 0;
    public override string ToString() => isSome ? $"Some({value})" : "None";
  }

  public static class OptionExts {
    public static Option<A> some<A>(this A a) => new Option<A>(a);
    public static Option<A> opt<A>(this A a) where A : class => F.opt(a);
    public static A getOrNull<A>(this Option<A> o) where A : class => o.isSome ? o.get : null;
    public static Option<A> flatten<A>(this Option<Option<A>> o) => o.isSome ? o.get : Option<A>.None;
  }
}
