/*
 * Base play-screen UI that turns left and right tilt input, from the arrow keys or on-screen hold
 * buttons, into a car input each physics step. It also shows the tilt buttons and tints them from
 * the game config. Subclasses override init, handleBack and completedLevel, whose defaults do
 * nothing or report back as unhandled.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine.UI;
using Assets.Code.Sounds;
using UnityEngine;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using Assets.Code.Configuration;

namespace Assets.Code.Screens.PlayUI {
  public class PlayUI : MonoBehaviour {
    [SerializeField] UIDownUp leftTilt, rightTilt;
    [SerializeField] Image leftTiltImage, rigthTiltImage;

    public virtual PlayScreen.CarInput fixedUpdateControls() {
      // Right subtracts and left adds, so holding only right gives -1 and holding both gives 0.
      var accelerateRight = 0f;
      if (tiltRightTouching()) accelerateRight--;
      if (tiltLeftTouching()) accelerateRight++;
      return new PlayScreen.CarInput(false, false, accelerateRight);
    }

    public virtual void init(GameConfigBase gameCfg, WorldBinding selectedWorld) {
      // Runs only when the config implements IConfigWithTilt; otherwise the buttons keep their
      // scene state.
      foreach (var tiltCfg in F.opt(gameCfg as IConfigWithTilt)) {
        var cfg = tiltCfg.tiltControlSettings;
        leftTilt.gameObject.SetActive(cfg.enabled);
        rightTilt.gameObject.SetActive(cfg.enabled);
        leftTiltImage.color = selectedWorld.worldButtonLockEffectColor;
        rigthTiltImage.color = selectedWorld.worldButtonLockEffectColor;
      }
    }

    public virtual bool handleBack() { return false; }

    public virtual void completedLevel(float totalTime) {}

    bool tiltLeftTouching() {
      return Input.GetKey(KeyCode.LeftArrow) || leftTilt.isDown;
    }
    bool tiltRightTouching() {
      return Input.GetKey(KeyCode.RightArrow) || rightTilt.isDown;
    }
  }
}
