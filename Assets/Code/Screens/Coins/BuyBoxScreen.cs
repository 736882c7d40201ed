using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using com.beltelor.LORVARELLib.Concurrent;
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Screens.Coins {
  /// <summary>
  /// Offers a prize box for coins; the buy button raises a box click, the close button goes back.
  /// </summary>
  public class BuyBoxScreen : Screen {
    public BuySupriseBoxBinding binding;

    protected override void init() {
      binding.boxPriceText.text = ((FKRsGameConfig) gameConfig).coins.lottery.boxPrice.ToString();
      binding.buyBoxButton.onClick.subscribe(_ => eventStream.push(ScreenEventBuyBoxClicked.instance));
      binding.closeButton.onClick.subscribe(_ => eventStream.push(ScreenEventBackClicked.instance));
    }

    /// <summary>
    /// The box grows from the position of `from`; the buttons and price show once it has landed.
    /// </summary>
    public void showAnimated(Transform from) {
      var box = binding.boxGameObject.transform;
      var target = box.position;
      box.position = from.position;
      box.localScale = Vector3.zero;
      binding.delayStuff.SetActive(false);
      box.DOScale(Vector3.one, .5f).OnComplete(() => {
        box.position = target;
        binding.delayStuff.SetActive(true);
        binding.glitterParticleSystem.gameObject.SetActive(true);
        binding.glitterParticleSystem.Play();
      }).Play();
    }

    public static Future<bool> notEnoughCoinsDialog(DialogFactory dialogFactory) =>
      dialogFactory.createYesNo("Not enough coins.\nBuy more?");

    public static Future<bool> notEnoughCoinsInfo(DialogFactory dialogFactory) =>
      dialogFactory.createShortInfo("Not enough coins.");
  }
}
