/*
 * Drives a tank car's fire button. On a click after the cooldown expires, it pushes the car back
 * against the shot direction. It then spawns a projectile at the shot point and launches it
 * forward. After its decay timer, the projectile is replaced by smoke.
 */
using Assets.Code.Health;
using UnityEngine;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  class TankPlayUI : StandardPlayUI, IMB_Update {
    [SerializeField]
    UIClickForwarder fireClick;
    [SerializeField]
    Image fireImage;

    /// <summary>
    /// Stays empty until init, so Update neither counts down nor touches the fill image before
    /// then.
    /// </summary>
    Option<float> fireCooldown = F.none<float>();
    float currentCooldown;

    public void init(BaseCar car) {
      var binding = car.GetComponentInChildren<CarProjectileBinding>();
      fireCooldown = F.some(binding.cooldown);
      fireClick.onClick.subscribe(delegate {
        if (currentCooldown <= 0) {
          currentCooldown = binding.cooldown;
          fireCannon(binding, car);
        }
      });
    }

    public void Update() {
      foreach (var maxCooldown in fireCooldown) {
        currentCooldown -= Time.deltaTime;
        fireImage.fillAmount = Mathf.InverseLerp(maxCooldown, 0, currentCooldown);
      }
    }

    public void fireCannon(CarProjectileBinding binding, BaseCar car) {
      var dir = binding.shotPosition.right;
      car.body.AddForce(-dir * binding.pushBackForce, ForceMode2D.Impulse);

      var projectile = Instantiate(binding.projectilePrefab);
      projectile.changeImageRotation(binding.shotPosition.rotation);

      ASync.WithDelay(binding.projectileDecayTimer, () => {
        // Skips the smoke if the projectile was already destroyed, since a destroyed Unity object
        // tests false.
        if(projectile) {
          WaterSplash.smoke(projectile.transform.position);
          Destroy(projectile.gameObject);
        }
      });

      projectile.transform.position = binding.shotPosition.position;
      projectile.body.AddForce(dir * binding.fireForce, ForceMode2D.Impulse);
    }
  }
}
