using UnityEngine;

namespace Assets.Code {
  /// <summary>A skin's own engine sound, playing while sounds are on.</summary>
  public class CarCustomAudio : MonoBehaviour {
    [SerializeField] AudioSource engine;

    public void fixedUpdate(bool soundEnabled) {
      if (soundEnabled && !engine.isPlaying) engine.Play();
      else if (!soundEnabled && engine.isPlaying) engine.Stop();
    }
  }
}
