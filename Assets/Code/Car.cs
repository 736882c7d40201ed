namespace Assets.Code {
  /// <summary>
  /// A player's car; its tuning (BaseCar's speeds and forces) may change while driving.
  /// </summary>
  public class Car : BaseCar {}
}
