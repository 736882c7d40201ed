/*
 * Republishes Unity's OnMouseDown message, sent when the pointer is pressed over this object's
 * collider, as a stream other code can subscribe to.
 */
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Vendor.TLPLib.Components.Forwarders {
    public class OnMouseDownForwarder : MonoBehaviour {
        readonly Subject<Unit> _onMouseDown = new Subject<Unit>();
        public IObservable<Unit> onMouseDown { get { return _onMouseDown; } }

        void OnMouseDown() {
            _onMouseDown.push(F.unit);
        }
    }
}
