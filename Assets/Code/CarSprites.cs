using com.beltelor.LORVARELGame;
using UnityEngine;

namespace Assets.Code {
  /// <summary>A car skin prefab: its sprites, store item, icon placement and optional engine audio.</summary>
  public class CarSprites : MonoBehaviour {
    public IAPItem iapData = new IAPItem();
    /// <summary>The skin's types; a world takes shared skins that share one with it.</summary>
    public string[] types = new string[0];
    public Vector2 iconOffset;
    public float iconScaleFactor = 1;
    /// <summary>Null when the skin uses the shared engine loop.</summary>
    public CarCustomAudio customAudio;
  }
}
