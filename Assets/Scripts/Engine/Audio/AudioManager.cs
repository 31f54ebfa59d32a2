using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Engine.Audio
{
    /// <summary>
    /// Holds one AudioChannel per AudioChannelType value and passes calls to the channel named by
    /// type.
    /// </summary>
    public class AudioManager : AbstractGameComponent
    {
        private const string AUDIO_GROUP_PREFAB_PATH = @"Audio/AudioGroup";

        private readonly Dictionary<AudioChannelType, AudioChannel> audioChannels;

        // Times the completion callbacks of positional one-off clips.
        private readonly TimerManager playbackTimers = new TimerManager();

        public AudioManager()
        {
            audioChannels = new Dictionary<AudioChannelType, AudioChannel>();
            foreach (AudioChannelType channelType in Enum.GetValues(typeof(AudioChannelType)))
            {
                // Every enum value gets a channel, so lookups by type cannot miss.
                audioChannels[channelType] = new AudioChannel(channelType);
            }

            StreamAudioTask = null;
        }

        public AudioGroup AudioGroup { get; private set; }
        private Media.Audio.StreamAudioTask StreamAudioTask { get; set; }

        public override TaskChain GetInitialisationTasks()
        {
            TaskChain result = base.GetInitialisationTasks();

            // Channels need the AudioGroup transform, so they are set up only after the base
            // initialisation tasks.
            result.AddFunctionCallTask(SetupObjects);

            return result;
        }

        public void SetupObjects()
        {
            AudioGroup = InstantiatePrefab(AUDIO_GROUP_PREFAB_PATH).GetComponent<AudioGroup>();

            audioChannels.Values.ForEach(x => x.Initialise(AudioGroup.transform));
        }

        public override void GameUpdate(float dt)
        {
            base.GameUpdate(dt);

            audioChannels.Values.ForEach(x => x.Update(dt));
            playbackTimers.Update(dt);
        }

        private static GameObject InstantiatePrefab(string path)
        {
            return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
        }

        public bool GetChannelMuteState(AudioChannelType channel)
        {
            return audioChannels[channel].Mute;
        }

        public void SetChannelMute(AudioChannelType type, bool value)
        {
            audioChannels[type].SetMute(value);
        }

        public void SetChannelVolume(AudioChannelType type, float volume)
        {
            audioChannels[type].SetVolume(volume);
        }

        /// <summary>
        /// Fetches an AudioClip from the use mod, and returns it to the player. 
        /// This does not cache the audio.
        /// </summary>
        /// <param name="channel">The channel to send the audioclip to.</param>
        /// <param name="filename">The name of the file in the user mod to fetch.</param>
        /// <param name="autoPlay">Whether to auto-play the audio.</param>
        /// <param name="OnStreamReadyCallback">The callback action to perform when loading the audio
        /// succeeded.
        /// Variable type: A pointer to the AudioClip produced while loading the file.</param>
        /// <param name="OnStreamFailedCallback">The callback action to perform when loading the 
        /// audio failed.</param>
        public void StreamAudio(AudioChannelType channel,
                                string filename,
                                bool autoPlay,
                                Action<AudioClip> OnStreamReadyCallback = null,
                                Action OnStreamFailedCallback = null)
        {
            // Only one stream runs at a time; starting a new one cancels the one before it.
            CancelAudioStreamTask();
            StreamAudioTask = new Media.Audio.StreamAudioTask(filename);
            StreamAudioTask.Execute((www) =>
            {
                // Execute the action in the tasks
                if (autoPlay)
                {
                    // Played unaddressed on the channel's shared one-shot source.
                    audioChannels[channel].PlayOneOffAudio(www.audioClip);
                }
                // Cleared before the user callback, so that callback may start another stream.
                StreamAudioTask = null;
                
                if (OnStreamReadyCallback != null)
                {
                    OnStreamReadyCallback(www.audioClip);
                }
            },
            (obj) =>
            {
                // Clear the current audio loading task from the task.
                OnAudioStreamFailed(obj);
                if (OnStreamFailedCallback != null)
                {
                    OnStreamFailedCallback();
                }
            });
        }

        private void OnAudioStreamFailed(object obj)
        {
            StreamAudioTask = null;
        }

        public void CancelAudioStreamTask()
        {
            if (StreamAudioTask != null)
            {
                StreamAudioTask.Cancel();
                StreamAudioTask = null;
            }
        }

        public void PlayOneOffAudio(AudioChannelType channel, AudioClip clip, float volume = 1.0f, string audioID = null)
        {
            audioChannels[channel].PlayOneOffAudio(clip, volume, audioID);
        }

        /// <summary>
        /// Plays an audio clip at the specific world point. This method should only be called when 
        /// the volume is expected to remain the same over the lifetime of the clip. If the volume changes, 
        /// this will not be reflected in the 3rd party system.
        /// </summary>
        /// <param name="clip">The audio clip to play at the world point</param>
        /// <param name="point">World position in 3D space to playback clip</param>
        /// <param name="volume">The volume at which to play the audio in the range [0,1]</param>
        public void PlayOneOffAudio(AudioChannelType channel, AudioClip clip, Vector3 point, float volume = 1.0f, Action onPlaybackComplete = null)
        {
            // onPlaybackComplete is invoked from GameUpdate once the clip's length has elapsed.
            audioChannels[channel].PlayOneOffAudio(clip, point, volume);
            if (onPlaybackComplete != null)
            {
                playbackTimers.RequestTimer(clip.length, onPlaybackComplete);
            }
        }

        /// <summary>
        /// Plays a looping audio clip by its id on the desired channel. Will not do anything if 
        /// the clip is already playing.
        /// </summary>
        /// <param name="channel">The channel the audio should play on</param>
        /// <param name="clip">The audio to play</param>
        public void PlayLoopingAudio(AudioChannelType channel, AudioClip clip, string id, float fadeDuration = 0.0f, float volume = 1.0f)
        {
            // Looping sounds are addressed by id; a repeated id is ignored while it is still
            // tracked.
            audioChannels[channel].PlayAudio(clip, id, fadeDuration, volume, true);
        }

        public void PauseAllLoopingAudio(float fadeOutDuration = 0.0f)
        {
            audioChannels.Values.ForEach(x => x.PauseAllAudio(fadeOutDuration));
        }

        public void PauseAllLoopingAudio(AudioChannelType channel, float fadeOutDuration = 0.0f)
        {
            audioChannels[channel].PauseAllAudio(fadeOutDuration);
        }

        public void PauseLoopingAudio(AudioChannelType channel, string id, float fadeOutDuration = 0.0f)
        {
            // Throws on an unknown id; see AudioChannel.PauseAudio.
            audioChannels[channel].PauseAudio(id, fadeOutDuration);
        }

        public void ResumeAllAudio(float fadeInDuration = 0.0f)
        {
            audioChannels.Values.ForEach(x => x.ResumeAllAudio(fadeInDuration));
        }

        public void ResumeAllAudio(AudioChannelType channel, float fadeInDuration = 0.0f)
        {
            audioChannels[channel].ResumeAllAudio(fadeInDuration);
        }

        public void ResumeAudio(AudioChannelType channel, string id, float fadeInDuration = 0.0f)
        {
            audioChannels[channel].ResumeAudio(id, fadeInDuration);
        }

        public void StopAllAudio(float fadeOutDuration = 0.0f)
        {
            audioChannels.Values.ForEach(x => x.StopAllAudio(fadeOutDuration));
        }

        public void StopAllAudio(AudioChannelType channel, float fadeOutDuration = 0.0f)
        {
            audioChannels[channel].StopAllAudio(fadeOutDuration);
        }

        public void StopAudio(AudioChannelType channel, string id, float fadeOutDuration = 0.0f, Action onComplete = null)
        {
            // An unknown id is ignored here.
            audioChannels[channel].StopAudio(id, fadeOutDuration, onComplete);
        }

        /// <summary>
        /// The function to call when the application state changes
        /// </summary>
        public void OnApplicationPause(bool value)
        {
            // Check if the app is pausing, or resuming
            if (!value)
            {
                // App resuming so check if we have any music to resume from the music channel
                var musicChannel = audioChannels[AudioChannelType.Music];
                if (musicChannel.HasAudio())
                {
                  // Resumes with no fade and restores each sound's stored level.
                  audioChannels[AudioChannelType.Music].ResumeAllAudio();
                }
            }
        }
    }
}
