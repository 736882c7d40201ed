/*
 * Turns pointer callbacks from the event system into observables. For UIDownUp, they become a flag
 * telling whether the object is held.
 */
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components {
  public class UIClickForwarder : MonoBehaviour, IPointerClickHandler {
    readonly Subject<Unit> _onClick = new Subject<Unit>();
    public IObservable<Unit> onClick => _onClick;

    /// <summary>
    /// Each click pushes one value that carries no data.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) => _onClick.push(F.unit);
  }

  /// <summary>
  /// Pushes separately on press and on release, so subscribers can pair the two.
  /// </summary>
  public class UIDownUpForwarder : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    readonly Subject<Unit> _onDown = new Subject<Unit>(), _onUp = new Subject<Unit>();
    public IObservable<Unit> onDown => _onDown;
    public IObservable<Unit> onUp => _onUp;

    public void OnPointerDown(PointerEventData eventData) => _onDown.push(F.unit);
    public void OnPointerUp(PointerEventData eventData) => _onUp.push(F.unit);
  }

  /// <summary>Tells whether a pointer is held down on this object.</summary>
  public class UIDownUp : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    /// <summary>
    /// This state is polled, not pushed: AdvancedPlayUI reads it on every physics step.
    /// </summary>
    public bool isDown { get; private set; }

    public void OnPointerDown(PointerEventData eventData) => isDown = true;
    public void OnPointerUp(PointerEventData eventData) => isDown = false;
  }
}
