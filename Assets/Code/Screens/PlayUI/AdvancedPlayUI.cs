/*
 * Drives the play HUD of an advanced level. init wires the pause button and the flip counters,
 * Update refreshes the running time and star count each frame, and the pedals feed car input on
 * each physics step. The pause panel toggles a time-scale multiplier made with 0, and OnDestroy
 * releases it.
 */
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Utilities;
using Assets.Code.Advanced;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Gas and brake pedals, a pause panel, the play time, the flip counts, the level's goals and the stars picked up.
  /// </summary>
  public class AdvancedPlayUI : PlayUI, IMB_Update {
    [SerializeField] UIDownUp gas, brake;
    [SerializeField] GameObject pauseButton, pausePanel;
    public GameObject pausePanelRestart, pausePanelHome;
    [SerializeField] Text timeText, flipsText, goalsText, starsText;

    readonly TimeScaleMultiplier pauseTime = TimeScaleMultiplier.a(0);
    PlayScreen playScreen;
    bool completed;

    public void init(PlayScreen playScreen, AdvancedCar car, LevelAchievements achievements) {
      this.playScreen = playScreen;
      pausePanel.SetActive(false);
      pauseButton.uiClick().subscribe(_ => handleBack());
      // A change to either counter redraws both, so the text always shows the pair.
      car.backflips.subscribe(_ => showFlips(car));
      car.frontflips.subscribe(_ => showFlips(car));
      goalsText.text = "Goals: " + achievements.goals;
    }

    void showFlips(AdvancedCar car) {
      flipsText.text = $"Backflips {car.backflips.value}  Frontflips {car.frontflips.value}";
    }

    public void Update() {
      // The null check covers Update running before init. After completedLevel, the final time
      // stays in place of the live one.
      if (playScreen && !completed) timeText.text = playScreen.getLevelPlayTime().ToString("F2");
      if (playScreen) starsText.text = "Stars: " + playScreen.achievementStars.value;
    }

    public override PlayScreen.CarInput fixedUpdateControls() {
      // Gas and brake come from the held state of the two buttons; only tilt is taken from the
      // base input.
      return new PlayScreen.CarInput(gas.isDown, brake.isDown, base.fixedUpdateControls().tilt);
    }

    /// <summary>
    /// Opens or closes the pause panel; time stands still while it is open.
    /// </summary>
    public override bool handleBack() {
      var paused = !pausePanel.activeSelf;
      pausePanel.SetActive(paused);
      pauseTime.active = paused;
      return true;
    }

    public override void completedLevel(float totalTime) {
      completed = true;
      timeText.text = totalTime.ToString("F2");
    }

    internal void OnDestroy() {
      // Without this, a UI destroyed while paused would leave its multiplier active.
      pauseTime.active = false;
    }
  }
}
