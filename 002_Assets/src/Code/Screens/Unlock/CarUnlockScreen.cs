namespace Assets.Code.Screens.Unlock {
  public class CarUnlockScreen : Screen {}
}
