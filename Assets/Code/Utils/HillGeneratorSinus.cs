/*
 * Supplies a hill curve as the sum of enabled terms. Each term is a sine wave times Perlin noise,
 * both recentred around one and scaled by totalMult.
 */
using System;
using UnityEngine;

namespace Assets.Code.Utils {
  public class HillGeneratorSinus : HillGeneratorBase {
    [Serializable]
    public struct SinusData {
      public float sinScale;
      public float sinMult;
      public float perlinScale;
      public float perlinY;
      public float perlinMult;
      public float totalMult;
      public bool enabled;
    }

    public SinusData [] vars;

    public override double hillFunction(double x) {
      double f = 0;
      int i = 0;
      while (i < vars.Length) {
        if (vars[i].enabled) {
          f += (System.Math.Sin(x * vars[i].sinScale) * vars[i].sinMult + 1)
          * ((Mathf.PerlinNoise((float)x * vars[i].perlinScale, vars[i].perlinY) - 0.5f) * vars[i].perlinMult + 1)
          * vars[i].totalMult;
        }
        i++;
      }
      // Left of zero the curve rises steeply, by 20 per unit of x, so x -2 adds 40.
      if (x < 0) f += (-x) * 20;
      return f;
    }
  }
}
