using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// Opens the offerwall and reports the click. It can show once an offerwall has given it its
  /// functions.
  /// </summary>
  public class OfferwallButton : MonoBehaviour {
    public bool ready { get; private set; }

    public void init(OfferwallFns fns, LORVARELAnalytics analytics) {
      ready = true;
      gameObject.uiClick().subscribe(_ => {
        analytics.report(new AE_UIButtonClick("Offerwall"));
        fns.show();
      });
    }
  }
}
