/*
 * Defines analytics events by the forms they can be converted to, and sends each event to Google
 * Analytics and Firebase in every form it supports. report tests each interface in turn rather
 * than as alternatives, so an event that implements several is sent several ways.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using Firebase.Analytics;

namespace com.beltelor.LORVARELGame.Analytics {
  public interface IAnalyticsEvent {}

  public interface IFirebaseEvent : IAnalyticsEvent {
    string eventName { get; }
    IDictionary<string, OneOf<string, long, double>> firebaseParams();
  }

  public interface IConvertableToGA : IAnalyticsEvent {}
  public interface IConvertableToGAEvent : IConvertableToGA { GAEvent toGA(); }
  public interface IConvertableToGAEvents : IConvertableToGA { IEnumerable<GAEvent> toGA(); }
  public interface IConvertableToGAAppView : IConvertableToGA { GAAppView toGA(); }
  public interface IConvertableToGATimings : IConvertableToGA { IEnumerable<GATiming> toGA(); }

  // Sends an event in every form it converts to: GA hits to Google Analytics, eventName with its params to Firebase.
  public class LORVARELAnalytics {
    public void report(IAnalyticsEvent evt, bool logDebug = true) {
      // Passing logDebug false skips the debug line even when debug logging is on.
      if (logDebug && Log.isDebug) Log.rdebug($"[Analytics] {evt.GetType().Name}");
      if (evt is IConvertableToGAEvent e) send(e.toGA());
      // Each event in the sequence becomes its own GA hit.
      if (evt is IConvertableToGAEvents es) foreach (var ev in es.toGA()) send(ev);
      if (evt is IConvertableToGAAppView v) GoogleAnalyticsV4.LogScreen(v.toGA().screenName);
      if (evt is IConvertableToGATimings ts)
        foreach (var t in ts.toGA()) GoogleAnalyticsV4.LogTiming(t.category, t.timeMs, t.variable, t.label);
      // Each param becomes the Firebase Parameter that matches the kind of value it holds: string,
      // long or double.
      if (evt is IFirebaseEvent f) FirebaseAnalytics.LogEvent(f.eventName, f.firebaseParams().Select(kv => kv.Value.fold(
        s => new Parameter(kv.Key, s), l => new Parameter(kv.Key, l), d => new Parameter(kv.Key, d)
      )).ToArray());
    }

    static void send(GAEvent e) => GoogleAnalyticsV4.LogEvent(e.category, e.action, e.label);
  }
}
