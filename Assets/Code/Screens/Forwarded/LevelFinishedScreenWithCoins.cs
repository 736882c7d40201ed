/*
 * Result screen that offers a reward box after a win. refresh rolls either a locked car or a coin
 * amount, resets the stage flags and requests an interstitial, leaving the buttons hidden. Update
 * waits until numbers is empty, then pops the box in and opens it 1.5 s later. A car is unlocked
 * on tap or after 1.5 s; coins count up, may be doubled through an incentivized ad, and are then
 * moved to the balance. Either path ends in outro, which shows the buttons. The flags boxShown,
 * boxOpened, transfer and outroStarted make each stage run at most once per refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Events;
using Assets.Code.Utils;
using Assets.Vendor.TLPLib.Extensions;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

// kind of dirty hack
using GameCoinsView = Assets.Code.Currency.GameCoinsView;

using DG.Tweening;

using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens.Forwarded {
    // new on/off coin screen
    public class LevelFinishedScreenWithCoins : LevelFinishedScreen
    {
        /// <summary>
        /// This is the counter shown in the box: init mirrors every change into coinAmountText, and
        /// LinearTweenData entries drive it toward currencyTarget or 0.
        /// </summary>
        private readonly RxRef<int> currencyCurrent = new RxRef<int>(0);
        private readonly System.Random random = new System.Random();

        [SerializeField] private UIClickForwarder box;
        [SerializeField] private WinningsBox winningsBox;
        [SerializeField] private UIEventsHack buttonDisable;

        [SerializeField] private GameObject coinPrefab;

        private Option<CoinTransferAnimation> coinTransferAnimation;
        private Option<Vector3> carButtonScale;
        /// <summary>
        /// The amount the counter counts up to; a successful double-up ad multiplies it by 2.
        /// </summary>
        private int currencyTarget;
        private GameCoinsModel gameCoins;
        private GameCoinsView gameCoinsView;

        /// <summary>
        /// Set in refresh on a win and read again by openBox, so both see the same roll.
        /// </summary>
        private Either<CarWinnings, CurrencyWinnings> winnings;

        private bool levelWon = false;

        private bool boxShown = false;
        private bool doubleUp = false;
        private bool boxOpened = false;
        private bool outroStarted = false;
        /// <summary>
        /// Becomes true only after the count-up and any ad-offer window. startTransfer returns
        /// while it is false and clears it on entry, so the tap, the ad path and the 2 s timer can
        /// all call it but the credit happens once.
        /// </summary>
        private bool transfer = false;

        /// <summary>
        /// The car-button subscription from the previous refresh, removed before subscribing again
        /// so handlers do not pile up over several results.
        /// </summary>
        private ISubscription lastsub;

        protected override void init() {
            base.init();
            numbers = new List<LinearTweenData>();

            box.onClick.subscribe(_ => openBox());

            currencyCurrent.subscribe(v => winningsBox.coinAmountText.text = v.ToString());

            // With no ad available (None), the transfer starts at once, and a failed ad starts it
            // after 0.5 s. On success, doubleUp blocks the coin tap while the double animation
            // plays. After it ends, the target doubles (40 becomes 80) and the counter tweens up.
            // The animation then plays backwards and the transfer starts once it is done.
            winningsBox.doubleCoins.onClick.subscribe(unit => {
                winningsBox.doubleCoins.gameObject.SetActive(false);
                showIncentivizedAd().onComplete(result => {
							if (result.isSome) {
                                result.get.onComplete(success => {
                                    if (success) {
                                        doubleUp = true;
                                        winningsBox.doubleUpAnimation.gameObject.SetActive(true);
                                        winningsBox.doubleUpAnimation.DORestart(false);

                                        ASync.WithDelay(winningsBox.doubleUpAnimation.duration, () => {
                                            currencyTarget *= 2;
                                            numbers.Add(new LinearTweenData(currencyCurrent, currencyTarget, () => {
                                                doubleUp = false;
                                                winningsBox.doubleUpAnimation.DOPlayBackwards();
                                                ASync.WithDelay(winningsBox.doubleUpAnimation.duration, startTransfer);
                                            }));
                                        });
                                    } else {
                                        ASync.WithDelay(0.5f, startTransfer);
                                    }
                                });
                            } else {
                                startTransfer();
                            }
                        });
            });

            // Tapping the opened coins skips the double offer and moves to the transfer, but the
            // tap is ignored while a counter tween is queued or the double-up runs.
            winningsBox.boxOpenCoins.gameObject.uiClick().subscribe(_ => {
                if (numbers.Count > 0 || doubleUp)
                    return;
                winningsBox.doubleCoins.gameObject.SetActive(false);
                startTransfer();
            });
        }

        protected override ScreenEvent onHomeClicked {  get { return ScreenEventCarSelectClicked.instance; } }

        void startTransfer() {
            if (!transfer)
                return;
            transfer = false;

            // The full counter value is credited to the balance here, so the drain to zero that
            // follows only changes what is displayed.
            gameCoins.coins += currencyCurrent.value;

            // The animation is created on the first transfer and reused after that; the target
            // icon position is read through a lambda rather than fixed at creation.
            coinTransferAnimation = coinTransferAnimation || new CoinTransferAnimation(transform, coinPrefab, () => gameCoinsView.iconPosition).some();

            // The counter tweens down to 0 and then runs outro, while 15 coins fly over the same
            // duration.
            LinearTweenData addToBalance = new LinearTweenData(currencyCurrent, 0, outro);
            numbers.Add(addToBalance);

            foreach (var animation in coinTransferAnimation)
                animation.spawnNewCoins(15, addToBalance.duration);
        }

        /// <summary>
        /// Shows the two opening-flash particle systems and starts them, or stops them and hides
        /// them.
        /// </summary>
        void setParticleSystemsActive(bool value) {
            winningsBox.openingFlash.gameObject.SetActive(value);
            winningsBox.openingFlashBang.gameObject.SetActive(value);
            if (value) {
                winningsBox.openingFlash.Play();
                winningsBox.openingFlashBang.Play();
            } else { // they never finish playing otherwise
                winningsBox.openingFlash.Stop();
                winningsBox.openingFlashBang.Stop();
            }
        }

        private void openBox() {
            // openBox is reached both from a tap on the box and from the 1.5 s timer in Update, so
            // only the first call proceeds.
            if (boxOpened) return;
            boxOpened = true;

            setParticleSystemsActive(true);

            ASync.WithDelay(0.25f, () => {
                winningsBox.boxClosed.gameObject.SetActive(false);
                winningsBox.glitter.gameObject.SetActive(true);
                winningsBox.glitter.Play();

                // For a car, the car button appears and the car is unlocked after 1.5 s unless a
                // tap in the refresh handler does it first; outroStarted keeps outro single. For
                // coins, the counter counts up from 0 to the rolled amount.
                winnings.voidFold(delegate(CarWinnings car) {
                    winningsBox.carButton.gameObject.SetActive(true);

                    ASync.WithDelay(1.5f, () => {
                        car.car.unlockPermanently();
                        outro();
                    });
                }, delegate(CurrencyWinnings currency) {
                    winningsBox.boxOpenCoins.gameObject.SetActive(true);

                    gameCoinsView.gameObject.SetActive(true);

                    currencyTarget = currency.amount;
                    numbers.Add(new LinearTweenData(currencyCurrent, currencyTarget, delegate {
                        // After the count-up, the double button is offered if an incentivized ad
                        // is available, and transfer is only allowed once doubleAdAnimation has
                        // run. Otherwise transfer is allowed at once and starts by itself after 2
                        // s.
                        System.Action txfer = delegate { transfer = true; };
                        if (gameCoins.incentivizedAdAvailable.value) {
                            winningsBox.doubleCoins.gameObject.SetActive(true);

                            winningsBox.doubleAdAnimation.DORestart(false);
                            ASync.WithDelay(winningsBox.doubleAdAnimation.duration, txfer);
                        } else {
                            txfer();

                            ASync.WithDelay(2, startTransfer);
                        }
                    }));
                });
            });
        }

        private void outro() {
            // Both the car tap and the car timer end here.
            if (outroStarted) return;
            outroStarted = true;

            winningsBox.boxPopAnimation.DOPlayBackwards();

            // Once the pop animation has played backwards, the box, flashes, glitter and coin view
            // are hidden and the result buttons appear.
            ASync.WithDelay(winningsBox.boxPopAnimation.duration, () => {
                winningsBox.doubleUpAnimation.gameObject.SetActive(false);
                winningsBox.gameObject.SetActive(false);
                winningsBox.carButton.gameObject.SetActive(false);

                buttonDisable.gameObject.SetActive(false);

                setParticleSystemsActive(false);
                winningsBox.glitter.gameObject.SetActive(false);
                winningsBox.glitter.Stop();

                gameCoinsView.gameObject.SetActive(false);

                showButtons();
            });
        }

        public struct CarWinnings {
            public readonly CarsSkinModel car;
            public CarWinnings(CarsSkinModel car) {
                this.car = car;
            }
        }

        public struct CurrencyWinnings {
            public readonly int amount;
            public CurrencyWinnings(int amount) {
                this.amount = amount;
            }
        }

        /// <summary>
        /// A car is picked only if some car is still locked and either finishedTimes is listed in
        /// guaranteedCarWinningAfter or a roll in [0,1) is at most baseCarWinningChance. Each
        /// locked car is equally likely; otherwise the rolled coin amount is returned.
        /// </summary>
        public Either<CarWinnings, CurrencyWinnings> getRandomWinnings(uint finishedTimes, LevelFinishRewards rewards, List<CarsSkinModel> EligibleCars, int currencyWinnings) {

            if (EligibleCars.Count > 0 && (rewards.guaranteedCarWinningAfter.Contains(finishedTimes) || random.NextDouble() <= rewards.baseCarWinningChance))
            {
                return new Either<CarWinnings, CurrencyWinnings>(new CarWinnings(EligibleCars[random.Next(0, EligibleCars.Count)]));
            } else
                return new Either<CarWinnings, CurrencyWinnings>(new CurrencyWinnings(currencyWinnings));
        }

        int generateCurrencyWinnings(float distance, LevelFinishRewards rewards) {
            // The amount is distance times coinsPerUnit times one plus a random value taken from
            // randomBar, rounded down. For example, distance 120, 0.5 per unit and a roll of 0.2
            // give floor(72.0) = 72.
            return Mathf.FloorToInt(distance * rewards.coinsPerUnit * (1 + random.nextFloat(rewards.randomBar.from, rewards.randomBar.to)));
        }

        void hideAll()
        {
            buttonDisable.gameObject.SetActive(false);
            winningsBox.boxClosed.gameObject.SetActive(false);
            winningsBox.boxOpenCoins.gameObject.SetActive(false);
            winningsBox.gameObject.SetActive(false);
            winningsBox.doubleCoins.gameObject.SetActive(false);
        }

        public override void refresh(LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult, Option<System.Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl)
        {
            base.refresh(levelId, data, advancedResult, gameCoinsTpl);

            // The coin model and view are both used throughout the reward flow, so this screen
            // expects the tuple to be present.
            gameCoins = gameCoinsTpl.get._1;
            gameCoinsView = gameCoinsTpl.get._2;

            hideAll();

            levelWon = data.won;

            int currencyWinnings = 0;

            if (levelWon)
            {
                // The cast requires gameConfig to be an FKRsGameConfig here.
                FKRsGameConfig fkrsGameConfig = (FKRsGameConfig) gameConfig;

                LevelFinishRewards rewards = fkrsGameConfig.levelFinishSettings;

                // Only cars not yet unlocked can be won.
                List<CarsSkinModel> EligibleCars = world.carsSkinModels.Where(c => !c.isUnlocked.value).ToList();

                currencyWinnings = generateCurrencyWinnings(data.distance, rewards);

                winnings = getRandomWinnings(data.finishedTimes.value, rewards, EligibleCars, currencyWinnings);

                winnings.voidFold(delegate (CarWinnings car) {
                    winningsBox.carButton.setModel(car.car);
                    var t = winningsBox.carButton.transform;
                    // The original scale is captured once, so every refresh sets 1.9 times that
                    // scale instead of compounding it.
                    carButtonScale = carButtonScale || t.localScale.some();
                    t.localScale = carButtonScale.get * 1.9f;

                    // Tapping the car unlocks it straight away and ends the sequence, ahead of the
                    // 1.5 s timer in openBox.
                    lastsub?.unsubscribe();
                    lastsub = winningsBox.carButton.gameObject.uiClick()
                    .subscribe((unit, sub) => {
                        car.car.unlockPermanently();
                        sub.unsubscribe();
                        outro();
                    });
                }, delegate (CurrencyWinnings currency) {
                    currencyTarget = currency.amount;
                });

                // State for a new reward sequence: buttonDisable stays on until outro, and the box
                // itself stays hidden until Update shows it.
                buttonDisable.gameObject.SetActive(true);
                winningsBox.boxClosed.gameObject.SetActive(true);
                winningsBox.boxOpenCoins.gameObject.SetActive(false);
                winningsBox.gameObject.SetActive(false);
                boxShown = doubleUp = false;
                outroStarted = boxOpened = false;
                transfer = false;
            }

            // On a loss this passes 0; on a car win it still passes the rolled coin amount.
            refreshTimers(data, currencyWinnings);

            // After a win the buttons wait for outro; after a loss they are shown now.
            if (levelWon)
            {
                showInterstitialAd();
            } else
            {
                showInterstitialAndButtons();
            }
        }

        public override void Update() {
            base.Update();

            if (boxOpened) {
                // The spinner behind the opened box turns 15 degrees per second.
                winningsBox.spinner.transform.Rotate(new Vector3(0, 0, 1), Time.deltaTime * 15f);
            }

            if (!boxShown && levelWon && numbers.Count == 0) { // only show box and spinner at the end
                winningsBox.gameObject.SetActive(true);
                winningsBox.boxPopAnimation.DORestart(false);
                boxShown = true;

                // The box opens by itself after 1.5 s if the player has not tapped it.
                ASync.WithDelay(1.5f, openBox);
            }
        }
    }

}
