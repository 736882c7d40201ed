/*
 * Holds the settings every game type shares, filled either from ready values or from a parsed
 * config tree. The reading constructor walks the root's "game" section, reads its "rate-us",
 * "play-button-pos", "general" and "init" subsections, and builds one settings object from each.
 * Subclasses call it first and then read their own keys from the same root.
 */
using System.Collections.Immutable;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Configuration
{
    /// <summary>
    /// The settings every game type shares, read from the config's "game" section.
    /// </summary>
    public abstract class GameConfigBase
    {
        public readonly RateUsData rateUs;
        public readonly PlayButtonPosNew playButtonPosNew;
        public readonly GeneralGameSettings general;
        public readonly InitGameSettings init;

        protected GameConfigBase(RateUsData rateUs, PlayButtonPosNew playButtonPosNew, GeneralGameSettings general,
            InitGameSettings init)
        {
            this.rateUs = rateUs;
            this.playButtonPosNew = playButtonPosNew;
            this.general = general;
            this.init = init;
        }

        /// <summary>
        /// Whatever this constructor throws is caught by Loader.readConfig, which then falls back
        /// to the game type's default config.
        /// </summary>
        protected GameConfigBase(IConfig rootConfig)
        {
            var cfg = rootConfig.getSubConfig("game");
            rateUs = new RateUsData(cfg.getSubConfig("rate-us").getInt("delay-seconds").seconds());
            var pos = cfg.getSubConfig("play-button-pos");
            playButtonPosNew = new PlayButtonPosNew(pos.getFloat("x"), pos.getFloat("y"), pos.getFloat("scale"));
            var gen = cfg.getSubConfig("general");
            general = new GeneralGameSettings(
                gen.getBool("always-refresh-banner"),
                screens(gen, "show-banner-screens"),
                screens(gen, "show-offerwall-screens"),
                gen.getBool("show-no-ads-button"),
                gen.getBool("parental-gate")
            );
            var ini = cfg.getSubConfig("init");
            init = new InitGameSettings(ini.getInt("unlocked-worlds"), ini.getInt("unlocked-cars"));
        }

        /// <summary>
        /// Reads the string list under key and maps each entry to a ScreensEnum by screen name
        /// through ScreenEnum2. The result is an immutable array, so the settings can't change
        /// later.
        /// </summary>
        static ImmutableArray<ScreensEnum> screens(IConfig cfg, string key) =>
            cfg.getList(key, Config.stringParser.flatMap(ScreenEnum2.getEnumFromScreenName)).ToImmutableArray();
    }
}
