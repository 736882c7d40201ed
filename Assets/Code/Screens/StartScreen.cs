/*
 * A screen exposing its play button's clicks for subscribers.
 */
using com.beltelor.LORVARELLib.Components;

namespace Assets.Code.Screens {
  public class StartScreen : Screen {
    public UIClickForwarder play;
  }
}
