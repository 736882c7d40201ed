/*
 * Holds a click forwarder and three text fields for amount, free amount and price, with no logic
 * of its own.
 */
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency
{
    public class BuyCoinsButton : MonoBehaviour
    {
        public UIClickForwarder button;
        public Text amount;
        public Text freeAmount;
        public Text price;
    }
}
