/*
 * Either holds a left or a right value, chosen by which constructor is called. OneOf holds one of
 * three values, and fold picks the matching function by a tag set in its constructor.
 */
using System;

namespace com.beltelor.LORVARELLib.Functional {
  public class Either<L, R> {
    readonly L left;
    readonly R right;
    readonly bool isLeft;

    public Either(L left) { this.left = left; isLeft = true; }
    public Either(R right) { this.right = right; }

    /// <summary>
    /// None for a right value.
    /// </summary>
    public Option<L> leftValue => isLeft ? new Option<L>(left) : Option<L>.None;

    public void voidFold(Action<L> onLeft, Action<R> onRight) { if (isLeft) onLeft(left); else onRight(right); }
  }

  // Holds exactly one of A, B or C.
  public class OneOf<A, B, C> {
    readonly A a; readonly B b; readonly C c;
    /// <summary>
    /// The tag is 0, 1 or 2 for A, B or C; fold calls only the matching function.
    /// </summary>
    readonly byte which;
    public OneOf(A a) { this.a = a; which = 0; }
    public OneOf(B b) { this.b = b; which = 1; }
    public OneOf(C c) { this.c = c; which = 2; }

    public R fold<R>(Func<A, R> onA, Func<B, R> onB, Func<C, R> onC) =>
      which == 0 ? onA(a) : which == 1 ? onB(b) : onC(c);
  }
}
