/*
 * Controls an NPC's animation and facing through the AbstractCharacterController hooks. Movement
 * speed comes from an optional NavMeshAgent and is smoothed into the Animator's Velocity
 * parameter. Facing is turned by hand toward targetRotation, which is set either from the agent's
 * path or by RotateTowards. Talk shows a speech bubble and fully enables the Talk layer, and
 * TalkFinished hands the layer to a LerpAnimationLayerWeight, which CharacterFixedUpdate advances
 * and removes once complete. Head tracking uses the base class's Headlook behaviour.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.Character.Player.Behaviours.Behaviours;
using Assets.Scripts.Game.States.PlayModule.System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.NPC
{
    /// <summary>
    /// Requires an Animator component on this gameobject
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class NPCController : AbstractCharacterController
    {
        private const int BASE_LAYER_INDEX = 0;
        private const float VELOCITY_LERP_SPEED = 10f;
        private const float ROTATION_LERP_SPEED = 5f;

        //Variables
        [SerializeField]
        private GameObject			speechWorldPoint;
        private NavMeshAgent		navMeshAgent;
        [SerializeField]
        private Transform			targetObject;
        private float				targetVel;
        private float				currentVel;
        /// <summary>
        /// Either VELOCITY_LERP_SPEED or ROTATION_LERP_SPEED, depending on which method last set
        /// targetRotation.
        /// </summary>
        private float				lerpSpeed;

        private List<LerpAnimationLayerWeight> layerWeightTransitions;

        /// <summary>
        /// Stays 0 if no layer is named Talk. Since the talk code requires an index above 0, the
        /// base layer is never driven as a talk layer.
        /// </summary>
        private int talkLayerIndex;

        private Quaternion targetRotation;

        /// <summary>
        /// Sent to the Animator's Mood parameter in Initialise and by SetMood.
        /// </summary>
        public float Mood;

        //Functions

        protected override void Initialise()
        {
            Animator = GetComponent<Animator>();
            navMeshAgent = GetComponent<NavMeshAgent>();

            Animator.SetFloat("Mood", Mood);

            if (navMeshAgent == null)
            {
                // Without an agent, Velocity is set to 0 once and never changed, leaving the NPC
                // in its idle blend.
                Animator.SetFloat("Velocity", 0);
            }

            layerWeightTransitions = new List<LerpAnimationLayerWeight>();

            // Get the talking layer index
            for (int i = 0; i < Animator.layerCount; ++i)
            {
                if (Animator.GetLayerName(i) == "Talk")
                {
                    talkLayerIndex = i;
                    break;
                }
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Set the target and disable the behaviour if it's active
            if(targetObject != null)
                EnableHeadlook(targetObject, false);
        }

        protected override void CharacterFixedUpdate(float dt)
        {
            // Smooth changes in velocity and rotation
            if (navMeshAgent != null)
            {
                if (navMeshAgent.hasPath)
                {
                    targetVel = navMeshAgent.desiredVelocity.magnitude;
                }
                else
                {
                    targetVel = 0;
                }

                // t is dt × 10, so at a 0.02 s step currentVel closes 20% of the gap to targetVel
                // each step.
                currentVel = Mathf.Lerp(currentVel, targetVel, dt * VELOCITY_LERP_SPEED);
                Animator.SetFloat("Velocity", currentVel);
            }

            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, dt * lerpSpeed);

            // Update any blend weight animations
            foreach (var item in layerWeightTransitions)
            {
                item.FixedUpdate(dt);
            }

            // Completed helpers are copied to a separate list first, because removing from a List
            // while iterating it with foreach throws.
            var complete = layerWeightTransitions.Where(x => x.Complete).ToList();
            foreach (var item in complete)
            {
                layerWeightTransitions.Remove(item);
            }
        }

        protected override void CharacterLateUpdate(float dt)
        {
            // NavMesh rotation interferes with head target look at. 
            // Use manual rotation lerp instead
            if (navMeshAgent != null && navMeshAgent.hasPath)
            {
                // Turning off the agent's rotation leaves facing to the Slerp in
                // CharacterFixedUpdate.
                navMeshAgent.updateRotation = false;
                var dir = navMeshAgent.desiredVelocity;
                dir.Normalize();
                // LookRotation needs a non-zero direction, so a zero desired velocity keeps the
                // previous target rotation.
                if (dir != Vector3.zero)
                {
                    var rot = Quaternion.LookRotation(dir, Vector3.up);

                    targetRotation = rot;
                    lerpSpeed = VELOCITY_LERP_SPEED;
                }
            }
        }

        public void SetMood(float mood)
        {
            // Calls made outside play mode do nothing.
            if (Application.isPlaying)
            {
                Mood = mood;
                Animator.SetFloat("Mood", mood);
            }
        }

        public void Talk(string text, float duration = 0, Transform lookAt = null)
        {
            if (Application.isPlaying)
            {     
                // The bubble is anchored to speechWorldPoint and created through the NPCManager on
                // BPMManager.Instance.
                BPMManager.Instance.NPCManager.CreateBubble(text, speechWorldPoint.transform, duration);

                if(lookAt != null)
                    EnableHeadlook(lookAt, false);

                if (talkLayerIndex > 0)
                {
                    // The layer jumps straight to full weight. Only TalkFinished fades it out,
                    // over a duration of 1.
                    Animator.SetLayerWeight(talkLayerIndex, 1.0f);
                }
            }
        }

        public void TalkFinished()
        {
            if (talkLayerIndex > 0)
            {
                var lerp = new LerpAnimationLayerWeight(Animator, talkLayerIndex, 0, 1);
                layerWeightTransitions.Add(lerp);
            }
        }

        public void TriggerAnimation(string trigger)
        {
            if (Application.isPlaying)
            {
                Animator.SetTrigger(trigger);
            }
        }

        public void SetHeadlook(Transform headlookTarget, bool instant = false)
        {
            targetObject = headlookTarget;

            // If Headlook is already active, only its target changes. Otherwise it is activated
            // with the new target, and null turns it off.
            if (headlookTarget != null)
            {
                var behaviour = (HeadlookBehaviour)playerBehaviours[PlayerBehaviours.Headlook];
                if (!behaviour.Active)
                {
                    EnableHeadlook(headlookTarget, instant);
                }
                else
                {
                    behaviour.SetTarget(headlookTarget, instant);
                }
            }
            else
            {
                DisableHeadlook();
            }
        }

        private void EnableHeadlook(Transform headlookTarget, bool instant = false)
        {
            ActivateBehaviour(
                PlayerBehaviours.Headlook, 
                new HeadlookBehaviourArgs(headlookTarget, instant));
        }

        private void DisableHeadlook()
        {
            DeactivateBehaviour(PlayerBehaviours.Headlook);
        }

        public void RotateTowards(Transform target)
        {
            var dir = target.transform.position;
            // The target is flattened to the NPC's own height so the turn happens only around the
            // vertical axis.
            dir = new Vector3(dir.x, transform.position.y, dir.z);
            targetRotation = Quaternion.LookRotation(dir - transform.position, Vector3.up);
            lerpSpeed = ROTATION_LERP_SPEED;
        }
    }
}
