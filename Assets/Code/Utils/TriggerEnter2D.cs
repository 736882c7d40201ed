using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Pushes the other collider of each trigger entered by this object's colliders or body.
  /// </summary>
  public class TriggerEnter2D : MonoBehaviour {
    readonly Subject<Collider2D> _triggerEnter = new Subject<Collider2D>();

    public IObservable<Collider2D> triggerEnter { get { return _triggerEnter; } }

    internal void OnTriggerEnter2D(Collider2D other) {
      _triggerEnter.push(other);
    }
  }
}
