/*
 * App-wide audio toggles that start from the game config's defaults and are applied by muting the
 * music and SFX channels on the game manager.
 */
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Engine.Settings;

namespace Assets.Scripts.Game.Profile
{
    public class CubeAppSettings : AppSettings
    {
        [Persisted]
        public bool MusicEnabled { get; set; }

        [Persisted]
        public bool SFXEnabled { get; set; }

        public CubeAppSettings()
        {
            MusicEnabled = GameConfig.DefaultAudioValues.MusicEnabled;
            SFXEnabled = GameConfig.DefaultAudioValues.SFXEnabled;
        }

        /// <summary>
        /// The passed manager must be the game's GameManager, or the cast throws. A disabled
        /// channel is muted and an enabled one unmuted.
        /// </summary>
        public override void ApplySettings(Engine.Game.AbstractGameManager gameManager)
        {
            var cubeManager = (GameManager)gameManager;

            cubeManager.AudioManager.SetChannelMute(AudioChannelType.Music, !MusicEnabled);
            cubeManager.AudioManager.SetChannelMute(AudioChannelType.SFX, !SFXEnabled);
        }
    }
}
