/*
 * The audio form of MediaStreamer. Ready means the downloaded clip can start playing, and duration
 * is the clip length in seconds, or -1 before a request exists.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Media.Audio
{
    public class AudioStreamer : MediaStreamer
    {
        public AudioStreamer()
            : base()
        {
        }

        protected override bool IsReady()
        {
            return Www == null ? false : Www.GetAudioClip( false, true ).isReadyToPlay;
        }

        public override float GetDuration()
        {
            return Www == null ? -1.0f : Www.audioClip.length;
        }
    }
}
