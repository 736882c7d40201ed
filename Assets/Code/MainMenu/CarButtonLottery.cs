namespace Assets.Code.MainMenu {
  /// <summary>The car button shown in an opened lottery box.</summary>
  public class CarButtonLottery : CarButton {}
}
