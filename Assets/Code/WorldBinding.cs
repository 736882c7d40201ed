using System.Collections.Generic;
using Assets.Code.Models;
using com.beltelor.LORVARELGame;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A world's settings: its id, levels, cars, store item, camera and HUD. Its hook components
  /// (IOnLevelLoad, game plugins) sit on the same object.
  /// </summary>
  public class WorldBinding : MonoBehaviour {
    /// <summary>The world's id and pref-key namespace; the object's name when left empty.</summary>
    public string prefix;
    public bool advancedMode;
    public IAPItem iapData = new IAPItem();
    /// <summary>One entry per level, with its achievement goals (read in advanced worlds).</summary>
    public LevelAchievements[] levels = new LevelAchievements[0];
    public BaseCar carPrefab;
    public CarSprites[] cars = new CarSprites[0];
    /// <summary>Shared car skins fit this world when they share a type with it.</summary>
    public string[] spriteTypes = new string[0];

    public float initialCameraZoom = -10, cameraSpeedZoom, cameraY, cameraMoveChangeSpeed = 5,
      cameraZoomChangeSpeed = 2, cameraFarClip = 1000, carZ;
    public Screens.PlayUI.PlayUI playUIPrefab;
    public Sprite playIcon;
    public Color worldButtonLockEffectColor = Color.white;

    public int numberOfLevels { get; private set; }
    public IEnumerable<string> carSpriteTypes => spriteTypes;

    public void init() {
      if (string.IsNullOrEmpty(prefix)) prefix = name;
      numberOfLevels = levels.Length;
    }

    public LevelAchievements getAchievements(LevelId id) => levels[id.value];

    /// <summary>Used in pref keys, so it must never change.</summary>
    public string getLevelLabel(LevelNumber n) => prefix + "-" + n.value;
  }
}
