using System.Collections.Generic;
using System.Linq;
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
    // One per car button, shown while its car is locked.
    public GameObject[] carLocks;
    public LevelSelectScreen levelSelect;
    public PlayScreen play;
    public LevelFinishedScreenBase levelFinished;
    public UIClickForwarder back;
    public UIClickForwarder settings;
    public Unlock.ItemUnlockScreenWithAds worldUnlock;
    // FKR: a locked car's unlock for coins; without it a locked car only tells so.
    public Unlock.CarUnlockScreen carUnlock;

    public IEnumerable<Screen> allScreens =>
      new Screen[] { start, worldSelect, carSelect, levelSelect, play, levelFinished, worldUnlock, carUnlock }.Where(s => s);
  }
}
