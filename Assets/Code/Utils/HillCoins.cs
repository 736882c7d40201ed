/*
 * Spawns coin prefabs along a generator's scaled hill curve, in batches that stay ahead of the
 * main camera, laid out by interval, spacing and count.
 */
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace Assets.Code.Utils {
  public class HillCoins : MonoBehaviour {
    public HillGeneratorBase generator;
    public GameObject coinPrefab;
    public float interval = 100.0f;
    public float spacing = 10.0f;
    public float count = 10.0f;
    public float coinOffset = 10.0f;

    float lastGenerated = 0.0f;
    static float frameSize = 100.0f;

    public void Start() {

    }

    public void FixedUpdate() {
      var cam = Camera.main;
      if (cam == null) return;
      var camX = cam.transform.position.x;
      // A new batch is placed once the camera comes within frameSize of the last coin. With the
      // defaults, the first batch covers x 110 to 200, and the next one starts when the camera
      // passes x 100.
      if (camX > lastGenerated - frameSize) {
        var tmpX = lastGenerated;
        tmpX += interval;
        for (int i = 0; i < count; i++) {
          tmpX += spacing;
          putCoin(new Vector2(tmpX, (float)generator.hillFunctionScaled(tmpX) + coinOffset));
        }
        lastGenerated = tmpX;
      }
    }


    private void putCoin(Vector2 pos) {
      var g = Instantiate(coinPrefab);
      g.transform.position = pos;
    }
  }
}
