using System.Collections.Generic;
using Assets.Code.Currency;
using Assets.Code.Models;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens.Forwarded {
    /// <summary>
    /// Finish screen with counters: coins and seconds count up from zero, and the stars of an
    /// advanced level show, the ones earned now popping in, with a mark for a new best time.
    /// </summary>
    public abstract class LevelFinishedScreen : LevelFinishedScreenBase {
        [SerializeField] Text coinsText, timeText;
        /// <summary>Completed, time, jump and perfect-run stars, in that order.</summary>
        [SerializeField] GameObject[] stars = new GameObject[0];
        [SerializeField] GameObject newBest;
        [SerializeField] float starPopDuration = .5f;

        readonly RxRef<int> coinsShown = new RxRef<int>(0), secondsShown = new RxRef<int>(0);

        protected List<LinearTweenData> numbers = new List<LinearTweenData>();

        protected override void init() {
            base.init();
            coinsShown.subscribe(v => coinsText.text = v.ToString());
            secondsShown.subscribe(v => timeText.text = v.ToString());
        }

        public override void refresh(LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult, Option<System.Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl) {
            base.refresh(levelId, data, advancedResult, gameCoinsTpl);
            foreach (var star in stars) star.SetActive(false);
            newBest.SetActive(false);
            foreach (var result in advancedResult) {
                newBest.SetActive(result.bestTime);
                var states = new[] { result.completed, result.time, result.jump, result.perfectRun };
                for (var i = 0; i < stars.Length; i++) {
                    stars[i].SetActive(states[i] != AdvancedLevelResult.StarState.NOT_GOT);
                    if (states[i] != AdvancedLevelResult.StarState.GOT_NOW) continue;
                    stars[i].transform.localScale = Vector3.zero;
                    stars[i].transform.DOScale(Vector3.one, starPopDuration).Play();
                }
            }
        }

        protected void refreshTimers(LevelCompletedData data, int coins) {
            numbers.Clear();
            coinsShown.value = 0;
            secondsShown.value = 0;
            numbers.Add(new LinearTweenData(coinsShown, coins, () => { }));
            numbers.Add(new LinearTweenData(secondsShown, (int) data.time, () => { }));
        }

        public virtual void Update() {
            // A snapshot, since a done callback may start a new tween.
            foreach (var tween in numbers.ToArray())
                if (tween.update()) numbers.Remove(tween);
        }
    }

    /// <summary>Counts current one unit at a time to target over duration, then calls onDone once.</summary>
    public class LinearTweenData {
        readonly TimerData timer;
        public readonly float duration = 2f;

        public LinearTweenData(RxRef<int> current, int target, System.Action onDone) {
            timer = new TimerData(current, target, duration);
            timer.done += onDone;
        }

        public bool update() => timer.update();
    }
}
