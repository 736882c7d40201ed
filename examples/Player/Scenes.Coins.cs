// The coins' part of the FKR main scene: labels on the box and shop buttons, two coin packs, the coin that flies,
// three lottery boxes, the prize box after a win, the buy-with-coins buttons and the car unlock screen.
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Currency;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Unlock;
using UnityEngine;
using UnityEngine.UI;

namespace Player {
  public static partial class Scenes {
    static void coins(ScreensBinding binding, Loader loader, Transform root) {
      label(wire(loader.gameCoinsView), "BuyCoins", "+");
      var box = (BuySupriseBoxBinding) wire(loader.buyBoxScreen.binding = add<BuySupriseBoxBinding>("Binding", loader.buyBoxScreen.transform));
      label(box, "BuyBoxButton", "Buy box");
      label(box, "CloseButton", "Close");
      var shop = loader.buyCoinsScreen;
      shop.binding = (BuyCoinsDialogBinding) wire(add<BuyCoinsDialogBinding>("Binding", shop.transform));
      label(shop.binding, "CloseButton", "Close");
      shop.packs = new[] { 1000, 5000 }.Select(n => new BuyCoinsScreen.Pack { item = { sku = "coins_" + n }, coins = n }).ToArray();
      shop.binding.buyCoinsButtons = new List<BuyCoinsButton>(shop.packs.Select(p => {
        var b = (BuyCoinsButton) wire(add<BuyCoinsButton>("Pack" + p.coins, shop.binding.transform));
        b.price.text = p.coins == 1000 ? "0.99" : "3.99";
        return label(b, "Button", "Buy");
      }));
      shop.transfer = (CoinTransferBinding) wire(add<CoinTransferBinding>("Transfer", shop.transform, false));
      foreach (var b in ((DataForGameTypeFKR) loader.gameData).currencyModule.lotteryScreen.boxes)
        b.box = button("Box", b.transform, "Open").gameObject;
      var won = binding.levelFinished;
      var prize = (WinningsBox) wire(add<WinningsBox>("WinningsBox", won.transform));
      set(won, "winningsBox", prize);
      set(won, "box", prize.box);
      label(prize, "Box", "Open");
      label(prize, "DoubleCoins", "Double with a video");
      prize.boxOpenCoins.gameObject.AddComponent<Text>().text = "Tap to bank";
      prize.carButton.gameObject.SetActive(false);
      binding.worldUnlock.buyWithCoins = button("BuyWithCoins", binding.worldUnlock.transform, "Buy with coins");
      binding.carUnlock = screen<CarUnlockScreen>("CarUnlock", root);
      binding.carUnlock.buyWithCoins = button("BuyWithCoins", binding.carUnlock.transform, "Buy with coins");
    }

    static T label<T>(T c, string child, string text) where T : Component {
      c.transform.Find(child).GetComponent<Text>().text = text;
      return c;
    }
  }
}
