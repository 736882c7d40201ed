using UnityEngine;

namespace Assets.Code.Models {
  /// <summary>Stars a player needs to unlock the car this sits on.</summary>
  public class CarUnlockCondition : MonoBehaviour {
    public int starCount;
  }
}
