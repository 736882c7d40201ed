/*
 * Pairs a sprite with a sound so both can be set in the Unity inspector.
 */
using System;
using Assets.Code.Sounds;
using UnityEngine;

namespace Assets.Code {
  [Serializable]
  public class HitSoundData {
    public Sprite sprite;
    public SoundInfo sound;
  }
}
