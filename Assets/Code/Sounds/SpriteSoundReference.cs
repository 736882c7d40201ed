using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>
  /// The sound-lookup key of an object without a SpriteRenderer, such as terrain.
  /// </summary>
  public class SpriteSoundReference : MonoBehaviour {
    public Sprite sprite;
  }
}
