using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>While enabled, pulses the scale around the one it had when enabled.</summary>
  public class SinusoidScale : MonoBehaviour {
    [SerializeField] float amplitude = 0.1f, period = 1f;

    Vector3 baseScale;
    float startTime;

    void OnEnable() {
      baseScale = transform.localScale;
      startTime = Time.time;
    }

    void Update() {
      var phase = (Time.time - startTime) / period * 2 * Mathf.PI;
      transform.localScale = baseScale * (1 + amplitude * Mathf.Sin(phase));
    }
  }
}
