using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Currency
{
    public class BuyBoxButton : MonoBehaviour
    {
        [SerializeField] private DOTweenAnimation shakeAnimation;
        [SerializeField] private ParticleSystem glitter;
        [SerializeField] private GameObject colorBox, grayBox;
        
        /// <summary>
        /// Shows the colorful shaking box with glitter when coins reach the price, else the gray
        /// still box.
        /// </summary>
        public BuyBoxButton init(IRxVal<int> coins, int lotteryBoxPrice)
        {
            coins.subscribe(amount =>
            {
                var enoughCoins = amount >= lotteryBoxPrice;
                glitter.gameObject.SetActive(enoughCoins);
                colorBox.SetActive(enoughCoins);
                grayBox.SetActive(!enoughCoins);
                if (enoughCoins) shakeAnimation.DORestart();
                else shakeAnimation.DOPause();
            });
            return this;
        }
    }
}
