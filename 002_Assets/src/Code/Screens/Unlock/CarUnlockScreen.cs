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

    // Left once the car is bought, so back skips it.
    public override bool recordInHistory => false;
    int price => ((FKRsGameConfig) gameConfig).coins.lottery.additionalCarPrice;

    public void init(GameCoinsModel gameCoins) =>
      buyWithCoins.onClick.subscribe(_ => {
        if (!IHasBuyWithCoinsButton.pay(gameCoins, price, eventStream, world.analytics, "car_unlock", car.prefab.name)) return;
        car.unlockPermanently();
        eventStream.push(ScreenEventBackClicked.instance);
      });

    public void show(CarsSkinModel car) {
      this.car = car;
      title.text = car.prefab.name;
      coinPrice.text = price.ToString();
    }
  }
}
