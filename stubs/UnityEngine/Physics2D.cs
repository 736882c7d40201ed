// Stand-in for the Unity engine's 2D physics: bodies integrate velocity (no solver, no gravity); contacts from bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public enum ForceMode2D { Force, Impulse }
  public enum RigidbodyType2D { Dynamic, Kinematic, Static }
  public enum RigidbodyInterpolation2D { None, Interpolate }

  public class Rigidbody2D : Component {
    [NonSerialized] Vector2 force;
    [NonSerialized] float torque;
    public Vector2 velocity { get; set; }
    public float angularVelocity { get; set; }
    /// <summary>
    /// gravityScale is stored but never applied by step, unlike Unity, where it scales gravity for
    /// dynamic bodies.
    /// </summary>
    public float mass { get; set; } = 1;
    public float gravityScale { get; set; } = 1;
    public RigidbodyType2D bodyType { get; set; }
    public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
    public RigidbodyInterpolation2D interpolation { get; set; }
    public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
    public float rotation { get => transform.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
      if (mode == ForceMode2D.Impulse) velocity += force / mass; else this.force += force;
    }
    public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) => AddForce(transform.rotation * relativeForce, mode);
    /// <summary>
    /// An impulse torque here divides by mass, unlike Unity, which divides by the body's rotational
    /// inertia.
    /// </summary>
    public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) {
      if (mode == ForceMode2D.Impulse) angularVelocity += torque / mass * Mathf.Rad2Deg; else this.torque += torque;
    }

    internal void step(float dt) {
      if (bodyType == RigidbodyType2D.Dynamic) { velocity += force / mass * dt; angularVelocity += torque / mass * Mathf.Rad2Deg * dt; }
      force = Vector2.zero; torque = 0;
      if (bodyType == RigidbodyType2D.Static) return;
      position += velocity * dt;
      if (angularVelocity != 0) rotation += angularVelocity * dt;
    }
  }

  public class PhysicsMaterial2D : Object {
    /// <summary>
    /// bounciness is stored but never read by Physics2D.step, so contacts never bounce, unlike
    /// Unity.
    /// </summary>
    public float bounciness { get; set; }
  }

  public class Collider2D : Behaviour {
    public bool isTrigger { get; set; }
    public Vector2 offset { get; set; }
    public PhysicsMaterial2D sharedMaterial { get; set; }
    public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    internal virtual Vector2[] shape => new[] { offset };
    public virtual Bounds bounds {
      get {
        var ps = shape.Select(p => transform.TransformPoint(p)).ToArray();
        var b = new Bounds(ps[0], Vector3.zero);
        foreach (var p in ps) b.Encapsulate(p);
        return b;
      }
    }
  }

  public class BoxCollider2D : Collider2D {
    public Vector2 size { get; set; } = Vector2.one;
    internal override Vector2[] shape {
      get { var e = size / 2; return new[] { offset - e, offset + e, offset + new Vector2(e.x, -e.y), offset + new Vector2(-e.x, e.y) }; }
    }
  }

  // What a receiver of OnCollisionEnter2D gets: the other collider and body, and the velocity of this one against it.
  public class Collision2D {
    public Collider2D collider { get; internal set; }
    public Collider2D otherCollider { get; internal set; }
    public Rigidbody2D rigidbody => collider.attachedRigidbody;
    public GameObject gameObject => rigidbody ? rigidbody.gameObject : collider.gameObject;
    public Vector2 relativeVelocity { get; internal set; }
  }

  public static class Physics2D {
    internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

    internal static void step(float dt) {
      var scene = GameObject.scene().Where(g => g.activeInHierarchy).ToArray();
      foreach (var b in scene.SelectMany(g => g.GetComponents<Rigidbody2D>())) b.step(dt);
      var cs = scene.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToArray();
      var bounds = cs.Select(c => c.bounds).ToArray();
      var bodies = cs.Select(c => c.attachedRigidbody).ToArray();
      var now = new HashSet<(Collider2D, Collider2D)>();
      for (var i = 0; i < cs.Length; i++)
        for (var j = i + 1; j < cs.Length; j++) {
          Collider2D a = cs[i], b = cs[j];
          Rigidbody2D ra = bodies[i], rb = bodies[j];
          if (ra == rb || !overlap(bounds[i], bounds[j])) continue;
          var trigger = a.isTrigger || b.isTrigger;
          if (trigger ? !ra && !rb : !(ra && !ra.isKinematic || rb && !rb.isKinematic)) continue;
          now.Add((a, b));
          if (touching.Contains((a, b))) continue;
          contact(a, b, "Enter");
        }
      foreach (var (a, b) in touching) if (!now.Contains((a, b))) contact(a, b, "Exit");
      touching = now;
    }

    // 2D physics ignores z.
    static bool overlap(Bounds a, Bounds b) =>
      a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;

    static void contact(Collider2D a, Collider2D b, string phase) {
      if (a.isTrigger || b.isTrigger) {
        if (a) send(a, "OnTrigger" + phase + "2D", b);
        if (b) send(b, "OnTrigger" + phase + "2D", a);
        return;
      }
      Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
      Vector2 va = ra ? ra.velocity : Vector2.zero, vb = rb ? rb.velocity : Vector2.zero;
      if (a) send(a, "OnCollision" + phase + "2D", new Collision2D { collider = b, otherCollider = a, relativeVelocity = va - vb });
      if (b) send(b, "OnCollision" + phase + "2D", new Collision2D { collider = a, otherCollider = b, relativeVelocity = vb - va });
    }

    // To the collider's object and, if elsewhere, to its body's object.
    static void send(Collider2D c, string message, object arg) {
      var targets = new List<GameObject> { c.gameObject };
      var body = c.attachedRigidbody;
      if (body && body.gameObject != c.gameObject) targets.Add(body.gameObject);
      foreach (var g in targets) foreach (var m in g.GetComponents<MonoBehaviour>()) if (m.awoken) Engine.send(m, message, arg);
    }
  }
}
