/*
 * Wraps an AudioSource with the sound's own volume factor and an optional fade. AudioChannel
 * drives Update each frame and calls Destroy when the source ends.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Engine.Audio
{
    /// <summary>
    /// Pairs an AudioSource with its own volume, before the channel volume is applied, and any
    /// active fade.
    /// </summary>
    class GameAudio
    {
        public GameAudio(AudioSource audioSource, float volume = 1.0f)
        {
            AudioSource = audioSource;
            FadeData = null;
            Volume = volume;
        }

        public AudioSource AudioSource { get; set; }
        public FadeData FadeData { get; set; }
        public float Volume { get; private set; }

        /// <summary>
        /// Replaces any fade already running. The old fade's callback is dropped without being run.
        /// </summary>
        public void Fade(float startVolume, float targetVolume, float duration, Action fadeCompleteCallback = null)
        {
            this.FadeData = new FadeData(startVolume, targetVolume, duration, fadeCompleteCallback);
        }

        public void Update(float dt)
        {
            if (this.FadeData != null)
            {
                this.FadeData.Update(dt);
                // FadeData is not cleared after a fade ends, so every Update keeps writing the
                // fade's final volume to the source.
                this.AudioSource.volume = this.FadeData.Volume;
            }
        }

        public void Destroy()
        {
            FadeData = null;
            // Destroys the whole GameObject that holds the source, not just the component.
            UnityEngine.Object.Destroy(AudioSource.gameObject);
        }
    }
}
