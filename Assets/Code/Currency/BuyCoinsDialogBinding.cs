/*
 * Holds a close-click forwarder and a list of BuyCoinsButton components, with no logic of its own.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;

namespace Assets.Code.Currency
{
    public class BuyCoinsDialogBinding : MonoBehaviour
    {
        public UIClickForwarder closeButton;
        public List<BuyCoinsButton> buyCoinsButtons;
    }
}
