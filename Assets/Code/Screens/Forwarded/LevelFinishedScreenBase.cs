/*
 * Base for the level result screen. The restart, home and next buttons are wired to screen events,
 * and each refresh picks the won or lost panel and hides all buttons. Subclasses later call
 * showButtons or showInterstitialAndButtons, which pop the buttons in with chained scale tweens.
 * Ads are never shown here: the screen only pushes requests on showInterstitial and
 * showIncentivized, and a subscriber must act on them.
 */
using System;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.ScreenElements;
using Assets.Code.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;


namespace Assets.Code.Screens.Forwarded {
    public abstract class LevelFinishedScreenBase : ForwardedScreen {
        /// <summary>
        /// FormerlySerializedAs keeps the references already saved in scenes under the older field
        /// names, so the renames do not empty these slots.
        /// </summary>
        [SerializeField, FormerlySerializedAs("restart")]
        protected UIClickForwarder restartOnWin;
        [SerializeField, FormerlySerializedAs("restart2")]
        protected UIClickForwarder restartOnLose;
        [SerializeField, FormerlySerializedAs("home")]
        protected UIClickForwarder homeOnWin;
        [SerializeField, FormerlySerializedAs("home2")]
        protected UIClickForwarder homeOnLose;
        [SerializeField]
        protected UIClickForwarder next;

        [SerializeField, AdvancedInspector.Group("Optional")]
        SinusoidScale _playButtonSinScale;
        /// <summary>
        /// This field sits in the Optional group and may be left unassigned, so the code below only
        /// reaches the pulse through foreach over this option.
        /// </summary>
        Option<SinusoidScale> playButtonSinScale => F.opt(_playButtonSinScale);

        [SerializeField, AdvancedInspector.Group("Optional")]
        SinusoidScale _restart2ButtonSinScale;
        Option<SinusoidScale> restart2ButtonSinScale => F.opt(_restart2ButtonSinScale);

        [SerializeField] GameObject wonGO;
        [SerializeField] GameObject lostGO;

        /// <summary>
        /// Each push asks a subscriber to show an interstitial; nothing is displayed by this class
        /// itself.
        /// </summary>
        protected Subject<Unit> _showInterstitial = new Subject<Unit>();
        public com.beltelor.LORVARELLib.Reactive.IObservable<Unit> showInterstitial => _showInterstitial;
        /// <summary>
        /// Each push carries a promise the subscriber must complete: None when no incentivized ad
        /// can be shown, or Some future that yields whether the ad succeeded.
        /// </summary>
        protected Subject<Promise<Option<Future<bool>>>> _showIncentivized = new Subject<Promise<Option<Future<bool>>>>();
        public com.beltelor.LORVARELLib.Reactive.IObservable<Promise<Option<Future<bool>>>> showIncentivized => _showIncentivized;
        protected abstract ScreenEvent onHomeClicked { get; }

        protected override void init() {
            base.init();
            // join merges the clicks of both restart buttons, so the win-panel and lose-panel
            // restart emit the same event.
            restartOnWin.onClick.join(restartOnLose.onClick).subscribe(_ => eventStream.push(ScreenEventRestartClicked.instance));
            next.onClick.subscribe(_ => eventStream.push(ScreenEventNextLevelClicked.instance));
            // The event comes from the subclass, so each variant decides where home leads.
            homeOnWin.onClick.join(homeOnLose.onClick).subscribe(_ => eventStream.push(onHomeClicked));
        }

        /// <summary>
        /// Overrides call this first; the buttons stay hidden until the subclass decides to show
        /// them.
        /// </summary>
        public virtual void refresh(LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult, Option<Tpl<GameCoinsModel, Assets.Code.Currency.GameCoinsView>> gameCoinsTpl) {
            wonGO.SetActive(data.won);
            lostGO.SetActive(!data.won);
            setButtonsActive(false);
        }

        protected void showInterstitialAndButtons()
        {
            showInterstitialAd();
            showButtons();
        }

        protected void showInterstitialAd() => _showInterstitial.push(F.unit);

        protected void showButtons()
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null, so
            // delayed callbacks that arrive after the screen is gone do nothing.
            if (this.Equals(null)) return;
            setButtonsActive(true);
        }

        protected Future<Option<Future<bool>>> showIncentivizedAd() {
            // The promise is handed to showIncentivized subscribers; the returned future completes
            // when one of them completes it.
            return Future.a<Option<Future<bool>>>(p => _showIncentivized.push(p));
        }

        /// <summary>
        /// Win and lose buttons are toggled together, and the pulses are switched off first so they
        /// do not run while the buttons are hidden or scaling in.
        /// </summary>
        void setButtonsActive(bool active) {
            homeOnWin.gameObject.SetActive(active);
            homeOnLose.gameObject.SetActive(active);
            restartOnWin.gameObject.SetActive(active);
            restartOnLose.gameObject.SetActive(active);
            next.gameObject.SetActive(active);
            foreach (var sinScale in playButtonSinScale) sinScale.enabled = false;
            foreach (var sinScale in restart2ButtonSinScale) sinScale.enabled = false;

            // The buttons start at zero scale and grow one after another, 0.25 s each. The win row
            // goes home, restart, next and then starts the play pulse after 0.75 s. The lose row
            // goes home, restart and then starts the restart pulse after 0.5 s. Both chains run at
            // the same time.
            if (active) {
                homeOnWin.transform.localScale = Vector3.zero;
                homeOnLose.transform.localScale = Vector3.zero;
                restartOnWin.transform.localScale = Vector3.zero;
                restartOnLose.transform.localScale = Vector3.zero;
                next.transform.localScale = Vector3.zero;

                homeOnWin.transform.DOScale(Vector3.one, .25f).OnComplete(() => {
                    restartOnWin.transform.DOScale(Vector3.one, .25f).OnComplete(() => {
                        next.transform.DOScale(Vector3.one, .25f).OnComplete(() => {
                            foreach (var sinScale in playButtonSinScale) {
                                sinScale.enabled = true;
                            }
                        }).Play();
                    }).Play();
                }).Play();

                homeOnLose.transform.DOScale(Vector3.one, .25f).OnComplete(() => {
                    restartOnLose.transform.DOScale(Vector3.one, .25f).OnComplete(() => {
                        foreach (var sinScale in restart2ButtonSinScale) {
                            sinScale.enabled = true;
                        }
                    }).Play();
                }).Play();
            }
        }
    }
}
