using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// Base of every screen. The screens init part calls setup once, which then runs the init hook.
  /// </summary>
  public abstract class Screen : MonoBehaviour {
    protected Subject<ScreenEvent> eventStream;
    protected GameConfigBase gameConfig { get; private set; }
    public IRxVal<WorldModel> selectedWorld { get; private set; }
    protected WorldModel world => selectedWorld.value;
    // Added to the screen's analytics name, e.g. the level label on the play screen.
    public string nameSuffix { get; set; }

    public virtual bool recordInHistory => true;
    public virtual bool useBackground => true;

    public void setup(Subject<ScreenEvent> eventStream, GameConfigBase gameConfig, IRxVal<WorldModel> selectedWorld) {
      this.eventStream = eventStream;
      this.gameConfig = gameConfig;
      this.selectedWorld = selectedWorld;
      init();
    }

    protected virtual void init() {}

    /// <summary>
    /// Called when the controller switches to newScreen; true keeps this screen in history.
    /// </summary>
    public virtual bool disable(Screen newScreen) {
      disable();
      return recordInHistory;
    }

    protected void disable() { gameObject.SetActive(false); }

    /// <summary>
    /// True when the back press was consumed by the screen.
    /// </summary>
    public virtual bool handleBack() { return false; }
  }
}
