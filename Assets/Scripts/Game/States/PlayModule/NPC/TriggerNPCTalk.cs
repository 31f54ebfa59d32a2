/*
 * A trigger volume that makes the linked NPC speak each time a collider tagged Player enters. It
 * passes the configured speech and duration and, if lookAtTarget is set, the player's head bone as
 * the look target. It also fires the NPC's "Talk" animator trigger.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.NPC
{
    public class TriggerNPCTalk : MonoBehaviour
    {
        [SerializeField]
        private NPCController npc;
        [SerializeField]
        private string speech;
        [SerializeField]
        private float duration;
        [SerializeField]
        private bool lookAtTarget;
        

        void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Player")
            {
                if (lookAtTarget)
                {
                    var animator = other.GetComponentInChildren<Animator>();
                    Transform target = null;
                    if (animator != null)
                    {
                        // The head bone comes from the first Animator in the player's children.
                        // With no Animator, target stays null and Talk skips head tracking.
                        target = animator.GetBoneTransform(HumanBodyBones.Head);
                    }

                    npc.Talk(speech, duration, target);
                }
                else
                {
                    npc.Talk(speech, duration);
                }

                // Fires on every entry, whether or not the look target was found.
                npc.TriggerAnimation("Talk");
            }
        }
    }
}
