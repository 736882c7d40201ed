using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace Assets.Code.Sounds {
  public static class AudioPlayer {
    public static void play(Audio audio) {
      playOnce(audio.clip, audio.volume);
    }

    /// <summary>
    /// Plays the clip on a new root object, which is destroyed when the clip ends. With sounds off
    /// the source is returned without playing.
    /// </summary>
    internal static AudioSource playOnce(AudioClip clip, float volume) {
      var go = new GameObject("Sound");
      var source = go.AddComponent<AudioSource>();
      source.clip = clip;
      source.volume = volume;
      if (Settings.soundsEnabled.value) source.Play();
      ASync.WithDelay(clip ? clip.length : 0f, () => Object.Destroy(go));
      return source;
    }
  }
}
