/*
 * Defines a game config that adds car-select carousel layout, kids settings, coin prices,
 * level-finish rewards and tilt control to the base config. It is either assembled from given
 * values or read from the root config's "game" section. The reading constructor pulls each group
 * from its own subsection and parses screen name lists with a parser that rejects unknown names.
 * It leaves tilt reading to TiltControlSettings.read. Tilt is exposed through a get-only property
 * so the config meets IConfigWithTilt.
 */
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Configuration;
using static com.beltelor.LORVARELLib.Extensions.AnyExts;

namespace Assets.Code.Configuration
{
    public class FKRsGameConfig : GameConfigBase, IConfigWithTilt
    {
        public const uint version = 2;

        public readonly CarSelectCfg carSelectCfg;

        public readonly GeneralGameSettingsKids generalKids;

        public readonly CoinsSettings coins;

        public readonly LevelFinishRewards levelFinishSettings;

        /// <summary>
        /// Get-only, so it is set only in the constructors and cannot change afterwards.
        /// </summary>
        public TiltControlSettings tiltControlSettings { get; }

        /// <summary>
        /// Stores every part exactly as passed, with no checks.
        /// </summary>
        public FKRsGameConfig(RateUsData rateUs, PlayButtonPosNew playButtonPosNew, GeneralGameSettings general,
            InitGameSettings init,
            CarSelectCfg carSelectCfg,
            GeneralGameSettingsKids generalKids,
            CoinsSettings coins,
            LevelFinishRewards levelFinishSettings,
            TiltControlSettings tiltControlSettings
        ) : base(rateUs, playButtonPosNew, general, init)
        {
            this.carSelectCfg = carSelectCfg;
            this.generalKids = generalKids;
            this.coins = coins;
            this.levelFinishSettings = levelFinishSettings;
            this.tiltControlSettings = tiltControlSettings;
        }

        /// <summary>
        /// Maps screen names in the config to screen enum values; an unknown name fails parsing.
        /// </summary>
        static readonly Config.Parser<Screens.enums.ScreensEnum> screensParser =
            Config.stringParser.flatMap(Screens.enums.ScreenEnum2.getEnumFromScreenName);

        /// <summary>
        /// The base constructor reads the shared parts first; every section below comes from the
        /// "game" subsection.
        /// </summary>
        public FKRsGameConfig(IConfig rootConfig) : base(rootConfig)
        {
            var cfg = rootConfig.getSubConfig("game");

            // Scales are floats, spacings are ints and items-per-page is read as unsigned, so a
            // negative value there cannot be stored.
            carSelectCfg = cfg.getSubConfig("car-select").mapVal(
                cfg_ => new CarSelectCfg
                (
                    cfg_.getBool("wrap-carousel-around"),
                    cfg_.getFloat("selected-page-items-scale"),
                    cfg_.getFloat("adjacent-to-selected-page-items-scale"),
                    cfg_.getFloat("other-pages-items-scale"),
                    cfg_.getInt("space-between-selected-and-adjacent-pages"),
                    cfg_.getInt("space-between-other-pages"),
                    cfg_.getUInt("items-per-page")
                )
            );
            
            // The world unlock duration is a float number of seconds, and day unlocks is a flag.
            generalKids = cfg.getSubConfig("general-settings").mapVal(
                cfg_ => new GeneralGameSettingsKids(
                    cfg_.getFloat("world-unlock-duration-seconds"),
                    cfg_.getBool("day-unlocks")
                )
            );

            // Each name in the screen list goes through screensParser, so one unknown screen name
            // fails the whole read.
            coins = cfg.getSubConfig("coin-prices").mapVal(cfg_ => new CoinsSettings(
                new CoinsSettings.Lottery(cfg_.getInt("lottery-price"), cfg_.getInt("lottery-additional-car-price")),
                cfg_.getInt("unlock-world-coin-price"),
                cfg_.getList("screens-to-show-buy-lottery-box-button", screensParser).ToImmutableArray()
            ));

            // Rewards come from the same "coin-prices" section as the coin prices.
            levelFinishSettings = cfg.getSubConfig("coin-prices").mapVal(cfg_ => new LevelFinishRewards(
                cfg_.getFloat("base-car-win-chance"),
                cfg_.getList("guaranteed-car-win-after-x-plays", Config.uintParser).ToImmutableArray(),
                cfg_.getFloat("coins-per-travelled-meter"),
                cfg_.getFRange("coins-earned-random-range")
            ));
            
            // Reads from the "game" section itself rather than from a subsection, unlike the
            // groups above.
            tiltControlSettings = TiltControlSettings.read(cfg);
        }

        public override string ToString()
        {
            // Leaves out kids, coins, rewards, tilt and init settings and puts no separators
            // between the entries.
            return "GameConfig[" + 
                   string.Format("{0}: {1}", "carSelectCfg", carSelectCfg) + 
                   string.Format("{0}: {1}", "rateUs", rateUs) + 
                   string.Format("{0}: {1}", "playButtonPosNew", playButtonPosNew) + 
                   string.Format("{0}: {1}", "general", general) + "]";
        }
    }
}
