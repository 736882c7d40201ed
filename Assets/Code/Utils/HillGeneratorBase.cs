/*
 * Samples a hill curve into point lists. Subclasses supply the curve by overriding hillFunction,
 * which here returns a flat zero, and scale stretches it along x and y.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace Assets.Code.Utils {
  public class HillGeneratorBase : MonoBehaviour {
    public Vector2 scale;
    private static int MAX_STEPS = 100000;

    public virtual void generateSegment(List<Vector2> points, double startX, double endX, double spacing) {
      points.Clear();
      var len = endX - startX;
      // A len smaller than spacing still takes one step, so len/steps never divides by zero.
      var steps = Mathf.Max(1, (int) (len / spacing));
      if (steps > MAX_STEPS) {
        Log.info("generateSegment: too many steps " + steps);
        steps = MAX_STEPS;
      }
      // Runs from i = -1 to steps + 1, adding one extra point beyond each end. For startX 0, endX
      // 100 and spacing 10, that gives 13 points from x -10 to 110.
      for (var i = -1; i <= steps + 1; i++) {
        var x = startX + len / steps * i;
        points.Add(new Vector2((float)x, (float)hillFunction(x / scale.x) * scale.y));
      }
    }

    public double hillFunctionScaled(double x) {
      return hillFunction(x / scale.x) * scale.y;
    }

    public virtual double hillFunction(double x) {
      return 0;
    }
  }
}
