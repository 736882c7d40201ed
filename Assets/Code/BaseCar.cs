using System.Collections.Generic;
using Assets.Code.Sounds;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code {
  /// <summary>
  /// A chassis body on wheels. The wheel motors push the body along its right while wheels touch
  /// the ground; the tilt turns it.
  /// </summary>
  public class BaseCar : MonoBehaviour {
    public Rigidbody2D body;
    [SerializeField] Rigidbody2D[] wheels = new Rigidbody2D[0];
    /// <summary>
    /// The default skin, replaced by addSprites.
    /// </summary>
    [SerializeField] CarSprites _carSprites;
    public bool disableCarAudio;

    public float maxSpeed = 20f;
    public float wheelSpeed = 1000f;
    public float wheelForce = 10f;
    public float forceRight;
    public float rotationForce = 10f;
    public Vector2 relativeForce;

    readonly Subject<Unit> _finishTrigger = new Subject<Unit>();
    readonly Subject<Collider2D> _carTrigger = new Subject<Collider2D>();
    readonly Subject<Collision2D> _collisions = new Subject<Collision2D>();
    readonly Subject<Option<Sprite>> _wheelTouch = new Subject<Option<Sprite>>();
    readonly Subject<Unit> _onFixedUpdate = new Subject<Unit>();

    readonly List<CarPart> wheelParts = new List<CarPart>();
    /// <summary>
    /// One entry per wheel contact, the latest last.
    /// </summary>
    readonly List<Collider2D> grounds = new List<Collider2D>();
    Sprite groundSprite;

    public CarSprites carSprites { get { return _carSprites; } }
    public bool wheelPositionsLocked { get; private set; } = true;
    public bool lost { get; private set; }

    public IObservable<Unit> finishTrigger { get { return _finishTrigger; } }
    public IObservable<Collider2D> carTrigger { get { return _carTrigger; } }
    public IObservable<Collision2D> collisions { get { return _collisions; } }
    public IObservable<Option<Sprite>> wheelTouch { get { return _wheelTouch; } }
    public IObservable<Unit> onFixedUpdate { get { return _onFixedUpdate; } }

    protected bool onGround { get { return grounds.Count > 0; } }

    public void addSprites(CarSprites sprites, AudioMixerGroup audioGroup) {
      if (_carSprites) Destroy(_carSprites.gameObject);
      _carSprites = Instantiate(sprites);
      _carSprites.transform.SetParent(body.transform, false);
      foreach (var source in _carSprites.GetComponentsInChildren<AudioSource>()) {
        source.outputAudioMixerGroup = audioGroup;
      }
    }

    /// <summary>
    /// Unlocks the wheels when playing (not a showcase) and starts listening to the body and wheels.
    /// </summary>
    public void init(bool playing) {
      wheelPositionsLocked = !playing;
      body.gameObject.AddComponent<CarPart>().car = this;
      foreach (var wheel in wheels) {
        var part = wheel.gameObject.AddComponent<CarPart>();
        part.car = this;
        part.wheel = true;
        wheelParts.Add(part);
      }
    }

    public virtual void updatePhysics(bool goForward, bool rotateBackward, float rotate) {
      if (!wheelPositionsLocked) {
        var right = (Vector2) body.transform.right;
        var velocity = body.velocity;
        var groundedWheels = 0;
        foreach (var part in wheelParts) if (part.contacts > 0) groundedWheels++;
        // The motors spin clockwise to drive right; the push comes from the wheels on the ground.
        foreach (var wheel in wheels) {
          if (goForward) wheel.angularVelocity = -wheelSpeed;
          else if (rotateBackward) wheel.angularVelocity = wheelSpeed;
        }
        // Gas pushes forward up to maxSpeed, and always while the car is still going backwards.
        if (goForward && (velocity.magnitude < maxSpeed || Vector2.Dot(velocity, right) < 0)) {
          body.AddForce(right * (forceRight + wheelForce * groundedWheels));
          body.AddRelativeForce(relativeForce);
        }
        // Back brakes while moving forward, then reverses up to maxSpeed.
        else if (rotateBackward && (velocity.magnitude < maxSpeed || Vector2.Dot(velocity, right) > 0)) {
          body.AddForce(-right * (wheelForce * groundedWheels));
        }
        body.AddTorque(rotate * rotationForce);
      }
      _onFixedUpdate.push(new Unit());
    }

    public float getCurrentSpeedRatio() {
      return Mathf.Clamp(body.velocity.magnitude / maxSpeed, 0f, 1f);
    }

    /// <summary>
    /// The chassis itself hit something (not a wheel).
    /// </summary>
    protected virtual void bodyHit() {}

    void triggerEnter(Collider2D other) {
      _carTrigger.push(other);
      if (other.CompareTag("Finish")) _finishTrigger.push(new Unit());
    }

    /// <summary>
    /// The body and wheels touching each other don't count, as in Unity's wheel joints.
    /// </summary>
    bool own(Collision2D collision) {
      return collision.collider.GetComponentInParent<BaseCar>() == this;
    }

    void collisionEnter(CarPart part, Collision2D collision) {
      if (own(collision)) return;
      _collisions.push(collision);
      if (part.wheel) {
        part.contacts++;
        grounds.Add(collision.collider);
        refreshGround();
      }
      else {
        // A hit on the chassis while it is upside down wrecks the car.
        if (body.transform.up.y < 0) lost = true;
        bodyHit();
      }
    }

    void collisionExit(CarPart part, Collision2D collision) {
      if (!part.wheel || !grounds.Remove(collision.collider)) return;
      part.contacts--;
      refreshGround();
    }

    /// <summary>
    /// Emits only when the surface under the wheels changes: the sprite of the latest ground still
    /// touched, or None in the air.
    /// </summary>
    void refreshGround() {
      var sprite = onGround ? spriteOf(grounds[grounds.Count - 1]) : null;
      if (sprite == groundSprite) return;
      groundSprite = sprite;
      _wheelTouch.push(F.opt(sprite));
    }

    static Sprite spriteOf(Collider2D ground) {
      var spriteRenderer = ground.GetComponent<SpriteRenderer>();
      if (spriteRenderer && spriteRenderer.sprite) return spriteRenderer.sprite;
      var reference = ground.GetComponent<SpriteSoundReference>();
      return reference ? reference.sprite : null;
    }

    /// <summary>
    /// Added at init to the body and each wheel; hands their messages to the car.
    /// </summary>
    class CarPart : MonoBehaviour {
      public BaseCar car;
      public bool wheel;
      public int contacts;

      internal void OnTriggerEnter2D(Collider2D other) { car.triggerEnter(other); }
      internal void OnCollisionEnter2D(Collision2D collision) { car.collisionEnter(this, collision); }
      internal void OnCollisionExit2D(Collision2D collision) { car.collisionExit(this, collision); }
    }
  }
}
