using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Components;

namespace Assets.Code.Screens.Unlock {
  /// <summary>
  /// An unlock screen whose watch-a-video option shows once ads exist.
  /// </summary>
  public class ItemUnlockScreenWithAds : Screen {
    public UIClickForwarder watchVideo;

    public void init(LORVARELAds ads) { watchVideo.gameObject.SetActive(true); }
  }
}
