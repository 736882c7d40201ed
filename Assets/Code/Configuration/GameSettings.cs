/*
 * Defines immutable settings records that the game config classes fill from the parsed config,
 * plus an interface for configs that carry tilt settings. Each record takes every value in its
 * constructor and exposes it as a readonly field. Each ToString prints all of a record's values on
 * one line, and the outer config's ToString nests them, which is how Loader logs the whole config
 * at start. Screen lists are immutable arrays of ScreensEnum. TiltControlSettings is the only
 * record that reads itself from a config section.
 */
using System.Collections.Immutable;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Configuration
{
    /// <summary>
    /// Lets code that only needs tilt settings accept any game config that carries them;
    /// PonyGameConfig implements it.
    /// </summary>
    public interface IConfigWithTilt
    {
        TiltControlSettings tiltControlSettings { get; }
    }

    /// <summary>
    /// Timing for the rate-us prompt, built by GameConfigBase from the integer "delay-seconds" key.
    /// </summary>
    public class RateUsData
    {
        // How long to wait before the rate-us prompt.
        public readonly Duration delay;

        public RateUsData(Duration delay) { this.delay = delay; }

        /// <summary>
        /// Prints the delay in milliseconds, not seconds.
        /// </summary>
        public override string ToString() => $"RateUsData[delay: {delay.millis}ms]";
    }

    // The play button's place on screen, as fractions of the screen, and its scale.
    public class PlayButtonPosNew
    {
        public readonly float x, y, scale;

        public PlayButtonPosNew(float x, float y, float scale)
        {
            this.x = x;
            this.y = y;
            this.scale = scale;
        }

        public override string ToString() => $"PlayButtonPosNew[x: {x}, y: {y}, scale: {scale}]";
    }

    /// <summary>
    /// Read from the "general" section. ScreensInitPart passes parentalGate to every purchase and
    /// uses showNoAdsButton to limit the no-ads offer to screens that show the banner.
    /// </summary>
    public class GeneralGameSettings
    {
        public readonly bool alwaysRefreshBanner;
        public readonly ImmutableArray<ScreensEnum> showBannerScreens;
        public readonly ImmutableArray<ScreensEnum> showOfferwallScreens;
        public readonly bool showNoAdsButton;
        public readonly bool parentalGate;

        public GeneralGameSettings(bool alwaysRefreshBanner, ImmutableArray<ScreensEnum> showBannerScreens,
            ImmutableArray<ScreensEnum> showOfferwallScreens, bool showNoAdsButton, bool parentalGate)
        {
            this.alwaysRefreshBanner = alwaysRefreshBanner;
            this.showBannerScreens = showBannerScreens;
            this.showOfferwallScreens = showOfferwallScreens;
            this.showNoAdsButton = showNoAdsButton;
            this.parentalGate = parentalGate;
        }

        /// <summary>
        /// Screen lists are joined with commas, so an empty list prints as an empty field.
        /// </summary>
        public override string ToString() =>
            $"GeneralGameSettings[alwaysRefreshBanner: {alwaysRefreshBanner}, " +
            $"showBannerScreens: {string.Join(",", showBannerScreens)}, " +
            $"showOfferwallScreens: {string.Join(",", showOfferwallScreens)}, " +
            $"showNoAdsButton: {showNoAdsButton}, parentalGate: {parentalGate}]";
    }

    /// <summary>
    /// Start-up unlocks. ScreensInitPart.init temporarily unlocks the first unlockedWorlds worlds
    /// and the first unlockedCars cars of every world. Zero unlocks none, and a count above the
    /// total unlocks all.
    /// </summary>
    public class InitGameSettings
    {
        public readonly int unlockedWorlds, unlockedCars;

        public InitGameSettings(int unlockedWorlds, int unlockedCars)
        {
            this.unlockedWorlds = unlockedWorlds;
            this.unlockedCars = unlockedCars;
        }

        public override string ToString() =>
            $"InitGameSettings[unlockedWorlds: {unlockedWorlds}, unlockedCars: {unlockedCars}]";
    }

    /// <summary>
    /// Layout values for a paged car carousel; this record only stores and prints them.
    /// itemsPerPage is unsigned, so it can't hold a negative count.
    /// </summary>
    public class CarSelectCfg
    {
        public readonly bool wrapCarouselAround;
        public readonly float selectedPageItemsScale, adjacentToSelectedPageItemsScale, otherPagesItemsScale;
        public readonly int spaceBetweenSelectedAndAdjacentPages, spaceBetweenOtherPages;
        public readonly uint itemsPerPage;

        public CarSelectCfg(bool wrapCarouselAround, float selectedPageItemsScale,
            float adjacentToSelectedPageItemsScale, float otherPagesItemsScale,
            int spaceBetweenSelectedAndAdjacentPages, int spaceBetweenOtherPages, uint itemsPerPage)
        {
            this.wrapCarouselAround = wrapCarouselAround;
            this.selectedPageItemsScale = selectedPageItemsScale;
            this.adjacentToSelectedPageItemsScale = adjacentToSelectedPageItemsScale;
            this.otherPagesItemsScale = otherPagesItemsScale;
            this.spaceBetweenSelectedAndAdjacentPages = spaceBetweenSelectedAndAdjacentPages;
            this.spaceBetweenOtherPages = spaceBetweenOtherPages;
            this.itemsPerPage = itemsPerPage;
        }

        public override string ToString() =>
            $"CarSelectCfg[wrapCarouselAround: {wrapCarouselAround}, selectedPageItemsScale: {selectedPageItemsScale}, " +
            $"adjacentToSelectedPageItemsScale: {adjacentToSelectedPageItemsScale}, " +
            $"otherPagesItemsScale: {otherPagesItemsScale}, " +
            $"spaceBetweenSelectedAndAdjacentPages: {spaceBetweenSelectedAndAdjacentPages}, " +
            $"spaceBetweenOtherPages: {spaceBetweenOtherPages}, itemsPerPage: {itemsPerPage}]";
    }

    /// <summary>
    /// Settings that GameConfigBase doesn't read; a game type's own config has to fill them.
    /// </summary>
    public class GeneralGameSettingsKids
    {
        public readonly float worldUnlockDurationSeconds;
        // One world is free each day.
        public readonly bool dayUnlocks;

        public GeneralGameSettingsKids(float worldUnlockDurationSeconds, bool dayUnlocks)
        {
            this.worldUnlockDurationSeconds = worldUnlockDurationSeconds;
            this.dayUnlocks = dayUnlocks;
        }

        public override string ToString() =>
            $"GeneralGameSettingsKids[worldUnlockDurationSeconds: {worldUnlockDurationSeconds}, dayUnlocks: {dayUnlocks}]";
    }

    /// <summary>
    /// Coin prices and the screens where the buy-box offer shows. The lottery prices sit in a
    /// nested record, and its ToString is embedded in this one's output.
    /// </summary>
    public class CoinsSettings
    {
        public class Lottery
        {
            public readonly int boxPrice, additionalCarPrice;

            public Lottery(int boxPrice, int additionalCarPrice)
            {
                this.boxPrice = boxPrice;
                this.additionalCarPrice = additionalCarPrice;
            }

            public override string ToString() => $"Lottery[boxPrice: {boxPrice}, additionalCarPrice: {additionalCarPrice}]";
        }

        public readonly Lottery lottery;
        public readonly int unlockWorldCoinPrice;
        public readonly ImmutableArray<ScreensEnum> screensToShowBuyBox;

        public CoinsSettings(Lottery lottery, int unlockWorldCoinPrice, ImmutableArray<ScreensEnum> screensToShowBuyBox)
        {
            this.lottery = lottery;
            this.unlockWorldCoinPrice = unlockWorldCoinPrice;
            this.screensToShowBuyBox = screensToShowBuyBox;
        }

        public override string ToString() =>
            $"CoinsSettings[lottery: {lottery}, unlockWorldCoinPrice: {unlockWorldCoinPrice}, " +
            $"screensToShowBuyBox: {string.Join(",", screensToShowBuyBox)}]";
    }

    /// <summary>
    /// ToString prints randomBar as from..to; for example, an FRange from 0.5 to 1.5 prints as
    /// 0.5..1.5.
    /// </summary>
    public class LevelFinishRewards
    {
        public readonly float baseCarWinningChance;
        public readonly ImmutableArray<uint> guaranteedCarWinningAfter;
        public readonly float coinsPerUnit;
        public readonly FRange randomBar;

        public LevelFinishRewards(float baseCarWinningChance, ImmutableArray<uint> guaranteedCarWinningAfter,
            float coinsPerUnit, FRange randomBar)
        {
            this.baseCarWinningChance = baseCarWinningChance;
            this.guaranteedCarWinningAfter = guaranteedCarWinningAfter;
            this.coinsPerUnit = coinsPerUnit;
            this.randomBar = randomBar;
        }

        public override string ToString() =>
            $"LevelFinishRewards[baseCarWinningChance: {baseCarWinningChance}, " +
            $"guaranteedCarWinningAfter: {string.Join(",", guaranteedCarWinningAfter)}, " +
            $"coinsPerUnit: {coinsPerUnit}, randomBar: {randomBar.from}..{randomBar.to}]";
    }

    public class TiltControlSettings
    {
        public readonly bool enabled;

        public TiltControlSettings(bool enabled) { this.enabled = enabled; }

        /// <summary>
        /// Expects the "game" section, not the root config: PonyGameConfig passes
        /// rootConfig.getSubConfig("game"), and this reads the "enabled" flag under
        /// "tilt-controls".
        /// </summary>
        public static TiltControlSettings read(IConfig gameCfg) =>
            new TiltControlSettings(gameCfg.getSubConfig("tilt-controls").getBool("enabled"));

        public override string ToString() => $"TiltControlSettings[enabled: {enabled}]";
    }

    /// <summary>
    /// Holds a fuel limit, a refill wait in whole seconds and a free-refill switch, kept as plain
    /// ints and a bool rather than a Duration.
    /// </summary>
    public class AdvancedSettings
    {
        public readonly int maxFuel, fuelWaitSeconds;
        public readonly bool freeRefills;

        public AdvancedSettings(int maxFuel, int fuelWaitSeconds, bool freeRefills)
        {
            this.maxFuel = maxFuel;
            this.fuelWaitSeconds = fuelWaitSeconds;
            this.freeRefills = freeRefills;
        }

        public override string ToString() =>
            $"AdvancedSettings[maxFuel: {maxFuel}, fuelWaitSeconds: {fuelWaitSeconds}, freeRefills: {freeRefills}]";
    }
}
