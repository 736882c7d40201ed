using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code {
  public static class Settings {
    /// <summary>
    /// Starts from the saved value and writes every change back to the prefs.
    /// </summary>
    public static readonly RxRef<bool> soundsEnabled =
      PrefVal.player.boolean("sounds-enabled", true, true).toRxRef();
  }
}
