using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens {
  public class PonyCustomizeScreen : Screen {
    public UIClickForwarder play;

    public void init(IRxVal<bool> unlockedAll, Future<LORVARELAds> ads, ITLPIAB iab) {}
  }
}
