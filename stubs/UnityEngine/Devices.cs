// Stand-in for the Unity engine's Camera, Input (fed by the host), AudioSource/AudioClip (print what plays), AnimationCurve.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public enum TransparencySortMode { Default, Perspective, Orthographic }

  public class Camera : Behaviour {
    public static Camera main => GameObject.scene().Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
      .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
    public float orthographicSize { get; set; } = 5;
    public float farClipPlane { get; set; } = 1000;
    public TransparencySortMode transparencySortMode { get; set; }
  }

  public enum KeyCode {
    Escape = 27, Space = 32, A = 97, F = 102,
    UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
  }

  public static class Input {
    static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
    static readonly Dictionary<KeyCode, int> downAt = new Dictionary<KeyCode, int>(), upAt = new Dictionary<KeyCode, int>();
    internal static void reset() { held.Clear(); downAt.Clear(); upAt.Clear(); }
    // The host holds and lets go of keys (and mouse buttons as Mouse0..2); Down/Up read true during the next frame.
    public static void press(KeyCode key) { if (held.Add(key)) downAt[key] = Time.frameCount + 1; }
    public static void release(KeyCode key) { if (held.Remove(key)) upAt[key] = Time.frameCount + 1; }
    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => downAt.TryGetValue(key, out var f) && f == Time.frameCount;
    public static bool GetKeyUp(KeyCode key) => upAt.TryGetValue(key, out var f) && f == Time.frameCount;
    public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
  }

  public class AudioClip : Object {
    public float length { get; set; } = 1;
  }

  public class AudioSource : Behaviour {
    [NonSerialized] bool playing;
    [NonSerialized] float startedAt;
    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1;
    public float pitch { get; set; } = 1;
    public bool loop { get; set; }
    public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
    public bool isPlaying => playing && (loop || clip && Time.time < startedAt + clip.length / Math.Abs(pitch));
    public void Play() { playing = true; startedAt = Time.time; Console.WriteLine("sound: " + (clip ? clip.name : "")); }
    public void Stop() => playing = false;
    public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Console.WriteLine("sound: " + (clip ? clip.name : ""));
  }

  public struct Keyframe {
    public float time, value;
    public Keyframe(float time, float value) { this.time = time; this.value = value; }
  }

  // Linear between keys, held flat past the ends.
  [Serializable] public class AnimationCurve {
    public Keyframe[] keys;
    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
    public float Evaluate(float time) {
      if (keys.Length == 0) return 0;
      if (time <= keys[0].time) return keys[0].value;
      for (var i = 1; i < keys.Length; i++)
        if (time <= keys[i].time) {
          Keyframe a = keys[i - 1], b = keys[i];
          return a.value + (b.value - a.value) * Mathf.InverseLerp(a.time, b.time, time);
        }
      return keys[keys.Length - 1].value;
    }
  }
}

namespace UnityEngine.Audio {
  public class AudioMixerGroup : Object {}
}
