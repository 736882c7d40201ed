namespace Assets.Code.Screens {
  // The adult check shown before purchases; the play screen pauses under it.
  public class ParentalGateScreen : Screen {}
}
