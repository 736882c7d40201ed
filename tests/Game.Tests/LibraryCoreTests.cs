/*
 * Unit tests for the core library types: an optional value, a reactive value cell, and a one-shot
 * future with its completing promise. Each test drives one type through its public calls and
 * checks the values or callback sequences that come out.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Xunit;

public class LibraryCoreTests {
  [Fact]
  public void option() {
    // A default-constructed Option is the empty case, so it equals F.none and map on it skips the
    // function and falls through to getOrElse.
    Option<int> none = default;
    Assert.False(none.isSome);
    Assert.Equal(F.none<int>(), none);
    Assert.Equal(4, F.some(2).map(a => a * 2).getOrElse(0));
    Assert.Equal(7, none.map(a => a * 2).getOrElse(7));
    var evaluated = false;
    Option<int> other() { evaluated = true; return F.some(2); }
    // The || on options short-circuits: a filled left side is returned as is and the local
    // function on the right never runs.
    Assert.Equal(F.some(1), F.some(1) || other());
    Assert.False(evaluated);
    Assert.Equal(F.some(2), none || F.some(2));
    Assert.Equal(F.none<string>(), F.opt<string>(null));
    var seen = new List<int>();
    foreach (var a in F.some(3)) seen.Add(a);
    // Iterating an option yields its one value or nothing, so only 3 lands in the list.
    foreach (var a in none) seen.Add(a);
    Assert.Equal(new[] { 3 }, seen);
  }

  [Fact]
  public void rxValSubscribeGivesCurrentThenEachRealChange() {
    var rx = new RxRef<int>(1);
    var seen = new List<int>();
    // subscribe delivers the current value at once, then one call per assignment that changes the
    // value; writing 1 over 1 and 2 over 2 adds nothing.
    rx.subscribe(seen.Add);
    rx.value = 1;
    rx.value = 2;
    rx.value = 2;
    rx.value = 3;
    Assert.Equal(new[] { 1, 2, 3 }, seen);
  }

  [Fact]
  public void rxValMapAndZip() {
    var a = new RxRef<int>(1);
    var b = RxRef.a(false);
    var parity = a.map(x => x % 2);
    var parities = new List<int>();
    parity.subscribe(parities.Add);
    var zipped = new List<string>();
    // zip emits its first tuple on subscribe and then one tuple per source change, even when a
    // change in a also changes parity.
    a.zip(b, parity).subscribe(t => zipped.Add(t.ToString()));
    a.value = 3;
    a.value = 4;
    b.value = true;
    Assert.Equal(new[] { 1, 0 }, parities);
    Assert.Equal(0, parity.value);
    // Trace: start gives (1,False,1); a=3 keeps parity 1; a=4 flips parity to 0 yet yields only
    // one tuple; b=true gives the last one.
    Assert.Equal(new[] { "(1, False, 1)", "(3, False, 1)", "(4, False, 0)", "(4, True, 0)" }, zipped);
  }

  [Fact]
  public void futureAndPromise() {
    var p = new Promise<int>();
    var seen = new List<int>();
    p.future.onComplete(seen.Add);
    var mapped = p.future.map(a => a * 10);
    Assert.False(p.future.value.isSome);
    p.complete(2);
    // A second complete is ignored, so the value stays 2 and the earlier callback does not fire
    // again.
    p.complete(5);
    // Registering after completion calls the callback right away with the stored value, which is
    // why 2 is seen twice.
    p.future.onComplete(seen.Add);
    Assert.Equal(new[] { 2, 2 }, seen);
    Assert.Equal(F.some(20), mapped.value);
    // Future.a runs the given body with a fresh promise, so completing inside it leaves the future
    // already filled.
    Assert.Equal(F.some(3), Future.a<int>(pr => pr.complete(3)).value);
  }
}
