using System;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using static com.beltelor.LORVARELLib.Data.PrefVal;

namespace Assets.Code.Models {
  /// <summary>
  /// Fuel kept in prefs: a level start spends one, and one comes back every fuel-wait seconds of
  /// real time up to the maximum, also while the game is closed.
  /// </summary>
  public class AdvancedGameModel {
    public readonly int maxFuel;
    public readonly bool rewardFuelOnWin, freeRefills;
    readonly TimeSpan fuelWait;
    readonly RxRef<int> fuel;
    // When the fuel now regaining started to count; read only while below the maximum.
    readonly PrefVal<DateTime> regenStart;

    public AdvancedGameModel(AdvancedSettings settings, DataForGameTypeAdvanced gameData) {
      maxFuel = settings.maxFuel;
      fuelWait = TimeSpan.FromSeconds(settings.fuelWaitSeconds);
      rewardFuelOnWin = gameData.rewardFuelOnWin;
      freeRefills = settings.freeRefills;
      fuel = player.integer("fuel", maxFuel, true).toRxRef();
      regenStart = player.dateTime("fuel-regen-start", DateTime.Now, true);
      regen();
      ASync.EveryFrame(() => { regen(); return true; });
    }

    public IRxVal<int> currentFuel => fuel;

    void regen() {
      if (fuel.value >= maxFuel) return;
      var gained = (int) ((DateTime.Now - regenStart.value).Ticks / fuelWait.Ticks);
      if (gained <= 0) return;
      regenStart.value += TimeSpan.FromTicks(fuelWait.Ticks * gained);
      setFuel(fuel.value + gained);
    }

    void setFuel(int value) {
      // Leaving the maximum starts the wait for the next fuel.
      if (fuel.value >= maxFuel && value < maxFuel) regenStart.value = DateTime.Now;
      fuel.value = Math.Max(0, Math.Min(maxFuel, value));
    }

    public void useFuel() => setFuel(fuel.value - 1);
    public void gotFuel() => setFuel(fuel.value + 1);
    public void fullRefill() => setFuel(maxFuel);
  }
}
