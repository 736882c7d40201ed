using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// A full-screen overlay: while its object is active, its raycast-target graphic takes the UI
  /// clicks meant for what lies beneath.
  /// </summary>
  public class UIEventsHack : MonoBehaviour {}
}
