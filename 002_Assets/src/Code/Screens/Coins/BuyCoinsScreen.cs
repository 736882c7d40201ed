using Assets.Code.Currency;
using Assets.Code.Screens.Events;

namespace Assets.Code.Screens.Coins {
  /// <summary>
  /// The coin-pack shop; its close button goes back.
  /// </summary>
  public class BuyCoinsScreen : Screen {
    public BuyCoinsDialogBinding binding;

    protected override void init() {
      binding.closeButton.onClick.subscribe(_ => eventStream.push(ScreenEventBackClicked.instance));
    }
  }
}
