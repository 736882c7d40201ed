namespace Assets.Code.Screens.Coins {
  // A screen where something is bought with coins.
  public interface IHasBuyWithCoinsButton {}
}
