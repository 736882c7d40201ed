// The advanced type's part of the scenes: level select's level info (best time, goals, stars) and refill panels and
// its fuel bar, the finished screen's stars and new-best mark, and each world's play UI with gas, brake and a pause panel.
using System.Linq;
using Assets.Code;
using Assets.Code.GameType;
using Assets.Code.Screens;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.ScreenElements;
using game_general.Utils.Behaviours;
using UnityEngine;
using UnityEngine.UI;

namespace Player {
  public static partial class Scenes {
    /// <summary>
    /// Fills the level select's fields by name through set and returns the same data instance it
    /// was given, after turning on fuel rewards and naming the refill product.
    /// </summary>
    static DataForGameTypeAdvanced fuel(ScreensBinding binding, DataForGameTypeAdvanced data) {
      data.rewardFuelOnWin = true;
      data.refillFuel.sku = "refill_fuel";
      var s = binding.levelSelect;
      var info = node("LevelInfo", s.transform, false);
      set(s, "levelInfoPanel", info.gameObject);
      set(s, "levelInfoTitle", add<Text>("Title", info));
      set(s, "levelInfoBestTime", add<Text>("BestTime", info));
      set(s, "levelInfoGoals", add<Text>("Goals", info));
      set(s, "levelInfoStars", stars(info));
      set(s, "play", button("Play", info, "Play"));
      var refill = node("Refill", s.transform, false);
      set(s, "refillPanel", refill.gameObject);
      set(s, "refillFree", button("Free", refill, "Free"));
      set(s, "refillBuy", button("Buy", refill, "Buy"));
      set(s, "refillWatchAd", button("WatchVideo", refill, "Watch video"));
      // The bar's first block is set before its Awake.
      var bar = add<BlockBar>("FuelBar", s.transform, false);
      // The block's own Image becomes its bar.
      var block = add<BlockBarElement>("Fuel", bar.transform);
      block.bar = block.gameObject.AddComponent<Image>();
      set(bar, "firstBlock", block);
      set(bar.gameObject.AddComponent<FuelBar>(), "bar", bar);
      // Activating the bar last runs its Awake only after firstBlock and the FuelBar's bar
      // reference are set.
      bar.gameObject.SetActive(true);
      set(binding.levelFinished, "stars", stars(binding.levelFinished.transform));
      set(binding.levelFinished, "newBest", label("NewBest", binding.levelFinished.transform, "New best time!"));
      return data;
    }

    /// <summary>
    /// Four labels in a fixed order, each named like "TimeStar" with text "Time star"; the level
    /// info panel and the finished screen each get their own set.
    /// </summary>
    static GameObject[] stars(Transform parent) =>
      new[] { "Completed", "Time", "Flips", "NoCrash" }.Select(n => label(n + "Star", parent, n + " star")).ToArray();

    static void advancedPlayUI(WorldBinding w) {
      // The second level's first achievement gets a goal of 3.
      w.levels[1].achievement1.goal = 3;
      var ui = GameObject.prefab("PlayUI", typeof(RectTransform), typeof(AdvancedPlayUI)).GetComponent<AdvancedPlayUI>();
      var pause = node("PausePanel", ui.transform, false);
      set(ui, "pausePanel", pause.gameObject);
      ui.pausePanelRestart = button("Restart", pause, "Restart").gameObject;
      ui.pausePanelHome = button("Home", pause, "Home").gameObject;
      wire(ui);
      // With true, inactive children are searched too, so every Text left empty, including those
      // in the pause panel, shows its object's name.
      foreach (var t in ui.GetComponentsInChildren<Text>(true)) if (t.text == "") t.text = t.name;
      w.playUIPrefab = ui;
    }
  }
}
