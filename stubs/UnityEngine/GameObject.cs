// Stand-in for the Unity engine's GameObject: components, active state, tags, layers, Find, the scene's object list.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public sealed class GameObject : Object {
    internal static readonly List<GameObject> all = new List<GameObject>();
    internal readonly List<Component> components = new List<Component>();
    internal bool activeSelfField = true, keep, asset;
    /// <summary>
    /// Any string is taken as a tag here; in Unity, setting a tag that is not defined in the
    /// project throws.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    public int layer { get; set; }

    public GameObject(string name = "New Game Object", params Type[] components) : this(name, true) { init(components); }
    internal GameObject(string name, bool bare) { this.name = name; all.Add(this); }
    void init(Type[] types) {
      components.Add(types.Contains(typeof(RectTransform)) ? new RectTransform { gameObject = this } : new Transform { gameObject = this });
      foreach (var t in types) if (t != typeof(RectTransform)) AddComponent(t);
    }

    // A prefab: kept out of the scene (no messages, not found, never unloaded); Instantiate puts copies in the scene.
    public static GameObject prefab(string name, params Type[] components) {
      var g = new GameObject(name, true) { asset = true }; g.init(components); return g;
    }

    internal static GameObject of(Object o) => o as GameObject ?? ((Component)o).gameObject;
    internal bool inScene => !destroyed && !transform.root.gameObject.asset;
    internal static IEnumerable<GameObject> scene() => all.Where(g => g.inScene).ToArray();

    public GameObject gameObject => this;
    public Transform transform => (Transform)components[0];
    public bool activeSelf => activeSelfField;
    public bool activeInHierarchy => activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public bool CompareTag(string tag) => this.tag == tag;

    public void SetActive(bool value) {
      if (activeSelfField != value) changeActivity(this, () => activeSelfField = value);
    }

    internal static void changeActivity(GameObject g, Action change) {
      var tree = g.transform.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
      var before = tree.Select(o => o.activeInHierarchy).ToArray();
      change();
      for (var i = 0; i < tree.Length; i++) if (tree[i].activeInHierarchy != before[i]) tree[i].activated(!before[i]);
    }

    internal void activated(bool on) {
      if (!inScene) return;
      foreach (var c in components.ToArray())
        if (c is MonoBehaviour m) {
          if (on) m.wake();
          else if (m.awoken) {
            Engine.routines.FindAll(r => r.owner == m).ForEach(r => r.stop());
            if (m.enabled) Engine.send(m, "OnDisable");
          }
        }
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type) {
      var c = (Component)Activator.CreateInstance(type, true);
      c.gameObject = this;
      if (c is RectTransform r) { transform.replaceBy(r); return r; }
      components.Add(c);
      if (c is MonoBehaviour m && activeInHierarchy && inScene) m.wake();
      return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
      var r = new List<T>();
      void walk(GameObject g) {
        if (!includeInactive && !g.activeInHierarchy) return;
        r.AddRange(g.components.OfType<T>());
        foreach (var t in g.transform.children) walk(t.gameObject);
      }
      walk(this);
      return r.ToArray();
    }
    public T GetComponentInParent<T>() {
      for (var t = transform; t != null; t = t.parent)
        if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c) return c;
      return default;
    }

    public void SendMessage(string methodName) {
      foreach (var c in components.ToArray()) if (c is MonoBehaviour m) Engine.send(m, methodName);
    }

    // By name, or by path ("Screens/Start/Play"; a leading '/' starts at a root); active objects only.
    public static GameObject Find(string name) {
      var parts = name.TrimStart('/').Split('/');
      var rest = string.Join("/", parts.Skip(1));
      foreach (var g in scene())
        if (g.name == parts[0] && g.activeInHierarchy && (!name.StartsWith("/") || g.transform.parent == null)) {
          var t = rest == "" ? g.transform : g.transform.Find(rest);
          if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
      return null;
    }
  }
}
