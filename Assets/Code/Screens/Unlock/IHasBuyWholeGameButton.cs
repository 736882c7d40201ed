namespace Assets.Code.Screens.Unlock {
  // A screen with a button that buys the whole game.
  public interface IHasBuyWholeGameButton {}
}
