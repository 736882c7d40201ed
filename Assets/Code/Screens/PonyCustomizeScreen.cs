/*
 * Hides every item lock and the buy button while unlockedAll is true and shows them while it is
 * false. This runs again each time the value changes, so the screen always matches the current
 * unlock state.
 */
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  public class PonyCustomizeScreen : Screen {
    public UIClickForwarder play, buy;
    // Each item's lock, shown until the whole game is unlocked.
    public GameObject[] itemLocks;
    public IAPItem wholeGame = new IAPItem();

    public void init(IRxVal<bool> unlockedAll, Future<LORVARELAds> ads, ITLPIAB iab) {
      unlockedAll.subscribe(open => {
        foreach (var l in itemLocks) l.SetActive(!open);
        buy.gameObject.SetActive(!open);
      });
    }
  }
}
