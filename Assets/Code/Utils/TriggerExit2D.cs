/*
 * Republishes Unity's 2D trigger-exit callback on this object as an observable stream of each
 * collider that left the trigger.
 */
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  public class TriggerExit2D : MonoBehaviour {
    readonly Subject<Collider2D> _triggerExit = new Subject<Collider2D>();

    public IObservable<Collider2D> triggerExit { get { return _triggerExit; } }

    internal void OnTriggerExit2D(Collider2D other) {
      _triggerExit.push(other);
    }
  }
}
