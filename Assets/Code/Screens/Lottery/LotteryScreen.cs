using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Screens.Lottery {
  /// <summary>
  /// Prize boxes: play charges the box price and shows them closed. The first box opened is paid
  /// for; each further one costs the additional car price. An opened box shows a locked car, now
  /// unlocked for good; tapping that car goes back to the cars.
  /// </summary>
  public class LotteryScreen : Screen {
    public LotteryBoxBinding[] boxes;
    GameCoinsModel gameCoins;
    CoinsSettings.Lottery settings;

    public void init(GameCoinsModel gameCoins, GameCoinsView gameCoinsView, CoinsSettings.Lottery settings) {
      this.gameCoins = gameCoins;
      this.settings = settings;
      foreach (var b in boxes) {
        b.box.uiClick().subscribe(_ => open(b));
        b.carButton.gameObject.uiClick().subscribe(_ => eventStream.push(ScreenEventCarSelectClicked.instance));
      }
    }

    public void play() {
      gameCoins.coins -= settings.boxPrice;
      foreach (var b in boxes) {
        b.opened = false;
        b.box.SetActive(true);
        b.carButton.gameObject.SetActive(false);
        setEffectsActive(b, false);
        b.boxDoTween.DORestart();
        b.boxShake.DORestart();
      }
    }

    void open(LotteryBoxBinding b) {
      var locked = world.carsSkinModels.Where(c => !c.isUnlocked.value).ToArray();
      if (b.opened || locked.Length == 0) return;
      if (boxes.Any(o => o.opened) && !IHasBuyWithCoinsButton.pay(
        gameCoins, settings.additionalCarPrice, eventStream, world.analytics, "lottery", "additional_car"
      )) return;
      b.opened = true;
      b.boxShake.DOPause();
      b.box.SetActive(false);
      setEffectsActive(b, true);
      var car = locked[Random.Range(0, locked.Length)];
      car.unlockPermanently();
      b.carButton.setCar(car.prefab);
      b.carButton.gameObject.SetActive(true);
    }

    // An opened box's flash, bang and glitter play, as the prize box's do, until the boxes close again.
    static void setEffectsActive(LotteryBoxBinding b, bool value) {
      foreach (var p in new[] { b.openingFlash, b.openingFlashBang, b.glitter }) {
        p.gameObject.SetActive(value);
        if (value) p.Play(); else p.Stop();
      }
    }

    void Update() {
      foreach (var b in boxes) if (b.opened) b.spinningShine.Rotate(new Vector3(0, 0, 1), Time.deltaTime * 15f);
    }
  }
}
