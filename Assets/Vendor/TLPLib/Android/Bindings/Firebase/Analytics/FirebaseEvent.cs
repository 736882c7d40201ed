/*
 * Helpers for building Firebase event params. A string is cut to the length limit from either end,
 * numbers are wrapped as long or double, and the dictionary helpers return the dictionary so adds
 * can be chained.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Android.Bindings.Firebase.Analytics {
  public static class FirebaseEvent {
    /// <summary>Which end of a too-long value is dropped.</summary>
    public enum Trim { Left, Right }

    // Firebase keeps at most this many characters of a string parameter.
    const int maxLength = 100;

    public static IDictionary<string, OneOf<string, long, double>> createEmptyParams() =>
      new Dictionary<string, OneOf<string, long, double>>();

    /// <summary>
    /// A 130-character value keeps its first 100 characters with Right and its last 100 with Left;
    /// values of 100 characters or fewer pass unchanged.
    /// </summary>
    public static OneOf<string, long, double> firebaseParam(string value, Trim trim = Trim.Right) =>
      new OneOf<string, long, double>(
        value.Length <= maxLength ? value
        : trim == Trim.Left ? value.Substring(value.Length - maxLength) : value.Substring(0, maxLength)
      );

    // The int form lets `Option<int>.map(param)` take the method group.
    public static OneOf<string, long, double> param(int value) => param((long) value);
    public static OneOf<string, long, double> param(long value) => new OneOf<string, long, double>(value);
    public static OneOf<string, long, double> param(double value) => new OneOf<string, long, double>(value);
  }

  public static class FirebaseEventExts {
    public static OneOf<string, long, double> firebaseParam(this string value, FirebaseEvent.Trim trim = FirebaseEvent.Trim.Right) =>
      FirebaseEvent.firebaseParam(value, trim);

    public static IDictionary<K, V> addAnd<K, V>(this IDictionary<K, V> d, K key, V value) {
      // An existing key is overwritten, not rejected.
      d[key] = value;
      return d;
    }

    public static IDictionary<K, V> addOptAnd<K, V>(this IDictionary<K, V> d, K key, Option<V> value) {
      // On None the dictionary is left as it was; it is returned either way so calls can be
      // chained.
      foreach (var v in value) d[key] = v;
      return d;
    }
  }
}
