using Assets.Scripts.Engine.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Engine.Audio
{
    /// <summary>
    /// Owns the audio for one AudioChannelType: a shared one-shot source plus one child AudioSource
    /// per addressed sound, keyed by sound ID. Initialise must run before any play call, since both
    /// depend on AudioParent.
    /// </summary>
    public class AudioChannel
    {
        private readonly AudioChannelType channelType;
        /// <summary>
        /// Keyed by sound ID; an entry stays here until Update sees its source is neither playing
        /// nor paused, then it is destroyed.
        /// </summary>
        private readonly Dictionary<string, GameAudio> playingAudio;
        private readonly HashSet<string> pausedAudio = new HashSet<string>();
        private AudioSource oneOffSource;

        public AudioChannel(AudioChannelType channelType)
        {
            this.channelType = channelType;
            oneOffSource = null;
            playingAudio = new Dictionary<string, GameAudio>();
            // Channel volume multiplies each sound's own volume, so 1.0 leaves per-sound volumes
            // unchanged.
            Volume = 1.0f;
        }

        public bool Mute { get; private set; }
        public float Volume { get; private set; }
        private GameObject AudioParent { get; set; }

        public void Initialise(Transform audioGroupParent)
        {
            AudioParent = new GameObject(channelType.ToString());
            AudioParent.transform.SetParent(audioGroupParent);

            oneOffSource = CreateAudioSource(AudioParent.transform, "AudioSource(OneOff)");
        }

        private static AudioSource CreateAudioSource(Transform parentTransform, string preferedName = "")
        {
            AudioSource audioSource = new GameObject(preferedName == string.Empty ? "AudioSource" : preferedName).AddComponent<AudioSource>();
            audioSource.transform.SetParent(parentTransform);
            audioSource.transform.localPosition = Vector3.zero;
            return audioSource;
        }

        public void Update(float dt)
        {
            // update playing audio
            foreach (GameAudio audio in playingAudio.Values)
            {
                audio.Update(dt);
            }

            // remove audio sources that are stopped
            playingAudio.Where(x => !x.Value.AudioSource.isPlaying && !pausedAudio.Contains(x.Key)).ToList().ForEach(x =>
            {
                playingAudio.Remove(x.Key);
                x.Value.Destroy();
            });
        }

        /// <summary>
        /// Plays a one shot audio.
        /// Note: One offs currently cannot be addressed by their ID. If this is needed,
        /// use audio source PlayAudio instead.
        /// </summary>
        /// <param name="clip">The audio clip to play</param>
        /// <param name="volume">The volume to play the audio</param>
        /// <param name="audioID">The stringID of the audio source</param>
        public void PlayOneOffAudio(AudioClip clip, float volume = 1.0f, string audioID = null)
        {
            if (audioID == null)
            {
                oneOffSource.PlayOneShot(clip, volume * Volume);
            }
            else
            {
                // The channel volume is applied inside PlayAudio.
                PlayAudio(clip, audioID, 0.0f, volume);
            }
        }

        /// <summary>
        /// Plays a one shot 3D audio. Currently does not support audioIDs.
        /// This will not change any properties of the volume, e.g. if the volume on the channel is
        /// changed after calling, it will no longer be accurate.
        /// If you need such properties, re-consider using the PlayOneOffAudio version based on an
        /// AudioSource instead.
        /// </summary>
        /// <param name="clip">The audio clip to play</param>
        /// <param name="point">The world position to play the clip</param>
        /// <param name="volume">The volume of the audio</param>
        /// <param name="audioID">The stringID of the audio. Currently not supported</param>
        public void PlayOneOffAudio(AudioClip clip, Vector3 point, float volume = 1.0f, string audioID = null)
        {
            if (audioID == null)
            {
                // PlayClipAtPoint makes its own temporary source, so later SetMute or SetVolume
                // calls on this channel do not reach it.
                AudioSource.PlayClipAtPoint(clip, point, volume * Volume);
            }
            else
            {
                throw new NotImplementedException("3D audio is not yet supported with an audio id.");
            }
        }

        /// <summary>
        /// Plays an audio source with the given clip, at the specififed volume.
        /// Can be addressed via the audioID. Does nothing if the sound is already playing.
        /// </summary>
        /// <param name="clip">The audio clip to play</param>
        /// <param name="soundID">The stringID of the audio</param>
        /// <param name="fadeDuration">Time it takes to fade in</param>
        /// <param name="volume">Volume of the audio</param>
        /// <param name="loop">Should the clip loop</param>
        public void PlayAudio(AudioClip clip, string soundID, float fadeDuration = 0.0f, float volume = 1.0f, bool loop = false)
        {
            // A second call with the same ID is ignored, even with a different clip, until the
            // first sound is removed in Update.
            if (playingAudio.ContainsKey(soundID))
            {
                return;
            }

            var audioSource = CreateAudioSource(AudioParent.transform, soundID);
            audioSource.clip = clip;
            audioSource.mute = Mute;
            audioSource.loop = loop;
            float newVolume = volume * Volume;
            GameAudio gameAudio = new GameAudio(audioSource, volume);
            // A fade starts at 0, and the source's volume is written by GameAudio.Update on later
            // frames.
            if (fadeDuration > 0.0f)
            {
                gameAudio.Fade(0.0f, newVolume, fadeDuration);
            }
            else
            {
                gameAudio.AudioSource.volume = newVolume;
            }
            
            // Added before Play so the entry exists when Update next runs; Update removes any
            // source that is neither playing nor paused.
            playingAudio.Add(soundID, gameAudio);
            gameAudio.AudioSource.Play();
        }

        /// <summary>
        /// Pauses all audio in the channel.
        /// </summary>
        /// <param name="fadeOutDuration">The time period to fade the audio out over</param>
        public void PauseAllAudio(float fadeOutDuration = 0.0f)
        {
            playingAudio.ForEach(x => PauseAudio(x.Value, fadeOutDuration));
            pausedAudio.UnionWith(playingAudio.Keys);
        }

        /// <summary>
        /// Checks if this channel has any audio
        /// </summary>
        /// <returns>True if it has an audio'</returns>
        public bool HasAudio()
        {
            return playingAudio.Count > 0;
        }

        /// <summary>
        /// Pauses the specified audio
        /// </summary>
        /// <param name="audioID">The stringID of the audio to pause</param>
        /// <param name="fadeOutDuration">The time period to fade the audio out over</param>
        public void PauseAudio(string audioID, float fadeOutDuration = 0.0f)
        {
            // Throws KeyNotFoundException for an unknown ID, unlike StopAudio, which ignores
            // unknown IDs.
            PauseAudio(playingAudio[audioID], fadeOutDuration);
            pausedAudio.Add(audioID);
        }

        /// <summary>
        /// Pauses the specified GameAudio object
        /// </summary>
        /// <param name="gameAudio"></param>
        /// <param name="fadeOutDuration">The time period to fade the audio out over</param>
        private static void PauseAudio(GameAudio gameAudio, float fadeOutDuration)
        {
            // If no fade out required, immediately pause
            if (fadeOutDuration <= 0.0f)
            {
                gameAudio.AudioSource.Pause();
            }
            else  // Otherwise, lerp the volume to 0
            {
                // Pause runs as the fade-complete callback, so the source keeps playing at falling
                // volume until the fade ends.
                gameAudio.Fade(gameAudio.AudioSource.volume, 0.0f, fadeOutDuration, gameAudio.AudioSource.Pause);
            }
        }

        /// <summary>
        /// Resumes all audio.
        /// </summary>
        /// <param name="fadeInDuration">Duration of the fade in (seconds)</param>
        public void ResumeAllAudio(float fadeInDuration = 0.0f)
        {
            playingAudio.ForEach(x => ResumeAudio(x.Value, fadeInDuration));
            pausedAudio.Clear();
        }

        /// <summary>
        /// Resumes playing the audio with the given id
        /// </summary>
        /// <param name="audioID">The stringID of the audio to resume</param>
        /// <param name="fadeInDuration">Duration of the fade in (seconds)</param>
        public void ResumeAudio(string audioID, float fadeInDuration = 0.0f)
        {
            // Throws KeyNotFoundException for an unknown ID.
            ResumeAudio(playingAudio[audioID], fadeInDuration);
            pausedAudio.Remove(audioID);
        }

        private void ResumeAudio(GameAudio gameAudio, float fadeInDuration = 0.0f)
        {
            if (fadeInDuration > 0.0f)
            {
                // gameAudio.Volume is the sound's own volume, so the channel volume is applied here.
                gameAudio.Fade(0.0f, gameAudio.Volume * Volume, fadeInDuration);
            }
            else
            {
                gameAudio.AudioSource.volume = gameAudio.Volume * Volume;
            }
            gameAudio.AudioSource.Play();
        }

        /// <summary>
        /// Stop playing all audio
        /// </summary>
        /// <param name="fadeOutDuration">Duration of the fade out (seconds)</param>
        public void StopAllAudio(float fadeOutDuration = 0.0f)
        {
            playingAudio.ForEach(x => StopAudio(x.Value, fadeOutDuration));
            pausedAudio.Clear();
        }

        /// <summary>
        /// Stops the audio with the specified ID
        /// </summary>
        /// <param name="audioID">The stringID of the audio to stop</param>
        /// <param name="fadeOutDuration">Duration of the fade out (seconds)</param>
        public void StopAudio(string audioID, float fadeOutDuration = 0.0f, Action onComplete = null)
        {
            if (playingAudio.ContainsKey(audioID))
            {
                StopAudio(playingAudio[audioID], fadeOutDuration, onComplete);
                pausedAudio.Remove(audioID);
            }
        }

        private static void StopAudio(GameAudio audio, float fadeOutDuration = 0.0f, Action onComplete = null)
        {
            if (fadeOutDuration <= 0.0f)
            {
                audio.AudioSource.Stop();
                // With no fade, onComplete runs at once, in the same call.
                if (onComplete != null)
                {
                    onComplete();
                }
            }
            else
            {
                // Set the fadecompletecallback to stop the audio when complete.
                audio.Fade(audio.AudioSource.volume, 0.0f, fadeOutDuration, () =>
                {
                    audio.AudioSource.Stop();
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });               
            }
        }

        /// <summary>
        /// Toggles whether an audio should play
        /// </summary>
        public void SetMute(bool mute)
        {
            // Stored so sources created later by PlayAudio start with the same mute state.
            Mute = mute;
            if (oneOffSource != null)
            {
                oneOffSource.mute = mute;
            }
            foreach (var source in playingAudio.Values)
            {
                source.AudioSource.mute = mute;
            }
        }

        /// <summary>
        /// Sets the current volume of the audio channel
        /// </summary>
        public void SetVolume(float volume)
        {
            Volume = volume;
            foreach (var source in playingAudio.Values)
            {
                // Each source keeps its own volume factor; a running fade overwrites it on the next
                // Update.
                source.AudioSource.volume = source.Volume * volume;
            }
        }
    }
}
