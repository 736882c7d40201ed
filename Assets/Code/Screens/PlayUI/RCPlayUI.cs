/*
 * Runs an RC car's turbo button. init snapshots the car's current speed settings. A click after
 * the cooldown has run out applies the turbo settings, enables any turbo particles and plays the
 * sound. After turboDuration it restores the snapshot and stops the particles. Update counts the
 * cooldown down each frame and fills the turbo image as it nears zero.
 */
using Assets.Code.Sounds;
using UnityEngine.UI;
using System;
using UnityEngine;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Screens.PlayUI {
  public class RCPlayUI : StandardPlayUI, IMB_Update {
    [Serializable]
    public class CarSpeedParameters {
      [SerializeField]
      float maxSpeed, wheelSpeed;
      [SerializeField]
      float wheelForce, forceRight, rotationForce;
      [SerializeField]
      Vector2 relativeForce;

      /// <summary>
      /// Copies the six tunable speed fields so apply can later write exactly those back.
      /// </summary>
      public CarSpeedParameters(Car car) {
        maxSpeed = car.maxSpeed;
        wheelSpeed = car.wheelSpeed;
        wheelForce = car.wheelForce;
        forceRight = car.forceRight;
        rotationForce = car.rotationForce;
        relativeForce = car.relativeForce;
      }

      public void apply(Car car) {
        car.maxSpeed = maxSpeed;
        car.wheelSpeed = wheelSpeed;
        car.wheelForce = wheelForce;
        car.forceRight = forceRight;
        car.rotationForce = rotationForce;
        car.relativeForce = relativeForce;
      }
    }

    [SerializeField]
    UIClickForwarder turbo;
    [SerializeField]
    CarSpeedParameters turboParameters;
    [SerializeField]
    float turboDuration, turboCooldown;
    [SerializeField]
    Image turboImage;
    [SerializeField]
    SoundInfo turboSound;

    /// <summary>
    /// Starts at zero, so turbo is available at once; Update keeps lowering it below zero.
    /// </summary>
    float cooldownLeft = 0;

    public void init(Car car) {
      // Taken once at init, so every turbo ends by restoring these values, not whatever the car
      // had just before the click.
      var initialParameters = new CarSpeedParameters(car);
      var rcParticlesOpt = F.opt(car.carSprites.GetComponent<RCTurboParticles>());

      turbo.onClick.subscribe(delegate {
        if (cooldownLeft <= 0) {
          cooldownLeft = turboCooldown;
          turboParameters.apply(car);

          foreach (var rcParticles in rcParticlesOpt) {
            rcParticles.setEmission(true);
          }

          if (turboSound) turboSound.play();

          ASync.WithDelay(turboDuration, this, () => {
            initialParameters.apply(car);

            foreach (var rcParticles in rcParticlesOpt) {
              rcParticles.setEmission(false);
            }
          });
        }
      });
    }

    public void Update() {
      cooldownLeft -= Time.deltaTime;
      // With a cooldown of 10 and 5 left, the fill is 0.5; at zero or below it clamps to 1.
      turboImage.fillAmount = Mathf.InverseLerp(turboCooldown, 0, cooldownLeft);
    }
  }
}
