/*
 * Multipliers share one static list, and every activation or deactivation sets Time.timeScale to
 * the product of those active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Utilities {
  /// <summary>While active, multiplies Time.timeScale; the scale is the product of the active ones.</summary>
  public class TimeScaleMultiplier {
    static readonly List<TimeScaleMultiplier> actives = new List<TimeScaleMultiplier>();

    readonly float multiplier;
    bool _active;

    TimeScaleMultiplier(float multiplier) { this.multiplier = multiplier; }

    public static TimeScaleMultiplier a(float multiplier) => new TimeScaleMultiplier(multiplier);

    public bool active {
      get { return _active; }
      set {
        if (_active == value) return;
        _active = value;
        if (value) actives.Add(this); else actives.Remove(this);
        // Recomputed from scratch, so with none active the scale returns to 1; e.g. 0.5 and 2
        // active give 1.
        var scale = 1f;
        foreach (var m in actives) scale *= m.multiplier;
        Time.timeScale = scale;
      }
    }
  }
}
