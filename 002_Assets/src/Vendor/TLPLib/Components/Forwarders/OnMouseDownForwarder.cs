using com.beltelor.TLPLib.Attributes;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using EventType = com.beltelor.TLPLib.Logger.EventType;

namespace Assets.Vendor.TLPLib.Components.Forwarders {
    /// <summary>
    /// Exposes Unity's OnMouseDown message as an observable; it needs a collider on the object to
    /// fire.
    /// </summary>
    public class OnMouseDownForwarder : MonoBehaviour {
        readonly Subject<Unit> _onMouseDown = new Subject<Unit>();
        public IObservable<Unit> onMouseDown { get { return _onMouseDown; } }

        void OnMouseDown() {
            _onMouseDown.push(F.unit);
        }
    }
}
