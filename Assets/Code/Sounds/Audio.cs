using System;
using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>
  /// A one-shot sound: a clip and its volume.
  /// </summary>
  [Serializable]
  public class Audio {
    public AudioClip clip;
    public float volume = 1f;
  }
}
