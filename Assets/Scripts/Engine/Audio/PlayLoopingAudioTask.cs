/*
 * Task that starts a clip looping under one fixed music ID with a 0.5 s fade-in, and reports
 * completion straight away.
 */
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Audio;
using UnityEngine;

namespace Assets.Scripts.Engine.Audio
{
    class PlayLoopingAudioTask : AbstractTask<object>
    {
        private AudioClip clip;
        private AudioChannelType channel;

        public PlayLoopingAudioTask(AudioClip clip, AudioChannelType channel)
        {
            this.clip = clip;
            this.channel = channel;
        }

        protected override void RunTask()
        {
            // PlayAudio ignores an ID that is already playing, so running this again while the
            // theme plays has no effect.
            GameManager.AudioManager.PlayLoopingAudio(channel, clip, AudioDefines.Music.ValtevoTheme.StringID, 0.5f);
            NotifyResult(null, null);
        }
    }
}
