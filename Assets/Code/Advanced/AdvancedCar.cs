using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Advanced {
  /// <summary>
  /// Counts flips made in the air and keeps track of a run without crashes.
  /// </summary>
  public class AdvancedCar : Car {
    readonly RxRef<int> _backflips = new RxRef<int>(0);
    readonly RxRef<int> _frontflips = new RxRef<int>(0);
    readonly RxRef<bool> _perfectRun = new RxRef<bool>(true);

    bool counting;
    float lastAngle;
    /// <summary>
    /// Degrees turned since leaving the ground, counter-clockwise positive.
    /// </summary>
    float turned;

    public bool startedDriving { get; private set; }
    public IRxVal<int> backflips { get { return _backflips; } }
    public IRxVal<int> frontflips { get { return _frontflips; } }
    public IRxVal<bool> perfectRun { get { return _perfectRun; } }

    float angle { get { return body.transform.rotation.eulerAngles.z; } }

    public void initAdvanced(IRxVal<PlayScreen.PlayState> state) {
      lastAngle = angle;
      state.subscribe(s => counting = s == PlayScreen.PlayState.PLAYING);
      onFixedUpdate.subscribe(_ => countFlips());
    }

    public override void updatePhysics(bool goForward, bool rotateBackward, float rotate) {
      if (goForward || body.velocity.magnitude > 1f) startedDriving = true;
      base.updatePhysics(goForward, rotateBackward, rotate);
    }

    protected override void bodyHit() {
      if (counting) _perfectRun.value = false;
    }

    /// <summary>
    /// Facing right, a full turn counter-clockwise (nose up and over) is a backflip, clockwise a
    /// frontflip. Landing clears the partial turn.
    /// </summary>
    void countFlips() {
      var current = angle;
      // The step's change, wrapped into -180..180: 350 to 10 degrees gives +20.
      var delta = ((current - lastAngle) % 360f + 540f) % 360f - 180f;
      lastAngle = current;
      if (!counting || onGround) {
        turned = 0;
        return;
      }
      turned += delta;
      if (turned >= 360f) {
        turned -= 360f;
        _backflips.value++;
      }
      else if (turned <= -360f) {
        turned += 360f;
        _frontflips.value++;
      }
    }
  }
}
