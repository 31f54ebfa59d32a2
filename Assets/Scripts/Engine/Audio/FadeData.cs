/*
 * Interpolates a volume from a start value to a target value over a duration and runs an optional
 * callback once when it finishes. GameAudio creates one per fade and reads Volume after each
 * Update.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Engine.Audio
{
    class FadeData
    {
        private readonly float startVolume;
        private readonly float targetVolume;
        private float duration;

        private readonly Action fadeCompleteCallback;

        private float fadeTimer;

        public FadeData(float startVolume, float targetVolume, float duration, Action fadeCompleteCallback = null)
        {
            Volume = this.startVolume = startVolume;
            this.targetVolume = targetVolume;
            this.duration = duration;
            this.fadeCompleteCallback = fadeCompleteCallback;
        }

        public float Volume { get; private set; }

        public void Update(float dT)
        {
            // A duration of zero or less, given at construction or set after completion, freezes
            // Volume at its last value and never runs the callback.
            if (duration <= 0.0f)
            {
                return;
            }

            fadeTimer += dT;

            this.Volume = Mathf.Lerp(startVolume, targetVolume, fadeTimer/duration);

            if (fadeTimer >= duration)
            {
                if (this.fadeCompleteCallback != null) 
                {
                    this.fadeCompleteCallback();
                }
                // Zeroing the duration makes later Updates no-ops, so the callback cannot fire
                // twice.
                duration = 0.0f;
            }
        }

    }
}
