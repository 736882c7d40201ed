using Assets.Code.Screens;
using UnityEngine;

namespace Assets.Code.GamePlugins {
  /// <summary>
  /// A world's gameplay add-on on its WorldBinding object, set up once per level after the rest.
  /// </summary>
  public abstract class BaseGamePlugin : MonoBehaviour {
    public abstract void init(WorldBinding world, PlayScreen playScreen, BaseCar car);
  }
}
