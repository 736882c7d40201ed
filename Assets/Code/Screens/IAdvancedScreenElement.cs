/*
 * A contract for screen parts that are set up from an AdvancedGameModel.
 */
using Assets.Code.Models;

namespace Assets.Code.Screens {
  public interface IAdvancedScreenElement {
    void initAdvanced(AdvancedGameModel model);
  }
}
