/*
 * Names the UI actions that screens raise. Each action that carries no data is a class with one
 * shared instance, while a refill click carries which mode the refill uses.
 */
namespace Assets.Code.Screens.Events {
  /// <summary>
  /// A UI action that a screen raises and the screens init part handles.
  /// </summary>
  public abstract class ScreenEvent {}

  public class ScreenEventRestartClicked : ScreenEvent {
    /// <summary>
    /// The shared instance; the other data-free events below follow the same pattern.
    /// </summary>
    public static readonly ScreenEventRestartClicked instance = new ScreenEventRestartClicked();
  }

  public class ScreenEventNextLevelClicked : ScreenEvent {
    public static readonly ScreenEventNextLevelClicked instance = new ScreenEventNextLevelClicked();
  }

  public class ScreenEventHomeClicked : ScreenEvent {
    public static readonly ScreenEventHomeClicked instance = new ScreenEventHomeClicked();
  }

  public class ScreenEventCarSelectClicked : ScreenEvent {
    public static readonly ScreenEventCarSelectClicked instance = new ScreenEventCarSelectClicked();
  }

  // A screen's own close button: back to the previous screen.
  public class ScreenEventBackClicked : ScreenEvent {
    public static readonly ScreenEventBackClicked instance = new ScreenEventBackClicked();
  }

  public class ScreenEventBuyBoxClicked : ScreenEvent {
    public static readonly ScreenEventBuyBoxClicked instance = new ScreenEventBuyBoxClicked();
  }

  public class ScreenEventNeedMoreCoins : ScreenEvent {
    public static readonly ScreenEventNeedMoreCoins instance = new ScreenEventNeedMoreCoins();
  }

  public class ScreenEventRefillClicked : ScreenEvent {
    /// <summary>
    /// Free, Buy or WatchAd: the way the player asked for the refill.
    /// </summary>
    public enum Mode { Free, Buy, WatchAd }

    /// <summary>
    /// Set once in the constructor; the event carries no other data.
    /// </summary>
    public Mode mode { get; }

    public ScreenEventRefillClicked(Mode mode) { this.mode = mode; }

    /// <summary>
    /// Includes the mode, so Mode.Buy prints ScreenEventRefillClicked[Buy].
    /// </summary>
    public override string ToString() => $"{nameof(ScreenEventRefillClicked)}[{mode}]";
  }
}
