using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace Assets.Code {
  public static class WaterSplash {
    const float LIFETIME = 2f;

    static ParticleSystem splashParticles;

    /// <summary>
    /// Remembers the world's effect prefab; it may be null, and then nothing is spawned.
    /// </summary>
    public static void initWorld(ParticleSystem splashParticles) {
      WaterSplash.splashParticles = splashParticles;
    }

    public static void smoke(Vector3 position) {
      if (!splashParticles) return;
      var effect = Object.Instantiate(splashParticles, position, Quaternion.identity);
      effect.Play();
      ASync.WithDelay(LIFETIME, () => {
        if (effect) Object.Destroy(effect.gameObject);
      });
    }
  }
}
