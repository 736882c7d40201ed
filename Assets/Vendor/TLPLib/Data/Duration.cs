/*
 * Holds a span as whole milliseconds and converts in both directions: 1500 ms gives 1.5 seconds,
 * and 3.seconds() gives 3000 ms.
 */
namespace com.beltelor.LORVARELLib.Data {
  public struct Duration {
    public readonly int millis;

    public Duration(int millis) { this.millis = millis; }

    public float seconds => millis / 1000f;
  }

  public static class DurationExts {
    public static Duration seconds(this int v) => new Duration(v * 1000);
  }
}
