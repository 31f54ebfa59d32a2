/*
 * Blends a Unity camera between the poses of trigger-area cameras: each area entered goes on a
 * list, and leaving an area falls back to the most recently entered one still on the list. Fusion
 * records the current pose and sets a target, and FixedUpdate then moves position, field of view
 * and rotation from that pose to the target over the fusion time. Once the blend is done, the main
 * camera copies the target camera's pose every fixed step. SetStartCamera must be called before
 * the first area event or blend, because both CurrentCamera and PreviousCamera are read there and
 * in FixedUpdate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.States.PlayModule.Character.Player;

namespace Assets.Scripts.Game.States.PlayModule.System
{
    [RequireComponent(typeof(Camera))]
    public class BPMMainCamera : MonoBehaviour
    {
        /// <summary>
        /// Cameras whose areas have been entered and not yet exited, in entry order, with no
        /// duplicates; the last entry is the fallback when an area is left.
        /// </summary>
        private readonly List<BPMCamera> cameras = new List<BPMCamera>();
        /// <summary>
        /// Camera left in charge when the list emptied (or the start camera); it stays enabled
        /// until a different area is entered.
        /// </summary>
        private BPMCamera lastCameraStanding;
        private float fusionDuration;
        /// <summary>
        /// Blend progress from 0 to 1; starting at 1 means FixedUpdate snaps straight to
        /// CurrentCamera with no blend.
        /// </summary>
        private float fusionTimer = 1f;
        private Vector3 fromPosition;
        private Quaternion fromRotation;
        private float fromFoV;
        private bool shouldLookAtTarget;
        private Action onTransitionComplete;

        public BPMCamera PreviousCamera { get; private set; }
        public BPMCamera CurrentCamera { get; private set; }
        public List<BPMCamera> Cameras
        {
            get { return cameras; }
        }
        public bool EnableUpdate { get; set; }

        private void Awake()
        {
            EnableUpdate = true;
        }

        /// <summary>
        /// Starts a blend from wherever the main camera is now, so a blend cut short by a new
        /// Fusion carries on smoothly from its midpoint; onComplete replaces any callback still
        /// pending.
        /// </summary>
        public void Fusion(BPMCamera targetCamera, Action onComplete = null, float duration = -1f)
        {
            onTransitionComplete = onComplete;
            PreviousCamera = CurrentCamera;
            CurrentCamera = targetCamera;
            fusionTimer = 0f;
            // A negative duration, the default, means the target camera's own FusionDuration is
            // used.
            fusionDuration = duration < 0f ? targetCamera.FusionDuration : duration;
            fromPosition = transform.position;
            fromRotation = transform.rotation;
            fromFoV = camera.fieldOfView;

            // When both cameras look at the same target, rotation during the blend is taken from
            // LookAt so the target stays framed, instead of a slerp between the two rotations.
            shouldLookAtTarget = CurrentCamera.LookAtEnabled
                && CurrentCamera.LookAtTarget != null
                && PreviousCamera.LookAtEnabled
                && PreviousCamera.LookAtTarget == CurrentCamera.LookAtTarget
            ;
        }

        public void SetStartCamera(BPMCamera cam)
        {
            CurrentCamera = cam;
            PreviousCamera = cam;
            lastCameraStanding = cam;
        }

        /// <summary>
        /// Ignored entirely while EnableUpdate is false, so area triggers cannot start blends
        /// during the startup sequence.
        /// </summary>
        public void EnterCameraArea(BPMCamera cam)
        {
            if (!EnableUpdate) return;

            // The first area entered after the list emptied turns off the camera left standing,
            // unless it is the same camera being entered again.
            if(lastCameraStanding != null)
            {
                if(lastCameraStanding != cam)
                {
                    lastCameraStanding.enabled = false;
                }
                lastCameraStanding = null;
            }

            if(!cameras.Contains(cam))
            {
                cameras.Add(cam);
            }

            if(CurrentCamera != cam)
            {
                Fusion(cam);

                // After Fusion, PreviousCamera is the camera being left, so this disables it.
                PreviousCamera.enabled = false;
            }
        }

        /// <summary>
        /// Example: enter A, then B (list [A, B], current B); leaving B leaves [A], and since A is
        /// not current the view blends back to A.
        /// </summary>
        public void ExitCameraArea(BPMCamera cam)
        {
            if (!EnableUpdate) return;

            // With at most one area tracked, the exited camera stays current and standing, with no
            // blend, so the view holds when the player walks out of the last area.
            if (cameras.Count <= 1)
            {
                lastCameraStanding = cam;
                CurrentCamera = cam;
                cameras.Remove(cam);
            }
            else
            {
                cameras.Remove(cam);
                // Last() returns the most recently entered area still tracked.
                var newCam = cameras.Last();
                if(newCam != CurrentCamera)
                {
                    PreviousCamera = cam;
                    PreviousCamera.enabled = false;
                    newCam.enabled = true;
                    Fusion(newCam);
                }
            }
        }

        /// <summary>
        /// Runs on the fixed step, so blend speed follows fixedDeltaTime rather than render frame
        /// rate.
        /// </summary>
        private void FixedUpdate()
        {
            if(fusionTimer >= 1f)
            {
                // The callback fires once, on the first step after progress reaches 1, before the
                // final snap to the target.
                if(onTransitionComplete != null)
                {
                    onTransitionComplete();
                    onTransitionComplete = null;
                }
                transform.position = CurrentCamera.transform.position;
                transform.rotation = CurrentCamera.transform.rotation;
                camera.fieldOfView = CurrentCamera.camera.fieldOfView;
            }
            else if (EnableUpdate)
            {
                // Progress advances by a fraction of the duration each step: with fusionDuration 2
                // and fixedDeltaTime 0.02, it grows by 0.01, so the blend takes 100 steps; while
                // EnableUpdate is false it freezes in place.
                fusionTimer += Time.fixedDeltaTime / fusionDuration;
                transform.position = Vector3.Lerp(fromPosition, CurrentCamera.transform.position, fusionTimer);
                camera.fieldOfView = Mathf.Lerp(fromFoV, CurrentCamera.camera.fieldOfView, fusionTimer);
                if (shouldLookAtTarget)
                {
                    transform.LookAt(CurrentCamera.LookAtTarget.transform);
                }
                else
                {
                    transform.rotation = Quaternion.Slerp(fromRotation, CurrentCamera.transform.rotation, fusionTimer);
                }
            }
        }
    }
}
