/*
 * Pairs a sprite with a continuous sound so both can be set in the Unity inspector.
 */
using System;
using Assets.Code.Sounds;
using UnityEngine;

namespace Assets.Code {
  [Serializable]
  public class DriveSoundData {
    public Sprite sprite;
    public ContinuousSoundInfo sound;
  }
}
