/*
 * Holds an amount text, a rect transform and a prefab game object, with no logic of its own.
 */
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency
{
    public class CoinTransferBinding : MonoBehaviour
    {
        public Text amount;
        public RectTransform spinningShine;
        public GameObject coinPrefab;
    }
}
