// The coins' part of the FKR main scene: two coin packs, the lottery boxes' open buttons, the prize box after a win,
// the buy-with-coins buttons, the car unlock screen, and labels.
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
    /// <summary>
    /// The lottery boxes come from DataForGameTypeFKR, so any other game data fails the cast.
    /// </summary>
    static void coins(ScreensBinding binding, Loader loader, Transform root) {
      var shop = (BuyCoinsScreen) wire(loader.buyCoinsScreen);
      // Two packs whose SKU follows the coin count, e.g. 1000 coins sell as coins_1000.
      shop.packs = new[] { 1000, 5000 }.Select(n => new BuyCoinsScreen.Pack { item = { sku = "coins_" + n }, coins = n }).ToArray();
      // One button per pack, named Pack1000 and Pack5000, the names the label paths below use.
      shop.binding.buyCoinsButtons = shop.packs.Select(p => (BuyCoinsButton) wire(add<BuyCoinsButton>("Pack" + p.coins, shop.binding.transform))).ToList();
      shop.transfer.gameObject.SetActive(false);
      foreach (var b in ((DataForGameTypeFKR) loader.gameData).currencyModule.lotteryScreen.boxes)
        b.box = button("Box", b.transform, "Open").gameObject;
      // The prize box goes under the level finished screen and is handed to that screen's
      // winningsBox and box fields.
      var prize = (WinningsBox) wire(add<WinningsBox>("WinningsBox", binding.levelFinished.transform));
      set(binding.levelFinished, "winningsBox", prize);
      set(binding.levelFinished, "box", prize.box);
      // Gives BoxOpenCoins a Text so the label loop below finds one on it.
      prize.boxOpenCoins.gameObject.AddComponent<Text>();
      prize.carButton.gameObject.SetActive(false);
      binding.worldUnlock.buyWithCoins = button("BuyWithCoins", binding.worldUnlock.transform, "Buy with coins");
      binding.carUnlock = screen<CarUnlockScreen>("CarUnlock", root);
      binding.carUnlock.buyWithCoins = button("BuyWithCoins", binding.carUnlock.transform, "Buy with coins");
      wire(loader.gameCoinsView);
      wire(loader.buyBoxScreen);
      // Runs last, once every named object exists; a path that Find misses gives null and throws.
      foreach (var (path, text) in new[] {
        ("Coins/BuyCoins", "+"), ("BuyBox/Binding/BuyBoxButton", "Buy box"), ("BuyBox/Binding/CloseButton", "Close"),
        ("BuyCoins/Binding/CloseButton", "Close"), ("BuyCoins/Binding/Pack1000/Button", "Buy"), ("BuyCoins/Binding/Pack5000/Button", "Buy"),
        ("LevelFinished/WinningsBox/Box", "Open"), ("LevelFinished/WinningsBox/DoubleCoins", "Double with a video"),
        ("LevelFinished/WinningsBox/BoxOpenCoins", "Tap to bank")
      }) root.Find(path).GetComponent<Text>().text = text;
    }
  }
}
