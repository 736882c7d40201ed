using System;
using Assets.Code.Screens;
using UnityEngine;

namespace Assets.Code.Sounds {
  [Serializable]
  public class ContinuousSoundInfo {
    public AudioClip clip;
    public float volume = 1f;

    /// <summary>
    /// The curve at the distance from the listener (the current car, else the main camera) divided
    /// by maxDistance; 0 beyond maxDistance.
    /// </summary>
    public static float calculateVolume(Vector3 position, AnimationCurve distanceCurve, float maxDistance) {
      var listener = PlayScreen.carInstance
        .map(car => car.body.transform.position)
        .getOrElse(() => Camera.main.transform.position);
      var distance = (position - listener).magnitude;
      return distance > maxDistance ? 0f : distanceCurve.Evaluate(distance / maxDistance);
    }
  }
}
