using UnityEngine;

namespace Assets.Code.Health {
  /// <summary>
  /// The tank's gun: the muzzle (its right is the shot direction), the forces and the shell.
  /// </summary>
  public class CarProjectileBinding : MonoBehaviour {
    public Transform shotPosition;
    public float pushBackForce;
    public float fireForce;
    public Projectile projectilePrefab;
    public float projectileDecayTimer = 3f;
    /// <summary>
    /// The minimum seconds between shots.
    /// </summary>
    public float cooldown = 1f;
  }
}
