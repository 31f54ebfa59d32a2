/*
 * Runs the opening sequence of a level: a full-screen overlay image fades out while, after a
 * delay, the main camera blends from one camera to another. StartTheFancyStartupAnimation arms
 * both countdowns and freezes area-driven camera changes; without a host application, Start calls
 * it, and otherwise the loading-screen fade callback registered by BPMManager does. When the blend
 * starts, the player's start animation is triggered and an optional narrative is queued; once both
 * countdowns end, the object destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.States.PlayModule.Narrative;
using Assets.Scripts.Game.States.PlayModule.Character.Player;

namespace Assets.Scripts.Game.States.PlayModule.System
{
    public class BPMStartupObject : MonoBehaviour
    {
        public float FadeDelay;
        public float FadeDuration;
        public float FusionDelay;
        /// <summary>
        /// A negative value makes the blend use the target camera's own duration.
        /// </summary>
        public float FusionDuration = -1f;

        public BPMMainCamera MainCamera;
        public BPMCamera FusionFromCamera;
        public BPMCamera FusionToCamera;
        public StoryNarrative StartupNarrative;

        public PlayerController Player;

        private float fadeTimer;
        private float fusionTimer;
        private Image pureColorOverlay;
        private bool isPlayed;

        private void Awake()
        {
            Canvas overlay = GetComponentInChildren<Canvas>();
            // The overlay canvas is drawn through the main camera.
            overlay.renderMode = RenderMode.ScreenSpaceCamera;
            overlay.worldCamera = MainCamera.camera;
            pureColorOverlay = GetComponentInChildren<Image>();
            // When all delays and durations sum to zero or less, there is nothing to play, and the
            // first Update destroys the object.
            isPlayed = FadeDelay + FadeDuration + FusionDelay <= 0;
        }

        private void Start()
        {
            if(!PlayModuleAccessor.Get.HasValtevo && !isPlayed)
            {
                StartTheFancyStartupAnimation();
            }
        }

        public void StartTheFancyStartupAnimation()
        {
            FusionFromCamera.enabled = true;
            FusionToCamera.enabled = false;

            MainCamera.SetStartCamera(FusionFromCamera);
            // Area triggers are ignored until the blend starts, so they cannot take over the view
            // during the fade.
            MainCamera.EnableUpdate = false;

            // Counts down the whole fade, delay included.
            fadeTimer = FadeDelay + FadeDuration;
            // Kept above zero so a zero delay still fuses, on the first Update.
            fusionTimer = Mathf.Max(FusionDelay, Mathf.Epsilon);

            isPlayed = true;
        }

        private void Update()
        {
            if(fusionTimer > 0f)
            {
                fusionTimer -= Time.deltaTime;
                if(fusionTimer <= 0)
                {                    
                    // Area updates resume just before the blend, since Fusion itself is not gated
                    // by EnableUpdate.
                    MainCamera.EnableUpdate = true;
                    FusionToCamera.enabled = true;
                    MainCamera.Fusion(FusionToCamera, () =>
                    {
                        FusionFromCamera.enabled = false;
                        // Registers the target as an entered area; it is already CurrentCamera, so
                        // no second blend starts, and the from camera stays off as the one left
                        // standing.
                        MainCamera.EnterCameraArea(FusionToCamera);
                    }, FusionDuration);

                    Player.Animator.SetTrigger(Player.AnimParameters.GameStartTrigger);

                    if(StartupNarrative != null)
                    {
                        StartupNarrative.QueueNarrative();
                    }
                }
            }

            if(fadeTimer > 0f)
            {
                fadeTimer -= Time.deltaTime;
                // Alpha is fadeTimer / FadeDuration during the last FadeDuration seconds: with
                // FadeDelay 1 and FadeDuration 2, the overlay holds for 1 second, then fades from
                // 1 to 0 over 2 seconds.
                if(fadeTimer <= FadeDuration)
                {
                    pureColorOverlay.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, fadeTimer / FadeDuration));
                }
            }

            // isPlayed keeps the object alive while it waits for the animation to be started.
            if(fadeTimer <= 0 && fusionTimer <= 0 && isPlayed)
            {
                Destroy(gameObject);
            }
        }
    }
}
