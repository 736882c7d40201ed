// Stand-in for Unity's EventSystems: UIBehaviour and the pointer handler interfaces the host's input calls with a PointerEventData.
namespace UnityEngine.EventSystems {
    public abstract class UIBehaviour : MonoBehaviour {
        protected UIBehaviour() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }

        protected virtual void OnEnable() { }

        protected virtual void OnDisable() { }

        protected virtual void OnRectTransformDimensionsChange() { }
    }

    public class EventSystem : UIBehaviour { }

    public class PointerEventData {
        /// <summary>
        /// The event system passed in is dropped here, whereas Unity's PointerEventData keeps the
        /// one it is given.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler {
        void OnPointerUp(PointerEventData eventData);
    }
}
