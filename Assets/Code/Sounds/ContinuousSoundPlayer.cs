/*
 * Plays one clip on a loop through an AudioSource. The source is added to this object the first
 * time it is needed, and play does nothing while sounds are disabled in Settings.
 */
using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>
  /// A looping sound on its own AudioSource. play is idempotent and stop is safe when silent.
  /// </summary>
  public class ContinuousSoundPlayer : MonoBehaviour {
    [SerializeField] ContinuousSoundInfo info = new ContinuousSoundInfo();

    AudioSource _source;

    AudioSource source {
      get {
        if (!_source) {
          _source = gameObject.AddComponent<AudioSource>();
          // The clip is read from info only here, so an init after the source exists changes the
          // volume scale but not the clip.
          _source.clip = info.clip;
          _source.loop = true;
        }
        return _source;
      }
    }

    public void init(ContinuousSoundInfo info, bool playNow) {
      this.info = info;
      if (playNow) play();
    }

    public void play() {
      playWithVolume(1f);
    }

    public void playWithVolume(float volume) {
      setVolume(volume);
      if (!source.isPlaying && Settings.soundsEnabled.value) source.Play();
    }

    public void setVolume(float volume) {
      // Scaled by the clip's own volume, so 0.5 with info.volume 0.8 gives 0.4.
      source.volume = volume * info.volume;
    }

    public void stop() {
      if (_source && _source.isPlaying) _source.Stop();
    }
  }
}
