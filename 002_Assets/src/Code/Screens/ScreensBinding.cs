using System.Collections.Generic;
using Assets.Code.Screens.Forwarded;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// The scene's screens and shared buttons. World buttons follow the order of the world models;
  /// car buttons show the selected world's cars, unlocked first.
  /// </summary>
  public class ScreensBinding : MonoBehaviour {
    public StartScreen start;
    public Screen worldSelect;
    public UIClickForwarder[] worldButtons;
    public Screen carSelect;
    public CarButton[] carButtons;
    public LevelSelectScreen levelSelect;
    public PlayScreen play;
    public LevelFinishedScreenBase levelFinished;
    public UIClickForwarder back;
    public UIClickForwarder settings;

    public IEnumerable<Screen> allScreens =>
      new Screen[] { start, worldSelect, carSelect, levelSelect, play, levelFinished };
  }
}
