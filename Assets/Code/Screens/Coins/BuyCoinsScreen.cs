using System;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace Assets.Code.Screens.Coins {
  /// <summary>
  /// The coin-pack shop; its close button goes back. A pack bought through the store adds its
  /// coins, which fly to the counter.
  /// </summary>
  public class BuyCoinsScreen : Screen {
    public BuyCoinsDialogBinding binding;
    public CoinTransferBinding transfer;
    // One per pack button: the product and the coins it gives.
    public Pack[] packs;

    [Serializable] public class Pack {
      public IAPItem item = new IAPItem();
      public int coins;
    }

    protected override void init() {
      binding.closeButton.onClick.subscribe(_ => eventStream.push(ScreenEventBackClicked.instance));
    }

    public void init(Action<PurchaseOrder, Action> purchase, GameCoinsModel gameCoins, GameCoinsView view) {
      for (var i = 0; i < packs.Length; i++) {
        var pack = packs[i];
        binding.buyCoinsButtons[i].amount.text = pack.coins.ToString();
        binding.buyCoinsButtons[i].button.onClick.subscribe(_ => purchase(pack.item.toPurchaseOrder, () => {
          gameCoins.coins += pack.coins;
          transfer.gameObject.SetActive(true);
          transfer.amount.text = "+" + pack.coins;
          new CoinTransferAnimation(transfer.transform, transfer.coinPrefab, () => view.iconPosition).spawnNewCoins(15, 2f);
          ASync.WithDelay(2f, () => transfer.gameObject.SetActive(false));
        }));
      }
    }

    // The shine turns while the coins fly.
    void Update() {
      if (transfer.gameObject.activeSelf) transfer.spinningShine.Rotate(new Vector3(0, 0, 1), Time.deltaTime * 15f);
    }
  }
}
