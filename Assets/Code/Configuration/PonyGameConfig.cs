/*
 * Game config for the pony game type: the shared settings plus tilt-control settings, built either
 * from given values or from the root config.
 */
using com.beltelor.LORVARELLib.Configuration;

namespace Assets.Code.Configuration
{
    public class PonyGameConfig : GameConfigBase, IConfigWithTilt
    {
        public TiltControlSettings tiltControlSettings { get; }

        public PonyGameConfig(TiltControlSettings tiltControlSettings, RateUsData rateUs,
            PlayButtonPosNew playButtonPosNew, GeneralGameSettings general, InitGameSettings init
        ) : base(rateUs, playButtonPosNew, general, init)
        {
            this.tiltControlSettings = tiltControlSettings;
        }

        /// <summary>
        /// The base constructor reads the shared sections first; the tilt settings then come from
        /// the same "game" section.
        /// </summary>
        public PonyGameConfig(IConfig rootConfig) : base(rootConfig)
        {
            tiltControlSettings = TiltControlSettings.read(rootConfig.getSubConfig("game"));
        }

        public override string ToString() =>
            $"GameConfig[tilt: {tiltControlSettings}, rateUs: {rateUs}, playButtonPosNew: {playButtonPosNew}, " +
            $"general: {general}, init: {init}]";
    }
}
