/*
 * Scene data for the FKR game type. Its currency module holds the lottery button and the lottery
 * screen, and Loader passes that screen on to ScreensInitPartFKR.
 */
using System;
using Assets.Code.Currency;
using Assets.Code.Screens.Lottery;

namespace Assets.Code.GameType {
  public class DataForGameTypeFKR : DataForGameType {
    [Serializable]
    public class CurrencyModule {
      public BuyBoxButton lotteryButton;
      public LotteryScreen lotteryScreen;
    }

    public CurrencyModule currencyModule;
  }
}
