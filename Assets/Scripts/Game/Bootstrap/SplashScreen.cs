/*
 * Splash screen that fades its logo in at start and then enables the game manager's object;
 * Deactivate later fades the whole screen out and destroys it. Both fades run as coroutines on
 * this component and step once per frame.
 */
using System.Collections;
using Assets.Scripts.Engine.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Bootstrap
{
    public class SplashScreen : MonoBehaviour
    {
        private const float FADE_SPEED = 1f;

        [SerializeField]
        private CanvasGroup screenCanvasGroup;
        [SerializeField]
        private CanvasGroup logoCanvasGroup;
        [SerializeField]
        private GameObject backgroundAndroid;
        [SerializeField]
        private GameObject backgroundIOs;
        [SerializeField]
        private AbstractGameManager gameManager;

        public void Awake()
        {
            // Only the Android background is switched on here; the iOS object keeps whatever state
            // the scene gave it.
            this.backgroundAndroid.SetActive(true);
        }

        public void Start()
        {
            StartCoroutine(FadeLogosIn());
        }

        private IEnumerator FadeLogosIn()
        {
            while (this.logoCanvasGroup.alpha < 1f)
            {
                // With FADE_SPEED 1 a fade from 0 takes about one second, e.g. at 60 fps each
                // frame adds about 0.0167; Clamp01 lands exactly on 1 so the loop ends.
                this.logoCanvasGroup.alpha = Mathf.Clamp01(this.logoCanvasGroup.alpha + Time.deltaTime*FADE_SPEED);
                yield return new WaitForEndOfFrame();
            }
            // The game manager object is enabled only once the logo is fully opaque.
            this.gameManager.gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            StartCoroutine(FadeAndDestroy());
            
        }

        private IEnumerator FadeAndDestroy()
        {
            while (this.screenCanvasGroup.alpha > 0f)
            {
                // No speed factor here, so a fade from 1 takes about one second; the last step may
                // push alpha below zero, which still ends the loop.
                this.screenCanvasGroup.alpha -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            Destroy(this.gameObject);
        }
    }
}
