using Assets.Code.Models;
using game_general.Utils.Behaviours;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {
  /// <summary>The model's fuel on a block bar: a block per fuel up to the maximum.</summary>
  public class FuelBar : MonoBehaviour, IAdvancedScreenElement {
    [SerializeField] BlockBar bar;
    AdvancedGameModel model;

    public void initAdvanced(AdvancedGameModel model) { this.model = model; }

    // The bar is set up in its Awake, which runs when it first shows.
    void Start() {
      bar.maxActions = (uint) model.maxFuel;
      model.currentFuel.subscribe(fuel => bar.activeActions = fuel);
    }
  }
}
