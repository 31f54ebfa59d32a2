/*
 * A cutscene actor event that, during play mode, tells the actor's NPCController to turn its head
 * toward a chosen transform, optionally instantly, and marks that transform with a small blue cube
 * when the event is selected.
 */
using Assets.Scripts.Game.States.PlayModule.NPC;
using UnityEngine;

namespace CinemaDirector
{
    [CutsceneItem("Actor", "Set Headlook Target", CutsceneItemGenre.ActorItem)]
    public class SetHeadlookTarget : CinemaActorEvent
    {
        [SerializeField]
        Transform targetPosition;

        [SerializeField]
        bool instant;

        public override void Trigger(GameObject actor)
        {
            // Editor previewing of the cutscene does not drive the headlook.
            if (!Application.isPlaying) return;

            
            var controller = actor.GetComponent<NPCController>();
            if (controller != null)
                controller.SetHeadlook(targetPosition, instant);
            else
                Debug.LogError("Actor does not have a controller.");

        }

        void OnDrawGizmosSelected()
        {
            if (targetPosition != null)
            {
                Gizmos.color = new Color(0f, 0f, 1f, 0.5f);
                // 10 cm cube, half transparent.
                Gizmos.DrawCube(targetPosition.position, new Vector3(0.1f, 0.1f, 0.1f));
            }
        }
    }
}
