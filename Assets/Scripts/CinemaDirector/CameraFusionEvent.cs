/*
 * Cutscene actor event that, once triggered during play mode, hands its serialized BPMCamera
 * target to the main camera's Fusion call.
 */
using UnityEngine;
using Assets.Scripts.Game.States.PlayModule.System;

namespace CinemaDirector
{
    [CutsceneItemAttribute("Camera", "Fusion", CutsceneItemGenre.ActorItem)]
    public class CameraFusionEvent : CinemaActorEvent
    {
        [SerializeField]
        private BPMCamera cameraFusionTarget;

        public override void Trigger(GameObject actor)
        {
            // Outside play mode, such as editor preview, triggering does nothing.
            if (!Application.isPlaying)
                return;

            BPMManager.Instance.CameraManager.MainCamera.Fusion(cameraFusionTarget, null, -1f);
        }
    }
}
