/*
 * Drives a bystander NPC once its interaction completes. The NPC speaks an optional line, enables
 * a narrative trigger that was kept hidden since Start, and walks to a target point.
 */
using UnityEngine;
using Assets.Scripts.Game.States.PlayModule.Narrative;
using Assets.Scripts.Game.States.PlayModule.NPC;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    public class InteractiveFeedingByStanders : InteractableObject
    {
        private NavMeshAgent agent;
        private NPCController npcController;

        public BoxCollider narrativeTrigger;
        public Transform targetDestination;
        public string onCompleteSpeech;

        void Start()
        {
            this.npcController = this.GetComponent<NPCController>();
            this.agent = this.GetComponent<NavMeshAgent>();
            // The trigger stays off until OnComplete, so its narrative cannot fire before the
            // interaction is done.
            this.narrativeTrigger.gameObject.SetActive(false);
        }

        public override void OnComplete()
        {
            base.OnComplete();

            if (!string.IsNullOrEmpty(this.onCompleteSpeech))
            {
                // Only non-empty speech is passed to Talk, always with a fixed 4 as the second
                // argument.
                this.npcController.Talk(this.onCompleteSpeech, 4f);
            }

            this.narrativeTrigger.gameObject.SetActive(true);

            if (this.targetDestination != null)
            {
                this.agent.SetDestination(this.targetDestination.position);
            }
        }

        void OnDrawGizmosSelected()
        {
            if (this.targetDestination != null)
            {
                Gizmos.color = new Color(0, 0, 1, 0.5f);
                Gizmos.DrawCube(this.targetDestination.position, new Vector3(0.1f, 0.1f, 0.1f));
            }
        }
    }
}
