/*
 * Small extensions: an Option-returning dictionary lookup and random pick, array mapping, string
 * trimming, single-item sequences, and applying a function to any value.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class AnyExts {
    public static B mapVal<A, B>(this A a, Func<A, B> f) => f(a);
  }

  public static class IDictionaryExts {
    public static Option<V> get<K, V>(this IDictionary<K, V> dict, K key) =>
      dict.TryGetValue(key, out var v) ? new Option<V>(v) : Option<V>.None;
  }

  public static class IEnumerableExts {
    public static void each<A>(this IEnumerable<A> e, Action<A> f) { foreach (var a in e) f(a); }

    public static IEnumerable<A> Yield<A>(this A a) { yield return a; }
  }

  public static class ArrayExts {
    public static B[] map<A, B>(this A[] source, Func<A, B> f) => Array.ConvertAll(source, a => f(a));

    public static Option<A> random<A>(this A[] source) =>
      source.Length == 0 ? Option<A>.None : new Option<A>(source[UnityEngine.Random.Range(0, source.Length)]);
  }

  public static class StringExts {
    public static string trimTo(this string s, int length) => s.Length <= length ? s : s.Substring(0, length);
  }
}
