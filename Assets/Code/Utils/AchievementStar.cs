using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Marks a star pickup; PlayScreen counts it and removes this component.
  /// </summary>
  public class AchievementStar : MonoBehaviour {}
}
