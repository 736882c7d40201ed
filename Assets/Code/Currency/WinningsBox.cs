/*
 * Holds the scene references for the winnings box: click forwarders, coin text, the won-car
 * button, box images, tweens, particle effects and a spinner. It has no behaviour of its own.
 */
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency
{
    /// <summary>
    /// Scene references for the winnings box reveal and coin doubling.
    /// </summary>
    public class WinningsBox : MonoBehaviour
    {
        public UIClickForwarder box, doubleCoins;
        public Text coinAmountText;
        public CarButtonWon carButton;
        public Image boxClosed, boxOpenCoins;
        public DOTweenAnimation boxPopAnimation, doubleUpAnimation, doubleAdAnimation;
        public ParticleSystem openingFlash, openingFlashBang, glitter;
        public Transform spinner;
    }
}
