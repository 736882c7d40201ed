using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// Sits on the root object "Level" of each level scene, beside its "Start Position" and "Finish".
  /// </summary>
  public class Level : MonoBehaviour {
    public WorldBindingLevelPart worldBindingLp;
    public bool useFinishDelay;
    public float finishDelaySeconds;
    /// <summary>
    /// The y of the level's lowest ground line.
    /// </summary>
    public float bottomLineZ;
  }
}
