using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// In the editor this rebuilds the terrain path every frame from hillFunction.
  /// </summary>
  [ExecuteInEditMode]
  public class HillGenerator : MonoBehaviour {
    public Vector2 scale = Vector2.one;
    public float size = 1.0f;
    public float steps = 10.0f;
    public Vector3[] vars;
    public GameObject coinPrefab;
    public float coinOffset = 0.0f;
    public float coinSpacing;
    public float coinInterval;
    public int coinCount;

    // Update is called once per frame
    public void Update() {
      // Runs only outside play mode, and needs a Ferr2DT_PathTerrain on the same object.
      if (Application.isPlaying == false) {
        var terrain = GetComponent<Ferr2DT_PathTerrain>();
        var path = terrain.Path;
        var list = new List<Vector2>();
        for (int i = 0; i <= steps; i++) {
          // Samples x from 0 up to size, in steps of size/steps.
          var x = size / steps * i;
          list.Add(new Vector2(x * scale.x, (float)hillFunction(x) * scale.y));
        }
        path.pathVerts = list;
        terrain.Build(false);
      }
    }

    /// <summary>
    /// Coins are placed only in play mode, and none where the coin settings would not move tmpX on
    /// (coinInterval plus coinCount times coinSpacing not above zero, as with their defaults).
    /// </summary>
    public void Start() {
      if (Application.isPlaying == false || coinInterval + coinCount * coinSpacing <= 0) return;
      float tmpX = 0.0f;
      while (tmpX < size * scale.x) {
        tmpX += coinInterval;
        for (int i = 0; i < coinCount; i++) {
          // Dividing by scale.x puts the world x back into the unscaled space that hillFunction
          // uses.
          putCoin(new Vector2(tmpX, (float)hillFunction(tmpX / scale.x) * scale.y + coinOffset));
          tmpX += coinSpacing;
        }
      }
    }

    private void putCoin(Vector2 pos) {
      var g = Instantiate(coinPrefab);
      g.transform.position = pos;
    }

    public double hillFunction(double x) {
      double f = 0;
      for (int i = 0; i < vars.Length; i++) {
        f += System.Math.Sin(x * vars[i].x)
        * Mathf.PerlinNoise((float)x, vars[i].y)
        * vars[i].z;
      }
      return f;
    }
  }
}
