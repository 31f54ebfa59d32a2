using Assets.Scripts.Game.States.PlayModule.InteractiveObject;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
    /// <summary>
    /// Arguments for PlayerActionOperateWinch. Start casts them and reads SmashyRock without a null
    /// check.
    /// </summary>
    public class PlayerActionOperateWinchArgs : PlayerActionArgs
    {
        public SmashyRock SmashyRock { get; private set; }


        public PlayerActionOperateWinchArgs(SmashyRock smashyRock)
        {
            SmashyRock = smashyRock;
        }
    }

    /// <summary>
    /// Player action used to animate the player to raise the Smashy Rock with its winch. The rock is only
    /// raised while it isn't at the top; once it is, the animation is stalled so the player holds the winch.
    /// When the action is aborted the winch and the rock are released and the player hops back to where
    /// they started.
    /// </summary>
    public class PlayerActionOperateWinch : AbstractPlayerAction
    {
        /// <summary>
        /// The states run in order: None, then HoppingTo, then Operating. The StopOperatingWinch
        /// event moves the state to Aborted, then AnimationsAborted, then HoppingBack.
        /// </summary>
        private enum State
        {
            None,
            HoppingTo,
            Operating,
            Aborted,
            AnimationsAborted,
            HoppingBack
        }

        private SmashyRock           smashyRock;
        private UnityEngine.Vector3  startPosition;
        private UnityEngine.Vector3  startDirection;
        private State                state;


        public PlayerActionOperateWinch(PlayerController player) : base(player) {}


        public override PlayerController.PlayerActions PlayerAction
        {
            get { return PlayerController.PlayerActions.OperateWinch; }
        }

        public override bool Overridable
        {
            get { return false; }
        }

        public override void Initialise()
        {
            base.Initialise();

            RegisterEventCallback("StopOperatingWinch", StopOperatingWinch);
            RegisterEventCallback("WinchRotateBegin", WinchRotateBegin);
        }
        
        public override void Start(PlayerActionArgs args = null)
        {
            base.Start(args);

            startPosition = Position;
            startDirection = CharacterTransform.forward;

            var winchArgs = (PlayerActionOperateWinchArgs)args;
            smashyRock = winchArgs.SmashyRock;


            // State None makes the next Update hop to the winch once no hop animation is playing.
            state = State.None;
        }

        private void StopOperatingWinch()
        {
            // Only the state changes here. The winch is released in UpdateAborted once the hop
            // node is not active.
            state = State.Aborted;

            //Just a security case...
            Animator.speed = 1.0f;

            PlayerAudio.WinchRaise.Stop(0.05f);
        }

        public override void Stop()
        {
            Animator.SetBool(AnimParameters.OperateWinch, false);
            Animator.speed = 1.0f;
            PlayerAudio.WinchRaise.Stop(0.05f);

            base.Stop();
        }

        private void OperateWinch()
        {
            // The hop callback only has effect while the action is still in the HoppingTo state.
            if (state == State.HoppingTo)
            {
                Animator.SetBool(AnimParameters.OperateWinch, true);
                state = State.Operating;
            }
        }

        public override void Update(float dt)
        {
            base.Update(dt);

            switch (state)
            {
                case State.None:
                    UpdateNone();
                    break;
                case State.Operating:
                    UpdateOperatingWinch();
                    break;
                case State.Aborted:
                    UpdateAborted();
                    break;
                case State.AnimationsAborted:
                    UpdateAnimationsAborted();
                    break;
                case State.HoppingBack:
                    UpdateHoppingBack();
                    break;
            }
        }

        private void UpdateNone()
        {
            if (!AnimatorController.TestAnim(AnimNodes.Hop))
            {
                // The player stands just in front of the winch handle, at their own height, facing
                // +Z.
                const float offset = -0.5f;
                var direcion = UnityEngine.Vector3.forward;
                UnityEngine.Vector3 stepPosition =
                    smashyRock.SmashyRockWinch.transform.position + new UnityEngine.Vector3(-0.075f, 0.0f, offset);
                stepPosition.y = Position.y;

                Hop(stepPosition, direcion, OperateWinch);
                
                state = State.HoppingTo;
            }
        }

        private void WinchRotateBegin()
        {
            // Raise the rock if it isn't already holding at the top
            if (smashyRock.AtTop)
            {
                // Stall the animation and vibration in the arms to make the hold look more realistic
                Animator.speed = 0.0f;

                PlayerAudio.WinchRaise.Stop(0.05f);
            }
            else
            {
                // Raise is called only once per lift. Later rotations just turn the pulley.
                if (!smashyRock.IsRaising)
                {
                    smashyRock.Raise();

                    // Start the raise sound to play the gears moving if it wasn't already
                    PlayerAudio.WinchRaise.PlayAsMusic(0.0f);
                }

                // Call OperateOnce on the pulley to animate it a clockwise rotation
                smashyRock.SmashyRockWinch.OperateOnce();
            }
        }

        private void UpdateOperatingWinch()
        {
            
        }

        private void UpdateAborted()
        {
            if (!AnimatorController.TestAnim(AnimNodes.Hop))
            {
                Animator.SetBool(AnimParameters.OperateWinch, false);

                // ReleaseWinch runs once here, and it then runs again every frame in the states
                // that follow.
                ReleaseWinch();

                state = State.AnimationsAborted;
            }
        }

        private void ReleaseWinch()
        {
            // Play the winch release audio if the rock is being raised, then release it and the winch
            if (smashyRock.IsRaising)
            {
                PlayerAudio.WinchRelease.PlayAsSFX();
            }

            smashyRock.Release();
            smashyRock.SmashyRockWinch.ReleaseHandle();

        }

        private void UpdateAnimationsAborted()
        {
            //Process hopping back when animation has terminated
            if (AnimatorController.TestAtAnim(AnimNodes.Locomotion))
            {
                // The hop back starts only once the animator has returned to locomotion.
                Hop(startPosition, startDirection);
                state = State.HoppingBack;
            }

            // Ensure the handle is released by pushing it back
            ReleaseWinch();
        }

        private void UpdateHoppingBack()
        {
            //Stop PlayerActionOperateWinch when player is back on ground.
            if (AnimatorController.TestFromAnim(AnimNodes.Hop) || 
                AnimatorController.TestAtAnim(AnimNodes.Locomotion))
            {
                Stop();
            }

            // Ensure the handle is released by pushing it back
            ReleaseWinch();
        }
    }
}
