// Stand-in for the Unity engine's Transform and RectTransform: hierarchy, local/world placement, UI rect sizes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public class Transform : Component, IEnumerable {
    [NonSerialized] Transform _parent;
    [NonSerialized] internal List<Transform> children = new List<Transform>();
    Vector3 lp, ls = Vector3.one;
    Quaternion lr = Quaternion.identity;

    public Vector3 localPosition { get => lp; set => lp = value; }
    public Quaternion localRotation { get => lr; set => lr = value; }
    public Vector3 localScale { get => ls; set => ls = value; }
    public Vector3 position {
      get => _parent == null ? lp : _parent.TransformPoint(lp);
      set => lp = _parent == null ? value : _parent.InverseTransformPoint(value);
    }
    public Quaternion rotation {
      get => _parent == null ? lr : _parent.rotation * lr;
      set => lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls);
    /// <summary>
    /// Both of these are read-only here, unlike Unity, where setting right or up rotates the
    /// transform.
    /// </summary>
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;

    public Vector3 TransformPoint(Vector3 p) {
      var q = lp + lr * Vector3.Scale(ls, p);
      return _parent == null ? q : _parent.TransformPoint(q);
    }
    public Vector3 InverseTransformPoint(Vector3 p) {
      var q = Quaternion.Inverse(lr) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - lp);
      return new Vector3(q.x / ls.x, q.y / ls.y, q.z / ls.z);
    }
    public void Rotate(Vector3 axis, float angle) => lr = lr * Quaternion.AngleAxis(angle, axis);

    public Transform parent { get => _parent; set => SetParent(value, true); }
    public Transform root => _parent == null ? this : _parent.root;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

    public void SetParent(Transform p, bool worldPositionStays = true) {
      if (p == _parent) return;
      Vector3 pos = position, scale = lossyScale;
      var rot = rotation;
      GameObject.changeActivity(gameObject, () => link(p));
      if (!worldPositionStays) return;
      position = pos; rotation = rot;
      var ps = p == null ? Vector3.one : p.lossyScale;
      ls = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
    }

    internal void link(Transform p) {
      _parent?.children.Remove(this);
      _parent = p;
      p?.children.Add(this);
    }

    internal void replaceBy(Transform t) {
      t.lp = lp; t.lr = lr; t.ls = ls; t._parent = _parent; t.children = children;
      if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = t;
      foreach (var c in children) c._parent = t;
      gameObject.components[0] = t;
      destroyed = true;
    }

    // A child at a path of names ("A/B"), inactive ones included.
    public Transform Find(string path) {
      var t = this;
      foreach (var n in path.Split('/')) if ((t = t.children.FirstOrDefault(c => c.name == n)) == null) return null;
      return t;
    }
  }

  // Anchors not stretched: rect size = sizeDelta. A real change of a rect's size sends OnRectTransformDimensionsChange.
  public class RectTransform : Transform {
    Vector2 _sizeDelta = new Vector2(100, 100), _anchorMin = new Vector2(.5f, .5f), _anchorMax = new Vector2(.5f, .5f);
    public Vector2 pivot = new Vector2(.5f, .5f);

    public Vector2 sizeDelta { get => _sizeDelta; set => resize(() => _sizeDelta = value); }
    public Vector2 anchorMin { get => _anchorMin; set => resize(() => _anchorMin = value); }
    public Vector2 anchorMax { get => _anchorMax; set => resize(() => _anchorMax = value); }
    public Rect rect {
      get {
        var size = parent is RectTransform p ? Vector2.Scale(p.rect.size, _anchorMax - _anchorMin) + _sizeDelta : _sizeDelta;
        return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
      }
    }
    public Vector2 anchoredPosition {
      get => (Vector2)localPosition - anchorPoint();
      set => localPosition = new Vector3(value.x + anchorPoint().x, value.y + anchorPoint().y, localPosition.z);
    }
    Vector2 anchorPoint() {
      if (!(parent is RectTransform p)) return Vector2.zero;
      var r = p.rect;
      return r.min + Vector2.Scale(r.size, _anchorMin + Vector2.Scale(_anchorMax - _anchorMin, pivot));
    }

    void resize(Action change) {
      var tree = GetComponentsInChildren<RectTransform>(true);
      var before = tree.Select(t => t.rect.size).ToArray();
      change();
      for (var i = 0; i < tree.Length; i++)
        if (tree[i].rect.size != before[i] && tree[i].gameObject.activeInHierarchy)
          foreach (var m in tree[i].GetComponents<MonoBehaviour>()) if (m.awoken) Engine.send(m, "OnRectTransformDimensionsChange");
    }
  }
}
