using UnityEngine;

namespace Assets.Code.GameType {
  // The prefabs one game type needs beside the shared screens.
  public class DataForGameType : MonoBehaviour {}
}
