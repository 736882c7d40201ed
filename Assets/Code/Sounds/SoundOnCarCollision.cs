using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>
  /// The sound the car makes hitting this body; it wins over the sprite lookup.
  /// </summary>
  public class SoundOnCarCollision : MonoBehaviour {
    public SoundInfo sound;
  }
}
