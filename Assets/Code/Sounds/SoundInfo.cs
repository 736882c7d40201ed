using UnityEngine;

namespace Assets.Code.Sounds {
  public class SoundInfo : MonoBehaviour {
    public AudioClip clip;
    public float volume = 1f;

    /// <summary>
    /// When set, the two fields below replace the collision throttle defaults (4 copies, 0.2 s).
    /// </summary>
    public bool customDelay;
    public int maxSimultaneousSounds = 4;
    public float delayBetweenSounds = 0.2f;

    public AudioSource play() {
      return AudioPlayer.playOnce(clip, volume);
    }
  }
}
