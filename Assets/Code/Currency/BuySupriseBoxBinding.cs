/*
 * Holds two click forwarders, two game objects, a particle system and a price text field, with no
 * logic of its own.
 */
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency
{
    public class BuySupriseBoxBinding : MonoBehaviour
    {
        public UIClickForwarder buyBoxButton;
        public UIClickForwarder closeButton;
        public GameObject boxGameObject;
        public GameObject delayStuff;
        public ParticleSystem glitterParticleSystem;
        public Text boxPriceText;
    }
}
