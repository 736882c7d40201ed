/*
 * Keeps player settings in PlayerPrefs. The storage reads a key once, with a default, into a
 * PrefVal. Each write then updates the cached value, writes the pref and, if requested, saves at
 * once. toRxRef links a reactive value so that its changes are written to the pref.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>A value kept in the player's prefs under a key; read once, written through.</summary>
  public class PrefVal<A> {
    readonly string key;
    readonly Action<string, A> write;
    readonly bool saveOnEveryWrite;
    A current;

    public PrefVal(string key, A current, Action<string, A> write, bool saveOnEveryWrite) {
      this.key = key;
      this.current = current;
      this.write = write;
      this.saveOnEveryWrite = saveOnEveryWrite;
    }

    public A value {
      get { return current; }
      set {
        current = value;
        write(key, value);
        // Without a save here, the write stays in memory until PlayerPrefs is saved some other
        // way.
        if (saveOnEveryWrite) PlayerPrefs.Save();
      }
    }

    public RxRef<A> toRxRef() {
      var rx = new RxRef<A>(current);
      // Only values that differ from the cached one are written, so the same value is never
      // written twice. Changes made through value afterwards do not reach the returned RxRef.
      rx.subscribe(v => { if (!EqualityComparer<A>.Default.Equals(v, current)) value = v; });
      return rx;
    }
  }

  public static class PrefVal {
    public static readonly PrefValStorage player = new PrefValStorage();
  }

  public class PrefValStorage {
    public PrefVal<int> integer(string key, int defaultVal, bool saveOnEveryWrite) =>
      new PrefVal<int>(key, PlayerPrefs.GetInt(key, defaultVal), PlayerPrefs.SetInt, saveOnEveryWrite);

    public PrefVal<uint> uinteger(string key, uint defaultVal, bool saveOnEveryWrite) =>
      new PrefVal<uint>(
        key, (uint) PlayerPrefs.GetInt(key, (int) defaultVal), (k, v) => PlayerPrefs.SetInt(k, (int) v), saveOnEveryWrite
      );

    public PrefVal<float> flt(string key, float defaultVal, bool saveOnEveryWrite) =>
      new PrefVal<float>(key, PlayerPrefs.GetFloat(key, defaultVal), PlayerPrefs.SetFloat, saveOnEveryWrite);

    public PrefVal<bool> boolean(string key, bool defaultVal, bool saveOnEveryWrite) =>
      new PrefVal<bool>(
        key, PlayerPrefs.GetInt(key, defaultVal ? 1 : 0) != 0, (k, v) => PlayerPrefs.SetInt(k, v ? 1 : 0),
        saveOnEveryWrite
      );

    // Kept as ticks in a string: an int pref can't hold them.
    public PrefVal<DateTime> dateTime(string key, DateTime defaultVal, bool saveOnEveryWrite) =>
      new PrefVal<DateTime>(
        key, new DateTime(long.Parse(PlayerPrefs.GetString(key, defaultVal.Ticks.ToString()))),
        (k, v) => PlayerPrefs.SetString(k, v.Ticks.ToString()), saveOnEveryWrite
      );
  }
}
