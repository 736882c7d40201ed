using UnityEngine;

namespace Assets.Code.Utils {
  public static class TestingShortcuts {
    /// <summary>
    /// Keyboard cheats work in the editor and in development builds.
    /// </summary>
    public static bool enabled {
      get { return Application.isEditor || Debug.isDebugBuild; }
    }
  }
}
