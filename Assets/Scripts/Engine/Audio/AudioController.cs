/*
 * Plays sound effects and music for an entity through two AudioSource components on the same
 * object: one for one-shot effects and one for music. Effects are picked at random from a per-type
 * list of clips, each with its own volume. Music is driven by a small state machine advanced in
 * OnGameUpdate. PlayMusic and StopMusic only set the state and timers, and each frame's update
 * lerps the music volume.
 */
using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Engine.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Engine.Audio
{
    /// <summary>
    /// Only one AudioSource is guaranteed here, but OnInitialise reads two, so a second must be
    /// added by hand.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    [ExecuteInEditMode()]
    public abstract class AudioController : GameEntity
    {
        //////////////////////////////////////////////////////////////////////////////////////////////
        //
        // InternalClasses
        //
        //////////////////////////////////////////////////////////////////////////////////////////////

        [System.Serializable]
        public class AudioList
        {
            public List<AudioClip> AudioClips = new List<AudioClip>();
            /// <summary>
            /// Parallel to AudioClips: PlayClip reads Volumes at the same index as the chosen clip,
            /// so this list needs an entry for every clip.
            /// </summary>
            public List<float> Volumes = new List<float>();  // One volume per clip.

            public AudioList()
            {
                AudioClips = new List<AudioClip>();
                Volumes = new List<float>();
            }
        }

        /// <summary>
        /// Invalid means no music is playing, and StopMusic ignores calls in that state. Playing is
        /// left alone by OnGameUpdate.
        /// </summary>
        public enum MusicState
        {
            Invalid = -1,
            FadingIn = 0,
            Playing = 1,
            FadingOut = 2,
        }

        //////////////////////////////////////////////////////////////////////////////////////////////
        //
        // Variables
        //
        //////////////////////////////////////////////////////////////////////////////////////////////

        private AudioSource sfxSource;
        private AudioSource musicSource;

        [SerializeField]
        private AudioList[] audioList = new AudioList[MAX_AUDIO_LIST_SIZE];

        /// <summary>
        /// Fixes how many audio types the serialized audioList can hold, so type indexes must stay
        /// below 32.
        /// </summary>
        private static readonly int MAX_AUDIO_LIST_SIZE = 32;

        /// <summary>
        /// Peak music volume. The fade lerp yields a 0..1 factor that is multiplied by this value.
        /// </summary>
        private float musicVolume = 1.0f;

        private MusicState musicState = MusicState.Invalid;
        private float musicFadeTimer;
        private float musicFadeDuration;

        //////////////////////////////////////////////////////////////////////////////////////////////
        //
        // BuiltInFunctions
        //
        //////////////////////////////////////////////////////////////////////////////////////////////

        // Use this for initialization
        protected override void OnInitialise()
        {
            // Index 0 is the effects source and index 1 is the music source, in component order on
            // the GameObject.
            var sources = GetComponents<AudioSource>();
            sfxSource = sources[0];
            musicSource = sources[1];
        }

        /// <summary>
        /// Subclasses override these two methods to say how many audio types exist and what each is
        /// called. The defaults report no types.
        /// </summary>
        public virtual int Editor_GetNumAudioTypes()
        {
            return 0;
        }

        public virtual string Editor_GetAudioName(int type)
        {
            return "Invalid";
        }

        public AudioList Editor_GetAudioClips(int type)
        {
            return audioList[type];
        }

        /// <summary>
        /// The source starts at volume 0 and rises from the next update. Calling this during a
        /// fade-out restarts the fade-in from silence.
        /// </summary>
        public void PlayMusic(float fadeDuration, float volume)
        {
            musicState = MusicState.FadingIn;
            musicFadeDuration = fadeDuration;
            musicFadeTimer = 0.0f;
            musicVolume = volume;

            // Start playing.
            musicSource.Play();
            // Volume should be 0 on fade in.
            musicSource.volume = 0.0f;
        }

        /// <summary>
        /// The fade-out always starts from full musicVolume, not from the volume reached so far, so
        /// stopping mid fade-in can jump the volume up.
        /// </summary>
        public void StopMusic(float fadeDuration)
        {
            // No need to do anything if no music is being played.
            if (musicState != MusicState.Invalid)
            {
                // Fade out music.
                musicState = MusicState.FadingOut;
                musicFadeDuration = fadeDuration;
                musicFadeTimer = 0.0f;
            }
        }

        protected override void OnGameUpdate(float dt)
        {
            if (musicState == MusicState.FadingIn)
            {
                musicFadeTimer += dt;

                // For example, with a 2 s fade and 0.5 s elapsed the fraction is 0.25, giving 0.25
                // × musicVolume. With a zero duration and dt > 0 the fraction is infinite, and
                // Lerp clamps it, so the fade finishes at once.
                float fadePercentageComplete = musicFadeTimer / musicFadeDuration;

                // Calculate new volume.
                float currVolume = Mathf.Lerp(0.0f, 1.0f, fadePercentageComplete);
                musicSource.volume = currVolume * musicVolume;

                if (fadePercentageComplete >= 1.0f)
                {
                    musicState = MusicState.Playing;
                }
            }
            else if (musicState == MusicState.FadingOut)
            {
                musicFadeTimer += dt;

                float fadePercentageComplete = musicFadeTimer / musicFadeDuration;

                // Calculate new volume.
                float currVolume = Mathf.Lerp(1.0f, 0.0f, fadePercentageComplete);
                musicSource.volume = currVolume * musicVolume;

                if (fadePercentageComplete >= 1.0f)
                {
                    // Returning to Invalid lets a later StopMusic be ignored and lets PlayMusic
                    // start cleanly.
                    musicState = MusicState.Invalid;
                    musicSource.Stop();
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////////////////////////
        //
        // ExternalHelperFunctions
        //
        //////////////////////////////////////////////////////////////////////////////////////////////

        public void PlayClip(int clipType)
        {
            PlayClip(clipType, 1.0f);
        }

        /// <summary>
        /// The final volume is the caller's volume times the clip's stored volume. For example, 0.5
        /// × 0.8 gives 0.4 on the effects source.
        /// </summary>
        public void PlayClip(int clipType, float volume)
        {
            // Get the clip to play.
            var audioClipList = audioList[clipType].AudioClips;
            // Get random sound effect from list of same sound types.
            int randomClipIndex = MathUtils.GetRandInt(audioClipList.Count - 1);
            var clip = audioClipList[randomClipIndex];
            var vol = audioList[clipType].Volumes[randomClipIndex];
            // Play the clip.
            sfxSource.PlayOneShot(clip, volume * vol);
        }
    }
}
