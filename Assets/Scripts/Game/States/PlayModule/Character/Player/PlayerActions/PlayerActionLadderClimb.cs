/*
 * Moves the player onto a ladder, up or down it, and off at the far end. Start works out the
 * ladder's frame and the embark, disembark and end positions. The first Update with no hop in
 * progress hops to the embark point, with gravity and collision off. When that hop lands, Update
 * either lets the animation climb or integrates a slide velocity itself, braking near the bottom.
 * Passing the disembark height hops the player to the end position, turns them to face the
 * destination tile, then stops the action.
 */
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
    public class PlayerActionLadderClimbArgs : PlayerActionArgs
    {
        public Ladder Ladder { get; private set; }


        public PlayerActionLadderClimbArgs(Ladder ladder)
        {
            Ladder = ladder;
        }
    }

    /// <summary>
    /// Player action to control how the player climbs up or slides down ladders based on the
    /// ladder's direction.
    /// </summary>
    public class PlayerActionLadderClimb : AbstractPlayerAction
    {
        /// <summary>
        /// A slide starts at 3.75 units per second downward. Braking starts once the player is
        /// within 2.25 vertically of the disembark point.
        /// </summary>
        private const float LADDER_SLIDE_START_VEL = -3.75f;
        private const float BRAKE_DISTANCE = 2.25f;

        /// <summary>
        /// Offsets are in the ladder's frame: x is along the negated normal, y along the climb-up
        /// direction and z along the facing direction.
        /// </summary>
        private readonly Vector3 LADDER_CLIMB_OFFSET = new Vector3(0.25f, 0.1f, -0.2f);
        private readonly Vector3 LADDER_SLIDE_OFFSET = new Vector3(0.225f, 0.0f, -0.2f);

        private Ladder                          ladder;
        private bool                            climbingUp;
        private Vector3                         embarkPosition;
        private Vector3                         disembarkPosition;
        private Vector3                         endPosition;
        private Vector3                         climbFacingDirection;
        private Vector3                         climbUpDirection;
        private PlayerController.Directions     endDirectionType;
        private Vector3                         endDirection;

        /// <summary>
        /// Stores whichever bool Start set, so that LadderAnimationBegin and Stop clear the same
        /// one.
        /// </summary>
        private int ladderClimbParameter;
        private bool climbing;
        private bool sliding;

        private bool braking;
        private float brakeAccel;

        private float velocityY;
        /// <summary>
        /// Makes MoveToLadder run once per Start.
        /// </summary>
        private bool actionStarted;
        

        public PlayerActionLadderClimb(PlayerController player) : base(player)
        {
        }


        public override PlayerController.PlayerActions PlayerAction
        {
            get { return PlayerController.PlayerActions.LadderClimb; }
        }

        public override bool Overridable
        {
            get { return false; }
        }

        public override void Initialise()
        {
            base.Initialise();

            RegisterAnimationStartCallback(AnimNodes.ClimbUp, LadderAnimationBegin);
            RegisterAnimationStartCallback(AnimNodes.SlideDown, LadderAnimationBegin);
        }


        public override void Start(PlayerActionArgs args = null)
        {
            base.Start(args);

            var ladderArgs = (PlayerActionLadderClimbArgs)args;
            ladder = ladderArgs.Ladder;

            // The player climbs up when the destination is higher than the origin; otherwise they
            // slide down.
            climbingUp = ladder.FromPosition.y < ladder.ToPosition.y;

            // The vector from A to B is negated when B is lower, so climbUpDirection points upward
            // whichever end is A.
            climbUpDirection = (ladder.LadderPositionB - ladder.LadderPositionA)*(ladder.LadderPositionB.y > ladder.LadderPositionA.y ? 1.0f : -1.0f);
            climbUpDirection.Normalize();

            var facingDirection = ladder.LadderFacingDirection;
            // Crossing twice projects the ladder's facing onto the plane perpendicular to
            // climbUpDirection. This gives LookRotation a forward vector square to its up vector.
            var normal = Vector3.Cross(facingDirection, climbUpDirection);

            climbFacingDirection = Vector3.Cross(climbUpDirection, normal);

            var offset = climbingUp ? LADDER_CLIMB_OFFSET : LADDER_SLIDE_OFFSET;
            // A climb embarks at LadderPositionA and disembarks at B; a slide does the reverse.
            // The same offset is used for both ends.
            embarkPosition = (climbingUp ? ladder.LadderPositionA : ladder.LadderPositionB) +
                                climbFacingDirection * offset.z + (-normal) * offset.x + climbUpDirection * offset.y;
            disembarkPosition = (climbingUp ? ladder.LadderPositionB : ladder.LadderPositionA) +
                                climbFacingDirection * offset.z + (-normal) * offset.x + climbUpDirection * offset.y;
            endPosition = ladder.ToPosition;
            endDirectionType = climbingUp ? ladder.TileBDirection : ladder.TileADirection;
            // Any end direction other than Right is treated as left.
            endDirection = endDirectionType == PlayerController.Directions.Right ? Vector3.right : Vector3.left;

            ladderClimbParameter = climbingUp ? AnimParameters.LadderClimbUp : AnimParameters.LadderClimbDown;
            climbing = false;
            sliding = false;
            braking = false;
            actionStarted = false;

            Animator.SetBool(ladderClimbParameter, true);
        }

        private void MoveToLadder()
        {
            // HoppedIntoPosition runs when this hop finishes and starts the climb or slide.
            Hop(embarkPosition, climbFacingDirection, HoppedIntoPosition);

            Player.IsGravityIgnored = true;
            Player.IsCollisionIgnored = true;
        }

        private void LadderAnimationBegin()
        {
            var lookRotation = Quaternion.LookRotation(climbFacingDirection, climbUpDirection);
            // The rotation is aligned to the ladder over 0.05.
            Player.BeginAbsoluteRotationTween(CharacterTransform.transform.rotation, lookRotation, 0.05f);
            // The ladder's multiplier scales the vertical animation motion, so the climb distance
            // can suit the ladder.
            AnimatorController.SetMoveDeltaMultiplierY(ladder.AnimationDistanceMultiplier);
            Player.IsZAxisIgnored = false;
            Animator.SetBool(ladderClimbParameter, false);
            
            // If they're sliding play the zipline audio, but play it as music so it will stop when they exit
            if (!climbingUp)
            {
                PlayerAudio.ZiplineLoop.PlayAsMusic(0.2f);
            }
        }

        private void HoppedIntoPosition()
        {
            if (climbingUp)
            {
                climbing = true;
            }
            else
            {
                sliding = true;
                // Sliding starts with a fixed downward velocity rather than from rest.
                velocityY = LADDER_SLIDE_START_VEL;
            }
        }

        private void DisembarkLadder()
        {
            climbing = false;
            sliding = false;
            AnimatorController.ResetMoveDeltaMultipliers();
            // The move delta multipliers are reset before the hop, so the hop off the ladder is
            // not scaled by the ladder's value.
            Hop(endPosition, endDirection, EndLadderClimb);
            Player.IsZAxisIgnored = true;
        }

        private void EndLadderClimb()
        {
            Player.AdjustFacingDirection(endDirectionType);
            Stop();
        }


        public override void Stop()
        {
            Animator.SetBool(ladderClimbParameter, false);

            Player.IsGravityIgnored = false;
            Player.IsCollisionIgnored = false;
            Player.IsZAxisIgnored = true;

            base.Stop();
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            // Waits for any hop in progress to finish before moving to the ladder.
            if (!actionStarted && !Hopping)
            {
                actionStarted = true;
                MoveToLadder();
            }

            if (sliding)
            {
                var distanceY = Mathf.Abs(disembarkPosition.y - Position.y);

                if (distanceY < BRAKE_DISTANCE && !braking)
                {                   
                    braking = true;                    
                    // brakeTime works out to 2.1 × distanceY / |velocityY|. For example, with
                    // velocityY -6 and distanceY 2.0, brakeTime is 0.7 and brakeAccel is about
                    // 8.57. Braking evenly from 6 over 0.7 covers 2.1, which is 5% past the
                    // disembark point. This overshoot ensures the disembark check still trips.
                    var brakeTime = Mathf.Abs(1.0f / (velocityY * 0.5f / (distanceY * 1.05f)));
                    brakeAccel = Mathf.Abs(velocityY / brakeTime);

                    // The loop's stop is given the braking time, so the sound ends with the slide.
                    PlayerAudio.ZiplineLoop.Stop((brakeTime));
                }

                // Before braking, Player.Gravity is subtracted so the fall speeds up. While
                // braking, the positive brakeAccel pulls velocityY back towards zero.
                velocityY += (braking ? brakeAccel : -Player.Gravity) * dt;
                Player.transform.position += CharacterTransform.up * velocityY * dt;
            }

            if (climbing || sliding)
            {
                // Climbing disembarks at or above the disembark height, and sliding at or below
                // it. Either way the check fires once and clears both flags.
                var overReachedDisembarkPoint = climbingUp ? Position.y >= disembarkPosition.y : Position.y <= disembarkPosition.y;
                if (overReachedDisembarkPoint)
                {
                    DisembarkLadder();
                }
            }
        }
    }
}
