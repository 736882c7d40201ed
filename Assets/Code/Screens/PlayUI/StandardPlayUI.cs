using Assets.Code.Configuration;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// The go button drives forward; the tilt buttons come from PlayUI.
  /// </summary>
  public class StandardPlayUI : PlayUI {
    public Image goButtonImage;
    [SerializeField] UIDownUp goButton;
    [SerializeField] Transform controls;
    [SerializeField] float moveUpBy = 100f;

    /// <summary>
    /// The controls move up by moveUpBy while moveGUIUp is true, e.g. while a bottom banner shows.
    /// </summary>
    public void init(GameConfigBase gameCfg, WorldBinding selectedWorld, IRxVal<bool> moveGUIUp) {
      base.init(gameCfg, selectedWorld);
      var downPosition = controls.localPosition;
      moveGUIUp.subscribe(up => {
        // The UI is destroyed with its level while moveGUIUp lives on.
        if (controls) controls.localPosition = downPosition + new Vector3(0, up ? moveUpBy : 0, 0);
      });
    }

    public override PlayScreen.CarInput fixedUpdateControls() {
      return new PlayScreen.CarInput(goButton.isDown, false, base.fixedUpdateControls().tilt);
    }
  }
}
