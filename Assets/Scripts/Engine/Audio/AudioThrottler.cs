using UnityEngine;

namespace Assets.Scripts.Engine.Audio
{
    /// <summary>
    /// High frequency audio can chew lots of processing overhead if clips are played 
    /// repeatedly very often. Audio has to be mixed with other AudioSources playing
    /// at the same. This is often unnecessary, so this AudioThrottler implements to
    /// logic to constrain how frequently a sound of a particular class can be played
    /// This is primarily of use for high frequency sounds, that might be repeated
    /// several times a second, such as collision audio.
    /// </summary>
    class AudioThrottler
    {
        /// <summary>
        /// Limits how often clips play through one manager; one shared timestamp covers every clip
        /// and channel passed to this instance.
        /// </summary>
        private AudioManager audioManager;

        public AudioThrottler(AudioManager audioManager, float minInterval = 0.08f)
        {
            MinimumInterval = minInterval;
            this.audioManager = audioManager;
        }

        public float MinimumInterval { get; set; }

        private float lastPlayTime;

        public void Play(AudioChannelType audioChannel, AudioClip audioClip)
        {
            // A lastPlayTime of 0 means nothing has played yet. A play at exactly Time.time 0
            // leaves this test true, so the next call also plays.
            if (this.lastPlayTime == 0 || Time.time - this.lastPlayTime > MinimumInterval)
            {
                this.lastPlayTime = Time.time;
                this.audioManager.PlayOneOffAudio(audioChannel, audioClip);
            }
        }
    }
}
