/*
 * Shows a coin count that animates toward each new value instead of jumping to it. The view's init
 * must run first: it exposes the buy-coins button's clicks as an observable and ties the plus
 * icon's visibility to a boolean stream. It also keeps a reactive displayed amount whose every
 * change rewrites the label. Each change of the source coin value starts tweenCoins, which moves
 * the displayed amount frame by frame until it equals the target.
 */
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using static com.beltelor.LORVARELLib.Extensions.GameObjectExts;
using static com.beltelor.LORVARELLib.binding.Unity;
using static UnityEngine.Mathf;

namespace Assets.Code.Currency
{
    public class GameCoinsView : MonoBehaviour
    {
        [SerializeField] private RectTransform icon;
        [SerializeField] private Text currencyText;
        
        [SerializeField] private UIClickForwarder buyCoins;
        [SerializeField] private GameObject plusIcon;

        public Vector3 iconPosition => icon.position;

        public IObservable<Unit> onBuyCoinsClicked { get; private set; }
        
        /** Currently displayed amount of coins */
        private readonly RxRef<int> currentCoinsDisplayed = new RxRef<int>(0);

        public GameCoinsView init(
            IRxVal<int> viewCoins,
            IRxVal<bool> showPlusIcon
            )
        {
            onBuyCoinsClicked = buyCoins.uiClick();
            
            showPlusIcon.subscribe(plusIcon.SetActive);

            // The displayed amount is seeded with the current coin value before the label
            // subscription, so the first text shown is the real balance, not zero.
            currentCoinsDisplayed.value = viewCoins.value;
            currentCoinsDisplayed.subscribe(val => currencyText.text = val.ToString());

            viewCoins.bind(targetAmount => tweenCoins(currentCoinsDisplayed, targetAmount, 2.seconds()));

            return this;
        }

        /// <summary>
        /// The start value is captured once, and progress grows by deltaTime divided by duration
        /// each frame. For example, going from 100 to 200 over 2 seconds, after 1 second progress
        /// is 0.5 and the label shows 150. Mathf.Lerp clamps progress to 1, so the value lands
        /// exactly on the target. The callback then returns false on the next frame instead of
        /// true.
        /// </summary>
        public static Coroutine tweenCoins(Ref<int> currentCoinsDisplayed, int targetAmount, Duration duration)
        {
            var coinAmountStart = currentCoinsDisplayed.value;
            var durationS = duration.seconds;
            var animationProgress = 0f;
            return ASync.EveryFrame(() =>
            {
                if (currentCoinsDisplayed.value == targetAmount) return false;
                animationProgress += Time.deltaTime / durationS;
                // The int cast truncates toward zero, so intermediate values round down when
                // counting up and round up when counting down.
                currentCoinsDisplayed.value = (int) Lerp(coinAmountStart, targetAmount, animationProgress);
                return true;
            });
        }
    }
}
