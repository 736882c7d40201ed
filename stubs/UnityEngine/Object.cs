// Stand-in for the Unity engine's Object: names, instance ids, fake null, Instantiate (tree clone), Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050

namespace UnityEngine {
  public class Object {
    static int lastId;
    [NonSerialized] int id = ++lastId;
    [NonSerialized] internal bool destroyed;
    [NonSerialized] string _name = "";
    public virtual string name { get => _name; set => _name = value; }
    public HideFlags hideFlags { get; set; }
    public int GetInstanceID() => id;

    static bool alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
    public static implicit operator bool(Object o) => alive(o);
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !alive(a) && !alive(b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
    public override int GetHashCode() => id;
    public override string ToString() => $"{name} ({GetType().FullName})";

    public static T Instantiate<T>(T original) where T : Object => (T)clone(original, null, null);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
      (T)clone(original, position, rotation);

    public static void Destroy(Object obj) { if (alive(obj)) Engine.destroyQueue.Add(obj); }
    public static void DestroyImmediate(Object obj) { if (alive(obj)) Engine.destroyNow(obj); }
    /// <summary>
    /// Unlike Unity, which warns and does nothing when the target is not a root object or a
    /// component on one, this stub marks the root of the target's tree to be kept.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => GameObject.of(target).transform.root.gameObject.keep = true;
    public static T[] FindObjectsOfType<T>() where T : Object =>
      GameObject.scene().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

    // Unity's copy: the tree's objects and components, with their serialized fields (for the engine's own types every
    // field not [NonSerialized]); references into the copied tree point at the copies. Awake/OnEnable run on the copy.
    static Object clone(Object original, Vector3? position, Quaternion? rotation) {
      var src = original as GameObject ?? (original as Component)?.gameObject;
      // Unlike Unity, which throws for a null or destroyed original, this stub does not refuse a
      // destroyed one: src == null is true for it, so it falls through to the shallow member copy
      // below.
      if (src == null) {
        var c = (Object)original.MemberwiseClone();
        c.id = ++lastId; c.name = original.name + "(Clone)";
        return c;
      }
      var map = new Dictionary<Object, Object>();
      var root = cloneTree(src, map);
      foreach (var kv in map) if (kv.Key is Component) copyFields(kv.Key, kv.Value, map, 0);
      root.name = src.name + "(Clone)";
      var t = root.transform;
      t.position = position ?? src.transform.position;
      t.rotation = rotation ?? src.transform.rotation;
      foreach (var ct in t.GetComponentsInChildren<Transform>()) ct.gameObject.activated(true);
      return map[original];
    }

    static GameObject cloneTree(GameObject g, Dictionary<Object, Object> map) {
      var n = new GameObject(g.name, true) { activeSelfField = g.activeSelf, tag = g.tag, layer = g.layer };
      map[g] = n;
      foreach (var c in g.components) {
        var cc = (Component)Activator.CreateInstance(c.GetType(), true);
        cc.gameObject = n; n.components.Add(cc); map[c] = cc;
      }
      foreach (var ch in g.transform.children) cloneTree(ch.gameObject, map).transform.link(n.transform);
      return n;
    }

    static bool stub(Type t) => t.Assembly == typeof(Object).Assembly;
    static bool serializable(Type t) =>
      t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || stub(t) && t.IsValueType
      || t.IsArray && serializable(t.GetElementType())
      || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && serializable(t.GetGenericArguments()[0])
      || !t.IsGenericType && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t);

    static void copyFields(object src, object dst, Dictionary<Object, Object> map, int depth) {
      for (var t = dst.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(f.FieldType)
              && (stub(t) || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && serializable(f.FieldType)))
            f.SetValue(dst, copyValue(f.GetValue(src), map, depth));
    }

    static object copyValue(object v, Dictionary<Object, Object> map, int depth) {
      if (v == null || v is string || depth > 10) return v;
      if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
      var t = v.GetType();
      if (v is Array a) {
        var n = Array.CreateInstance(t.GetElementType(), a.Length);
        for (var i = 0; i < a.Length; i++) n.SetValue(copyValue(a.GetValue(i), map, depth + 1), i);
        return n;
      }
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
        var n = (IList)Activator.CreateInstance(t);
        foreach (var e in (IList)v) n.Add(copyValue(e, map, depth + 1));
        return n;
      }
      if (t.IsPrimitive || t.IsEnum || stub(t) && t.IsValueType || !serializable(t)) return v;
      var copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
        ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
      copyFields(v, copy, map, depth + 1);
      return copy;
    }
  }

  /// <summary>
  /// The stub defines only these two flags, and the shown code never reads hideFlags.
  /// </summary>
  [Flags] public enum HideFlags { None = 0, HideAndDontSave = 61 }

  public class Component : Object {
    [NonSerialized] internal GameObject _gameObject;
    public GameObject gameObject { get => _gameObject; internal set => _gameObject = value; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
  }

  public class Behaviour : Component {
    bool _enabled = true;
    public bool enabled {
      get => _enabled;
      set {
        if (_enabled == value) return;
        _enabled = value;
        if (this is MonoBehaviour m && m.awoken && gameObject.activeInHierarchy) Engine.send(m, value ? "OnEnable" : "OnDisable");
      }
    }
    public bool isActiveAndEnabled => enabled && gameObject && gameObject.activeInHierarchy;
  }

  public class MonoBehaviour : Behaviour {
    [NonSerialized] internal bool awoken, started;
    public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.start(this, routine);
    public void StopCoroutine(Coroutine routine) => routine?.stop();
    public void StopAllCoroutines() => Engine.routines.FindAll(c => c.owner == this).ForEach(c => c.stop());

    internal void wake() {
      if (!awoken) { awoken = true; Engine.send(this, "Awake"); }
      if (enabled && gameObject.activeInHierarchy) Engine.send(this, "OnEnable");
    }
  }
}
