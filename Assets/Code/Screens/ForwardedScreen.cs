namespace Assets.Code.Screens {
  /// <summary>
  /// A screen whose UI clicks are forwarded as screen events.
  /// </summary>
  public abstract class ForwardedScreen : Screen {
    // The live instance that serves this slot.
    public Screen currentScreen => this;
  }
}
