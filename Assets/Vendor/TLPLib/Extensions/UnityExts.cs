/*
 * Unity helpers for finding or adding components, setting layers down a hierarchy, subscribing to
 * UI clicks, cloning with a parent and placement, and copying vectors and colors with one part
 * changed.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class GameObjectExts {
    public static A EnsureComponent<A>(this GameObject go) where A : Component {
      var c = go.GetComponent<A>();
      // Adds a component only when none is found, so repeated calls return the same component.
      return c ? c : go.AddComponent<A>();
    }

    public static void setLayerRecursively(this GameObject go, int layer) {
      go.layer = layer;
      var t = go.transform;
      // Recurses depth-first through every child, inactive ones included.
      for (var i = 0; i < t.childCount; i++) t.GetChild(i).gameObject.setLayerRecursively(layer);
    }
  }

  public static class UIExts {
    /// <summary>
    /// Repeated calls share one forwarder on the object, since EnsureComponent adds it only once.
    /// </summary>
    public static IObservable<Unit> uiClick(this GameObject go) => go.EnsureComponent<UIClickForwarder>().onClick;
    public static IObservable<Unit> uiClick(this Component c) => c.gameObject.uiClick();
  }

  public static class ObjectExts {
    /// <summary>A copy of the prefab, placed under transform (keeping its local layout) when given.</summary>
    public static A clone<A>(
      this A prefab, Vector3? position = null, Quaternion? rotation = null, Transform transform = null
    ) where A : Object {
      var copy = Object.Instantiate(prefab);
      var t = copy is GameObject go ? go.transform : (copy as Component)?.transform;
      // Parenting comes first with worldPositionStays false, so any given position and rotation
      // then set the world placement on top of the parent's layout.
      if (transform) t.SetParent(transform, false);
      if (position.HasValue) t.position = position.Value;
      if (rotation.HasValue) t.rotation = rotation.Value;
      return copy;
    }
  }

  public static class VectorExts {
    public static Vector3 with3(
      this Vector3 v, Option<float> x = default, Option<float> y = default, Option<float> z = default
    ) => new Vector3(x.getOrElse(v.x), y.getOrElse(v.y), z.getOrElse(v.z));
  }

  public static class ColorExts {
    public static Color withAlpha(this Color color, float alpha) => new Color(color.r, color.g, color.b, alpha);
  }

  public static class SceneExts {
    /// <summary>Every A in the scene, on inactive objects too.</summary>
    public static IEnumerable<A> findObjectsOfTypeAll<A>(this Scene scene) where A : Component =>
      scene.GetRootGameObjects().SelectMany(go => go.GetComponentsInChildren<A>(true));
  }
}
