/*
 * A 2D projectile whose image can be rotated without turning its body; if no image is set, its own
 * transform turns instead.
 */
using UnityEngine;

namespace Assets.Code.Health {
  public class Projectile : MonoBehaviour {
    public Rigidbody2D body;
    [SerializeField] Transform image;

    public void changeImageRotation(Quaternion rotation) {
      (image ? image : transform).rotation = rotation;
    }
  }
}
