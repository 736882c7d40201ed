using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Components;
using UnityEngine.UI;

namespace Assets.Code.Screens.Unlock {
  // A locked car, unlocked for good for the lottery's additional car price.
  public class CarUnlockScreen : Screen, IHasBuyWithCoinsButton {
    public UIClickForwarder buyWithCoins;
    public Text title, coinPrice;
    CarsSkinModel car;
    GameCoinsModel gameCoins;

    // Left once the car is bought, so back skips it.
    public override bool recordInHistory => false;
    int price => ((FKRsGameConfig) gameConfig).coins.lottery.additionalCarPrice;

    public void init(GameCoinsModel gameCoins) {
      this.gameCoins = gameCoins;
      buyWithCoins.onClick.subscribe(_ => {
        if (!IHasBuyWithCoinsButton.pay(gameCoins, price, eventStream, world.analytics, "car_unlock", car.prefab.name)) return;
        car.unlockPermanently();
        eventStream.push(ScreenEventBackClicked.instance);
      });
    }

    // False where the game has no coins.
    public bool show(CarsSkinModel car) {
      if (gameCoins == null) return false;
      this.car = car;
      title.text = car.prefab.name;
      coinPrice.text = price.ToString();
      return true;
    }
  }
}
