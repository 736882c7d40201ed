/*
 * Defines a game config that adds advanced settings (max fuel, fuel wait seconds, free refills) to
 * the base config. It is either built from given values or read from the "advanced" subsection of
 * the root config's "game" section. DefaultGameConfigs holds built-in configs of three types. All
 * three reuse the same static rate-us, play button, general and init settings objects, so those
 * values match across the defaults.
 */
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using static com.beltelor.LORVARELLib.Extensions.AnyExts;

namespace Assets.Code.Configuration
{
    public class AdvancedGameConfig : GameConfigBase
    {
        public const uint version = 1;

        public readonly AdvancedSettings advancedSettings;

        /// <summary>
        /// Stores the advanced settings as given, with no checks, after the base constructor takes
        /// the four shared parts.
        /// </summary>
        public AdvancedGameConfig(RateUsData rateUs, PlayButtonPosNew playButtonPosNew, GeneralGameSettings general,
            InitGameSettings init,
            AdvancedSettings advancedSettings 
        ) : base(rateUs, playButtonPosNew, general, init)
        {
            this.advancedSettings = advancedSettings;
        }

        /// <summary>
        /// Reads the "advanced" part of the "game" section of the given config.
        /// </summary>
        public AdvancedGameConfig(IConfig rootConfig) : base(rootConfig)
        {
            // The base constructor has already read the shared parts from rootConfig; this one
            // reads only the "game" section.
            var cfg = rootConfig.getSubConfig("game");

            // The three keys feed the AdvancedSettings constructor in order: max fuel, fuel wait
            // seconds, then the free refills flag.
            advancedSettings = cfg.getSubConfig("advanced").mapVal(
                cfg_ => new AdvancedSettings(
                    cfg_.getInt("max-fuel"),
                    cfg_.getInt("fuel-wait-seconds"),
                    cfg_.getBool("free-refills")
                )
            );
        }

        public override string ToString()
        {
            // Leaves out init settings and puts no separators between the entries.
            return "GameConfig[" + 
                   string.Format("{0}: {1}", "advancedSettings", advancedSettings) + 
                   string.Format("{0}: {1}", "rateUs", rateUs) + 
                   string.Format("{0}: {1}", "playButtonPosNew", playButtonPosNew) + 
                   string.Format("{0}: {1}", "general", general) + "]";
        }
    }

    /// <summary>
    /// Built-in settings used when no settings are read.
    /// </summary>
    public static class DefaultGameConfigs
    {
        /// <summary>
        /// Passed as the second argument of generalGameSettings below.
        /// </summary>
        private static readonly ImmutableArray<Screens.enums.ScreensEnum> showBannerScreens =
            ImmutableArray.Create(
                Screens.enums.ScreensEnum.Play,
                Screens.enums.ScreensEnum.LevelFinished,
                Screens.enums.ScreensEnum.CarSelect
            );

        private static readonly ImmutableArray<Screens.enums.ScreensEnum> showOfferwallScreens =
            ImmutableArray.Create(
                Screens.enums.ScreensEnum.Start,
                Screens.enums.ScreensEnum.LevelFinished
            );
        
        /// <summary>
        /// Built from a 120-second duration made with the seconds() extension.
        /// </summary>
        private static readonly RateUsData rateUs = new RateUsData(120.seconds());
        private static readonly PlayButtonPosNew playButtonPos = new PlayButtonPosNew(0.17f, 0.75f, 1f);
        /// <summary>
        /// Static initializers run in textual order, so the two screen arrays must stay declared
        /// above this line; declared after it, they would be passed as default arrays.
        /// </summary>
        private static readonly GeneralGameSettings generalGameSettings = new GeneralGameSettings(true, showBannerScreens, showOfferwallScreens,
            false, false);
        private static readonly InitGameSettings initGameSettings = new InitGameSettings(1, 2);

        /// <summary>
        /// Lottery price 500, extra car 1000, world unlock 5000; the buy box button shows only on
        /// car select.
        /// </summary>
        public static readonly FKRsGameConfig fkrs = new FKRsGameConfig(
            rateUs, playButtonPos, generalGameSettings, initGameSettings,
            new CarSelectCfg(true, 1.05f, 0.7f, 0.7f, 860, 660, 4u),
            new GeneralGameSettingsKids(90f, false),
            new CoinsSettings(
                new CoinsSettings.Lottery(500, 1000), 5000,
                ImmutableArray.Create(Screens.enums.ScreensEnum.CarSelect)
            ),
            new LevelFinishRewards(0.01f, ImmutableArray.Create<uint>(3, 10, 20, 35), 0.1f, new FRange(-0.15f, 0.1f)),
            new TiltControlSettings(false)
        );

        /// <summary>
        /// The tilt settings come first here, unlike the argument order of the other two configs.
        /// </summary>
        public static readonly PonyGameConfig pony = new PonyGameConfig(
            new TiltControlSettings(false), rateUs, playButtonPos, generalGameSettings, initGameSettings
        );

        /// <summary>
        /// By the argument order of AdvancedSettings, this means max fuel 5, a 300-second fuel wait
        /// and no free refills.
        /// </summary>
        public static readonly AdvancedGameConfig advanced = new AdvancedGameConfig(
            rateUs, playButtonPos, generalGameSettings, initGameSettings,
            new AdvancedSettings(5, 300, false)
        );
    }
}
