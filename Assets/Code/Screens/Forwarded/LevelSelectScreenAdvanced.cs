using Assets.Code.Models;
using Assets.Code.Screens.Events;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens.Forwarded {
    /// <summary>
    /// Fuel mode's level select: a level button opens that level's info panel, whose play button
    /// starts it; the panel shows the level's best time, its goals and the stars it holds. The
    /// refill panel's buttons ask for fuel; it closes once the tank is full.
    /// </summary>
    public class LevelSelectScreenAdvanced : LevelSelectScreen, IAdvancedScreenElement {
        [SerializeField] GameObject levelInfoPanel, refillPanel;
        [SerializeField] Text levelInfoTitle, levelInfoBestTime, levelInfoGoals, fuelText;
        /// <summary>Completed, time, jump and perfect-run stars, in that order.</summary>
        [SerializeField] GameObject[] levelInfoStars = new GameObject[0];
        [SerializeField] UIClickForwarder play, refillFree, refillBuy, refillWatchAd;

        readonly Subject<LevelId> _levelStart = new Subject<LevelId>();
        LevelNumber infoLevel;

        public override Observable<LevelId> levelStart => _levelStart;

        protected override void init() {
            base.init();
            levelSelectPanel.levelButtonClick.subscribe(id => showLevelInfoPanel((LevelNumber) id));
            play.onClick.subscribe(_ => {
                levelInfoPanel.SetActive(false);
                _levelStart.push(infoLevel);
            });
            refillFree.onClick.subscribe(_ => refill(ScreenEventRefillClicked.Mode.Free));
            refillBuy.onClick.subscribe(_ => refill(ScreenEventRefillClicked.Mode.Buy));
            refillWatchAd.onClick.subscribe(_ => refill(ScreenEventRefillClicked.Mode.WatchAd));
        }

        void refill(ScreenEventRefillClicked.Mode mode) => eventStream.push(new ScreenEventRefillClicked(mode));

        public void initAdvanced(AdvancedGameModel model) {
            refillFree.gameObject.SetActive(model.freeRefills);
            model.currentFuel.subscribe(fuel => {
                fuelText.text = fuel + "/" + model.maxFuel;
                if (fuel >= model.maxFuel) hideRefillPanel();
            });
        }

        public void showLevelInfoPanel(LevelNumber level) {
            infoLevel = level;
            levelInfoTitle.text = "Level " + level.value;
            LevelId id = level;
            // Next on a world's last level opens a panel past its levels: no best time, goals or stars.
            var known = id.value < world.binding.numberOfLevels;
            levelInfoBestTime.gameObject.SetActive(known);
            levelInfoGoals.gameObject.SetActive(known);
            if (known) {
                var best = world.bestTime(id);
                levelInfoBestTime.text = best < 0 ? "Best time: -" : "Best time: " + best.ToString("F2");
                levelInfoGoals.text = "Goals: " + world.binding.getAchievements(id).goals;
                var held = world.getCompletedAchievements(id);
                var states = new[] { held._1, held._2, held._3, held._4 };
                for (var i = 0; i < levelInfoStars.Length; i++) levelInfoStars[i].SetActive(states[i]);
            }
            else foreach (var star in levelInfoStars) star.SetActive(false);
            levelInfoPanel.SetActive(true);
        }

        public void showRefillPanel() => refillPanel.SetActive(true);

        public void hideRefillPanel() => refillPanel.SetActive(false);
    }
}
