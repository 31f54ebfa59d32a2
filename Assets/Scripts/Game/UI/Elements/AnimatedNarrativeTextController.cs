/*
 * Plays a sequence of narrative text elements. Each element's CanvasGroup fades toward full alpha
 * while its clip plays and stays for timeOnScreen before the next starts. After the last, the
 * whole group fades out and the end callback runs. Animate must be called first and supplies the
 * AudioManager that every element's clip goes through.
 */
using System;
using Assets.Scripts.Engine.Audio;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MainMenuTextElement
{
    public string name;
    public Text textObject;
    public AudioClip clip;
    public CanvasGroup canvasGroup;
    public float timeOnScreen;
}

namespace Assets.Scripts.Game.UI.Elements
{
    public class AnimatedNarrativeTextController : MonoBehaviour
    {
        private const float END_FADE_SPEED = 1;
        public float fadeInSpeed = 1;

        public MainMenuTextElement[] elements;
        public CanvasGroup canvasGroup;

        private Action onEnd;
        private int currentTextElementIndex;
        private MainMenuTextElement currentTextElementObject;
        private float currentAnimationTime;
        private AudioManager audioManager;

        private bool animate;
        private bool endAnimating;

        public void Animate(Action endAction, AudioManager audio)
        {
            onEnd = endAction;
            // Starting at -1 lets AnimateNext's increment land on element 0; an empty array goes
            // straight to the closing fade.
            currentTextElementIndex = -1;
            audioManager = audio;

            animate = true;
            endAnimating = false;
            AnimateNext();
        }

        public void Update()
        {
            if (endAnimating)
            {
                // At 1 per second, an alpha of 1 reaches the 0.1 cutoff after about 0.9 seconds
                // and then snaps to 0.
                canvasGroup.alpha -= END_FADE_SPEED*Time.deltaTime;
                if (canvasGroup.alpha <= 0.1f)
                {
                    canvasGroup.alpha = 0;
                    endAnimating = false;
                    EndAnimating();
                }
            }
            else if (animate)
            {
                if (currentTextElementObject != null)
                {
                    // Each frame closes fadeInSpeed times deltaTime of the remaining gap, so alpha
                    // approaches 1 with no fixed end time.
                    currentTextElementObject.canvasGroup.alpha = Mathf.Lerp(currentTextElementObject.canvasGroup.alpha, 1, fadeInSpeed*Time.deltaTime);

                    // END_FADE_SPEED is 1, so timeOnScreen counts down in seconds.
                    currentAnimationTime -= END_FADE_SPEED*Time.deltaTime;
				    if (currentAnimationTime <= 0)
				    {
				        AnimateNext();
				    }
                }
            }
        }

        private void AnimateNext()
        {
            currentTextElementIndex++;

            if (currentTextElementIndex < elements.Length)
            {
                currentTextElementObject = elements[currentTextElementIndex];
                currentAnimationTime = currentTextElementObject.timeOnScreen;

                audioManager.PlayOneOffAudio(AudioChannelType.SFX, currentTextElementObject.clip);
            }
            else
            {
                animate = false;
                currentTextElementObject = null;
                endAnimating = true;
            }
        }

        private void EndAnimating()
        {
            if (onEnd != null)
            {
                onEnd();
            }
        }
    }
}
