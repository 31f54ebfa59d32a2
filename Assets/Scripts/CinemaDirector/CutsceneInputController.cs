/*
 * Lets the player drive a cutscene on the same object: resuming it after wait pauses, skipping it
 * at high speed and collecting hidden objects by clicking. Start subscribes to the cutscene's
 * pause and finish events. Update turns input into a skip, a pickup or a resume. FixedUpdate
 * counts a cooldown after each wait pause so that a click doesn't resume the cutscene too soon.
 * The finish handler restores normal time and blocks further resumes.
 */
using System.Linq;
using Assets.Scripts.Game.States.PlayModule;
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using Assets.Scripts.Game.States.PlayModule.System;
using Assets.Scripts.Game.States.PlayModule.System.UserInput;
using UnityEngine;

namespace CinemaDirector
{
    public class CutsceneInputController : MonoBehaviour
    {
        /// <summary>
        /// Seconds that must pass after a wait pause before a click can resume the cutscene.
        /// </summary>
        private const float PLAY_COOLDOWN_DURATION = 1;

        public event System.Action<HiddenObject> HitHiddenObject;

        private Cutscene cutscene;
        private bool canPlay;
        private float playCooldown;
        private bool cutsceneFinished;

        [SerializeField]
        private GameObject hiddenObjectsHolder;
        private BoxCollider[] hiddenObjects;

        /// <summary>
        /// Once set, it stays true, so later wait pauses resume on their own instead of waiting for
        /// a click.
        /// </summary>
        private bool skipped;

        public bool Skippable { get { return cutscene.HasStarted; } }

        void Start()
        {
            cutscene = GetComponent<Cutscene>();
            cutscene.CutscenePaused += new CutsceneHandler(OnCutscenePaused);
            cutscene.CutsceneFinished += new CutsceneHandler(OnCutsceneFinished);

            cutsceneFinished = false;

            if (hiddenObjectsHolder != null)
            {
                hiddenObjects = hiddenObjectsHolder.GetComponentsInChildren<BoxCollider>();
            }
        }

        /// <summary>
        /// Skips the cutscene.
        /// </summary>
        public void SkipCutscene()
        {
            // Skipping only has effect the first time; later calls do nothing.
            if (!skipped)
            {
                skipped = true;
                // Time runs 20 times faster until OnCutsceneFinished sets the scale back to 1.
                Time.timeScale = 20;
                ContinueCutscene();
            }
        }

        void Update()
        {
            if (Input.GetKeyUp(KeyCode.C) && cutscene.HasStarted)
            {
                SkipCutscene();
            }

            if (Input.GetMouseButtonUp(0) && cutscene.HasStarted && !PlayModuleAccessor.Get.Paused)
            {
                RaycastInfo info = BPMManager.Instance.UserInput.GetUserRequest(LayerMask.NameToLayer("HiddenObject"));

                bool bHit = (info.Hit.collider != null);

                if (bHit && cutscene.State != Cutscene.CutsceneState.STOPPED)
                {
                    CollectHiddenObject(info.Hit.collider.gameObject);
                }

                // A click that hit something on the hidden-object layer never resumes the
                // cutscene, even when canPlay is true.
                if (canPlay && !bHit)
                {
                    ContinueCutscene();
                }
            }
        }

        private void CollectHiddenObject(GameObject hiddenObject)
        {
            // Only box colliders found under hiddenObjectsHolder at Start count; other hits on
            // that layer are ignored.
            if (hiddenObjects != null && hiddenObjects.Contains(hiddenObject.collider))
            {
                PickupAnimationController animationController = hiddenObject.gameObject.GetComponentInChildren<PickupAnimationController>();
                // The object is destroyed only when its pickup animation reports that it has
                // ended.
                animationController.OnPickedUpAnimationEndEvent += delegate { Destroy(hiddenObject); };
                animationController.PlayPickUpAnimation();
            }
        }

        void FixedUpdate()
        {
            if (canPlay || cutsceneFinished)
            {
                return;
            }

            // canPlay starts false with zero cooldown, so it turns true on the first step; after a
            // pause at a fixedDeltaTime of 0.02, it takes 50 steps.
            playCooldown -= Time.fixedDeltaTime;

            if (playCooldown <= 0)
            {
                canPlay = true;
            }
        }

        private void ContinueCutscene()
        {
            BPMManager.Instance.NPCManager.RemoveBubbles();
            cutscene.Play();
        }



        private void OnCutscenePaused(object obj, CutsceneEventArgs args)
        {
            // Pauses for any other reason leave canPlay and the cooldown unchanged.
            if (args.EventReason == Cutscene.EventType.WAIT_EVENT)
            {
                if (skipped)
                {
                    BPMManager.Instance.NPCManager.Clear();
                    ContinueCutscene();
                }
                else
                {
                    canPlay = false;
                    // Put in a duration to prevent accidental cutscene skips
                    playCooldown = PLAY_COOLDOWN_DURATION;
                }
            }
        }

        private void OnCutsceneFinished(object obj, CutsceneEventArgs args)
        {
            Time.timeScale = 1;
            canPlay = false;
            // Stops the FixedUpdate countdown, so canPlay stays false and clicks cannot restart
            // the finished cutscene.
            cutsceneFinished = true;
        }
    }
}
