using System;
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
    /// <summary>
    /// Arguments for PlayerActionHandOut. Target must be set, because Start casts the arguments and
    /// reads it without a null check.
    /// </summary>
    public class PlayerActionHandOutArgs : PlayerActionArgs
    {
        public InteractableObject Target { get; private set; }

        public PlayerActionHandOutArgs(InteractableObject target)
        {
            Target = target;
        }
    }
    
    /// <summary>
    /// Player action to control the hand out motion. The player steps up to the target and hands out,
    /// which completes the target's objective before the player steps back to where they started.
    /// </summary>
    public class PlayerActionHandOut : AbstractPlayerAction
    {
        private InteractableObject target;
        private Vector3 startPosition;
        private Vector3 startDirection;
        private bool handOutCompleted;

        public PlayerActionHandOut(PlayerController player) : base(player) {}


        public override PlayerController.PlayerActions PlayerAction
        {
            get { return PlayerController.PlayerActions.HandOut; }
        }

        public override bool Overridable
        {
            get { return false; }
        }

        public override void Initialise()
        {
            base.Initialise();

            RegisterAnimationStartCallback(AnimNodes.HandOut, HandoutBegin);
        }

        public override void Start(PlayerActionArgs args = null)
        {
            base.Start(args);
            handOutCompleted = false;


            // The start position and facing are saved so that HandOutComplete can step the player
            // back to them.
            startPosition = Position;
            startDirection = CharacterTransform.forward;

            // The cast throws if the arguments are null or of another type.
            var handoutArgs = (PlayerActionHandOutArgs)args;


            target = handoutArgs.Target;
            var targetPosition = target.transform.position;

            // The direction is flattened and normalised. If the target is directly above or below,
            // it becomes zero and the step goes straight to the target's x and z.
            var direcion = targetPosition - Position;
            direcion.y = 0.0f;
            direcion.Normalize();
            
            const float distance = 1.5f;
            // The player stops 1.5 units short of the target, at their own height. For example,
            // with a target at x = 5 and the player at x = 0, the step lands at x = 3.5.
            var stepPosition = targetPosition - direcion * distance;
            stepPosition.y = Position.y;

            Step(stepPosition, direcion);

            Animator.SetBool(AnimParameters.HandOut, true);
        }

        public override void Stop()
        {
            Animator.SetBool(AnimParameters.HandOut, false);

            base.Stop();
        }

        private void HandoutBegin()
        {
            // The flag is cleared as soon as the animation starts, so the animator does not loop
            // back into HandOut.
            Animator.SetBool(AnimParameters.HandOut, false);
        }

        private void HandOutComplete()
        {
            // Targets with no objective are skipped, but the player still steps back.
            if (!string.IsNullOrEmpty(target.objective))
            {
                PlayModuleAccessor.Get.ActionCompleted(target.objective);
                target.OnComplete();
            }
            
            // Stop runs only after the player has stepped back to the saved position.
            Step(startPosition, startDirection, Stop);
        }

        public override void Update(float dt)
        {
            base.Update(dt);

            if (AnimatorController.TestAtAnim(AnimNodes.HandOutEnd))
            {
                // Using normalized time instead of events because we want to trigger the objective as
                // soon as the chems are picking up, but we also want to exit the animation through Unity
                // rather than having to script the transition
                var normalizedTime = Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                // The state stays active for several frames past 0.4, so completion is only run once
                // per start.
                if (!handOutCompleted && normalizedTime >= 0.4f)
                {
                    handOutCompleted = true;
                    HandOutComplete();
                }
            }
        }
    }
}
