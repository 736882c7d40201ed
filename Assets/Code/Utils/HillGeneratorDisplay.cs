/*
 * In the editor only, draws the generator's hill from x 0 to size as debug lines, resampling it
 * into a reused list on each Update.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Utils {
  [ExecuteInEditMode]
  public class HillGeneratorDisplay : MonoBehaviour {
    public HillGeneratorBase generator;
    public float size = 100.0f;
    public float spacing = 10.0f;
    List<Vector2> list = new List<Vector2>();

    public void Update() {
      if (Application.isPlaying == true) return;
      if (generator == null) return; 
      generator.generateSegment(list, 0, size, spacing);
      for (var i = 0; i < list.Count - 1; i++) {
        Debug.DrawLine(list[i], list[i+1]);
      }
    }
  }
}
