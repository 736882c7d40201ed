/*
 * An empty MonoBehaviour that adds no fields or behaviour of its own.
 */
using UnityEngine;

namespace Assets.Code.Screens {
  public class RateUs : MonoBehaviour {}
}
