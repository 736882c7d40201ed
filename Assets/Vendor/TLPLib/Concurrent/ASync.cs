/*
 * Runs delayed and per-frame work as coroutines. The work runs either on a given behaviour or on
 * one hidden runner object that is created on first use and kept across scene loads.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.beltelor.LORVARELLib.Concurrent {
  public static class ASync {
    static ASyncRunner _runner;

    /// <summary>The global coroutine host; it outlives scene loads.</summary>
    static ASyncRunner runner {
      get {
        if (!_runner) {
          var go = new GameObject("ASync runner");
          Object.DontDestroyOnLoad(go);
          _runner = go.AddComponent<ASyncRunner>();
        }
        return _runner;
      }
    }

    public static Coroutine WithDelay(float seconds, Action action) => WithDelay(seconds, runner, action);

    /// <summary>
    /// The coroutine belongs to behaviour, so Unity stops it when that object is destroyed or
    /// deactivated.
    /// </summary>
    public static Coroutine WithDelay(float seconds, MonoBehaviour behaviour, Action action) =>
      behaviour.StartCoroutine(delayed(seconds, action));

    public static Coroutine EveryFrame(Func<bool> f) => EveryFrame(runner, f);

    /// <summary>Calls f once a frame while it returns true.</summary>
    public static Coroutine EveryFrame(MonoBehaviour behaviour, Func<bool> f) => behaviour.StartCoroutine(everyFrame(f));

    public static void StopCoroutine(Coroutine coroutine) => runner.StopCoroutine(coroutine);

    static IEnumerator delayed(float seconds, Action action) {
      // WaitForSeconds uses scaled time, so a time scale of 0 holds the action back.
      yield return new WaitForSeconds(seconds);
      action();
    }

    static IEnumerator everyFrame(Func<bool> f) {
      while (f()) yield return null;
    }
  }

  public class ASyncRunner : MonoBehaviour {}
}
