using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Utils {
  /// <summary>
  /// Scales its target (or its own object) down while a pointer is held on it.
  /// </summary>
  public class UIDownScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    [SerializeField] Transform target;
    [SerializeField] float scale = 0.9f;

    Vector3 upScale;

    Transform scaled { get { return target ? target : transform; } }

    public void OnPointerDown(PointerEventData eventData) {
      upScale = scaled.localScale;
      scaled.localScale = upScale * scale;
    }

    public void OnPointerUp(PointerEventData eventData) {
      scaled.localScale = upScale;
    }
  }
}
