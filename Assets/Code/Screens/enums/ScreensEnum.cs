using System;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Screens.enums {
  // The screens the config can name, spelled as the screens' object names.
  public enum ScreensEnum { Start, WorldSelect, CarSelect, LevelSelect, Play, LevelFinished }

  public static class ScreenEnum2 {
    public static Option<ScreensEnum> getEnumFromScreenName(string screenName) {
      ScreensEnum e;
      return Enum.TryParse(screenName, out e) && Enum.IsDefined(typeof(ScreensEnum), e) ? F.some(e) : F.none<ScreensEnum>();
    }
  }
}
