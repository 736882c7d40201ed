/*
 * Result-screen variant with no coin reward. Home leads to car select. The win path waits for the
 * star animations before the interstitial and the buttons appear, while a loss shows them at once.
 */
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Events;
using Assets.Vendor.TLPLib.Extensions;
using UnityEngine;

// kind of dirty hack
using GameCoinsView = Assets.Code.Currency.GameCoinsView;

using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Screens.Forwarded {
    // normal FKR -> no coins
    public class LevelFinishedScreenNoCoins : LevelFinishedScreen
    {
        protected override ScreenEvent onHomeClicked { get { return ScreenEventCarSelectClicked.instance; } }

        [SerializeField] float starAnimationsDuration = 1;

        public override void refresh(LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult, Option<System.Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl)
        {
            base.refresh(levelId, data, advancedResult, gameCoinsTpl);

            // The second argument is 20 plus 5 per collected coin, so 3 coins gives 35.
            refreshTimers(data, 20 + 5 * data.coins);

            if (data.won)
            {
                // Delaying by starAnimationsDuration lets the star animations finish before the ad
                // and the buttons appear.
                ASync.WithDelay(starAnimationsDuration, showInterstitialAndButtons);
            }
            else
            {
                showInterstitialAndButtons();
            }
        }
    }

}
