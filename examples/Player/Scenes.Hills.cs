// The hills world's part of a level scene: a sinus hill and the coins placed along it ahead of the camera.
using Assets.Code.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player {
  public static partial class Scenes {
    // The Desert levels are the hills world.
    static void hills() {
      if (!SceneManager.GetActiveScene().name.StartsWith("Desert")) return;
      var hill = add<HillGeneratorSinus>("Hills", null);
      hill.scale = new Vector2(10, 3);
      hill.vars = new[] { new HillGeneratorSinus.SinusData {
        sinScale = 1, sinMult = .5f, perlinScale = .5f, perlinY = .3f, perlinMult = .5f, totalMult = 1, enabled = true
      } };
      var coins = add<HillCoins>("HillCoins", null);
      coins.generator = hill;
      coins.coinPrefab = GameObject.prefab("Coin");
    }
  }
}
