// Stand-in for Unity's UnityEvent and UnityAction: a plain list of listeners called in order.
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}
