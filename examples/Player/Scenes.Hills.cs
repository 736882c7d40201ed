// The hills world's part of a level scene: the hill ground as the editor saved it (a HillGenerator's terrain path,
// built in edit mode) with its coins along it, and a sinus hill with coins placed along it ahead of the camera; both
// copy the level's coin.
using Assets.Code.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player {
  public static partial class Scenes {
    // The Desert levels are the hills world.
    static void hills() {
      if (!SceneManager.GetActiveScene().name.StartsWith("Desert")) return;
      var coin = coinAt(GameObject.prefab("HillCoin").transform, 0);
      var ground = add<Ferr2DT_PathTerrain>("HillGround", null).gameObject.AddComponent<HillGenerator>();
      ground.scale = new Vector2(6, .5f);
      ground.size = 4;
      ground.steps = 8;
      ground.vars = new[] { new Vector3(3, .3f, 1) };
      ground.coinPrefab = coin;
      ground.coinInterval = 19;
      ground.coinSpacing = 2;
      ground.coinCount = 3;
      ground.coinOffset = 1;
      // The editor's pass: in edit mode the engine sends Update to the generator, which builds the terrain's path.
      Application.isPlaying = false;
      ground.gameObject.SendMessage("Update");
      Application.isPlaying = true;
      var hill = add<HillGeneratorSinus>("Hills", null);
      hill.scale = new Vector2(10, 3);
      hill.vars = new[] { new HillGeneratorSinus.SinusData {
        sinScale = 1, sinMult = .5f, perlinScale = .5f, perlinY = .3f, perlinMult = .5f, totalMult = 1, enabled = true
      } };
      var coins = add<HillCoins>("HillCoins", null);
      coins.generator = hill;
      coins.coinPrefab = coin;
    }
  }
}
