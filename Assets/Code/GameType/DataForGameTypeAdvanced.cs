using com.beltelor.LORVARELGame;

namespace Assets.Code.GameType {
  public class DataForGameTypeAdvanced : DataForGameType {
    public IAPItem refillFuel = new IAPItem();
    // A won level gives one fuel back.
    public bool rewardFuelOnWin;
  }
}
