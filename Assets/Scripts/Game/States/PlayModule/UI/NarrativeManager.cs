/*
 * Drives the narrative text panel: a queue of linear narration lines and a pool of random idle
 * hints. AddNarrative queues lines and starts playback when the queue was empty. Each line shows
 * for its audio length or its set time, then RemoveNarrative either cross-fades to the next line
 * or fades the whole canvas out. FixedUpdate advances the current fade and fires a hint each time
 * the player's idle time passes another multiple of HINT_TIME. Four fade sequences are built once
 * and reused, and narrativeAnimation points at whichever one is playing.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.States.PlayModule.Narrative;
using Assets.Scripts.Game.States.PlayModule.System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.States.PlayModule.UI
{
    public class NarrativeManager
    {
        private const string CANVAS_FILEPATH = "BPM/UI/NarrativeCanvas";
        /// <summary>
        /// Seconds of player idleness between hints.
        /// </summary>
        private const float HINT_TIME = 60;
        private readonly CanvasGroup canvas;
        private readonly Text narrativeText;
        private readonly List<NarrativeData> idleNarrative;
        private readonly List<NarrativeData> linearNarrative;

        private readonly AnimationSequence fadeCanvasInAnimation;
        private readonly AnimationSequence fadeCanvasOutAnimation;
        private readonly AnimationSequence fadeNarrativeInAnimation;
        private readonly AnimationSequence fadeNarrativeOutAnimation;

        private Timer narrativeTimer;
        private AnimationSequence narrativeAnimation;

        /// <summary>
        /// Player idle time recorded at the last hint or reset. It is used to detect when the
        /// player's idle counter has dropped back.
        /// </summary>
        private float idleTime;
        /// <summary>
        /// Multiplier for the next hint threshold. The next hint fires at HINT_TIME times this
        /// value.
        /// </summary>
        private int idleHintCount = 1;

        public NarrativeManager()
        {
            linearNarrative = new List<NarrativeData>();
            idleNarrative = new List<NarrativeData>();
            var obj = Object.Instantiate(Resources.Load<GameObject>(CANVAS_FILEPATH)) as GameObject;
            canvas = obj.GetComponent<CanvasGroup>();
            canvas.alpha = 0;
            narrativeText = canvas.GetComponentInChildren<Text>();
            narrativeText.text = string.Empty;

            fadeCanvasInAnimation = new AnimationSequence(true).Fade(canvas.transform as RectTransform, 1f, 0, 1, Ease.Linear);
            fadeCanvasOutAnimation = new AnimationSequence(true).Fade(canvas.transform as RectTransform, 1f, 1, 0, Ease.Linear);
            fadeNarrativeInAnimation = new AnimationSequence(true).Fade(narrativeText.rectTransform, 1f, 0, 1, Ease.Linear);
            fadeNarrativeOutAnimation = new AnimationSequence(true).Fade(narrativeText.rectTransform, 1f, 1, 0, Ease.Linear);
        }

        public void FixedUpdate(float dt)
        {
            // Fades advance only here, so the owner must call this every step.
            if(narrativeAnimation != null)
                narrativeAnimation.GameUpdate(dt);
            // The player's idle time fell below the last recorded value, meaning the player acted,
            // so hint spacing restarts at the first threshold.
            if (idleTime > BPMManager.Instance.Player.IdleTime)
            {
                idleHintCount = 1;
                idleTime = BPMManager.Instance.Player.IdleTime;
            }
            // For example, hints fire at 60 s of idleness and again at 120 s, because the count
            // rises to 2 after the first hint.
            if (BPMManager.Instance.Player.IdleTime >= HINT_TIME * idleHintCount)
            {
                idleHintCount++;
                idleTime = BPMManager.Instance.Player.IdleTime;
                Hint();
            }
		}

        public void IdleNarrative(List<NarrativeData> data)
        {
            idleNarrative.AddRange(data);
        }

        /// <summary>
        /// Shows a random idle hint for that narrative's own time. Nothing happens when there are
        /// no idle entries or while linear narration is queued or playing.
        /// </summary>
        public void Hint()
        {
            if (idleNarrative.Count <= 0 || linearNarrative.Count > 0)
                return;

            var randomIdle = UnityEngine.Random.Range(0, idleNarrative.Count);
            var narrative = idleNarrative[randomIdle];

            narrativeAnimation = fadeCanvasInAnimation;

            // The canvas fade-in is reused. When it ends, narrativeAnimation is cleared so
            // FixedUpdate stops updating it.
            narrativeAnimation.Play(DestroyNarrativeAnimation);
            // When the hint's time is up, RemoveNarrative runs. With no linear lines queued, it
            // fades the canvas out.
            narrativeTimer = BPMManager.Instance.TimerManager.RequestTimer(narrative.time,
                () => RemoveNarrative());

            narrativeText.text = narrative.text;
            narrativeTimer.Start();
        }

        private void DestroyNarrativeAnimation()
        {
            narrativeAnimation = null;
        }

        public void ClearIdleNarrative()
        {
            idleNarrative.Clear();
        }

        public void AddNarrative(List<NarrativeData> data)
        {
            // Playback starts only when nothing was queued. Otherwise the new lines wait until the
            // current line is removed.
            var start = linearNarrative.Count <= 0;
            linearNarrative.AddRange(data);
            if (start)
                NextNarrative(true);
        }

        private void NextNarrative(bool firstNarrative)
        {
            // The first line fades in the whole canvas. Later lines only fade in the text, because
            // the canvas is already visible.
            narrativeAnimation = firstNarrative ? fadeCanvasInAnimation : fadeNarrativeInAnimation;

            var narrative = linearNarrative.First();

            var narrativeAudio = narrative.audio;
            var playAudio = narrativeAudio.Clip != null;
            if (playAudio)
				narrativeAudio.Play ();

            narrativeText.text = narrative.text;
            narrativeAnimation.Play(DestroyNarrativeAnimation);

            // A line with an audio clip stays for the clip's length. Without one it uses its own
            // time value.
            var time = playAudio ? narrative.audio.GetClipLength : narrative.time;

            narrativeTimer = BPMManager.Instance.TimerManager.RequestTimer(time, () => RemoveNarrative());
            narrativeTimer.Start();
        }

        private void RemoveNarrative()
        {
            // The guard allows this to end an idle hint, which never adds to the linear queue.
            if (linearNarrative.Count > 0)
                linearNarrative.RemoveAt(0);
            narrativeTimer = null;
            var hasNewNarrative = linearNarrative.Count > 0;
            // More lines cause only the text to fade out before the next one. The last line fades
            // the whole canvas out.
            narrativeAnimation = hasNewNarrative ? fadeNarrativeOutAnimation : fadeCanvasOutAnimation;
            if (hasNewNarrative)
                narrativeAnimation.Play(() => NextNarrative(false));
            else
                narrativeAnimation.Play(null);
        }

        public void Destroy()
        {
            if (canvas != null)
                Object.Destroy (canvas.gameObject);
        }
    }
}
