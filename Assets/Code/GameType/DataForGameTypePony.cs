/*
 * Scene data for the pony game type; Loader reads the whole-game SKU from its screen prefab.
 */
using Assets.Code.Screens;

namespace Assets.Code.GameType {
  public class DataForGameTypePony : DataForGameType {
    public PonyCustomizeScreen ponyScreenPrefab;
  }
}
