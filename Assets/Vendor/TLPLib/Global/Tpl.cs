/*
 * Immutable tuples of two, three and four items, plus an extension that spreads a triple into a
 * three-argument callback. Equals compares item by item with each type's default comparer, and
 * GetHashCode combines the same items, so tuples that are equal also hash alike and work as
 * dictionary keys.
 */
using System.Collections.Generic;

namespace System {
  // Immutable tuples; equal when their items are equal, so reactive values of tuples skip equal updates.
  public class Tpl<A, B> {
    public readonly A _1; public readonly B _2;
    public Tpl(A _1, B _2) { this._1 = _1; this._2 = _2; }
    /// <summary>
    /// Needs the exact same tuple type: a tuple with other type arguments never matches, and two
    /// null items count as equal.
    /// </summary>
    public override bool Equals(object o) => o is Tpl<A, B> t && EqualityComparer<A>.Default.Equals(_1, t._1) && EqualityComparer<B>.Default.Equals(_2, t._2);
    /// <summary>
    /// Hashes exactly the items Equals compares, so equal tuples always share a hash.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(_1, _2);
    /// <summary>
    /// Items print with their own ToString, e.g. (3, x) for 3 and "x".
    /// </summary>
    public override string ToString() => $"({_1}, {_2})";
  }

  /// <summary>
  /// The three-item form, which a zip of three reactive values yields.
  /// </summary>
  public class Tpl<A, B, C> {
    public readonly A _1; public readonly B _2; public readonly C _3;
    public Tpl(A _1, B _2, C _3) { this._1 = _1; this._2 = _2; this._3 = _3; }
    public override bool Equals(object o) => o is Tpl<A, B, C> t && EqualityComparer<A>.Default.Equals(_1, t._1) && EqualityComparer<B>.Default.Equals(_2, t._2) && EqualityComparer<C>.Default.Equals(_3, t._3);
    public override int GetHashCode() => HashCode.Combine(_1, _2, _3);
    public override string ToString() => $"({_1}, {_2}, {_3})";
  }

  /// <summary>
  /// The four-item form, built by F.t with four arguments.
  /// </summary>
  public class Tpl<A, B, C, D> {
    public readonly A _1; public readonly B _2; public readonly C _3; public readonly D _4;
    public Tpl(A _1, B _2, C _3, D _4) { this._1 = _1; this._2 = _2; this._3 = _3; this._4 = _4; }
    public override bool Equals(object o) => o is Tpl<A, B, C, D> t && EqualityComparer<A>.Default.Equals(_1, t._1) && EqualityComparer<B>.Default.Equals(_2, t._2) && EqualityComparer<C>.Default.Equals(_3, t._3) && EqualityComparer<D>.Default.Equals(_4, t._4);
    public override int GetHashCode() => HashCode.Combine(_1, _2, _3, _4);
    public override string ToString() => $"({_1}, {_2}, {_3}, {_4})";
  }

  public static class TplExts {
    /// <summary>
    /// Lets a triple feed a callback as three arguments, e.g. t.ua((a, b, c) =&gt; ...) instead of
    /// reading _1, _2 and _3.
    /// </summary>
    public static void ua<A, B, C>(this Tpl<A, B, C> t, Action<A, B, C> f) => f(t._1, t._2, t._3);
  }
}
