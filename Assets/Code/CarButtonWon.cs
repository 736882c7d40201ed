using Assets.Code.Models;

namespace Assets.Code {
  /// <summary>The car button of the finish screen's prize box.</summary>
  public class CarButtonWon : CarButton {
    public void setModel(CarsSkinModel model) { setCar(model.prefab); }
  }
}
