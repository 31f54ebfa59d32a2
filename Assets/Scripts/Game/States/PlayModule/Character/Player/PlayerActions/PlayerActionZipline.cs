/*
 * Runs the player through a zipline ride as a chain of callbacks, each fired by a named animation
 * event and each reading the zipline that Start stores. Start settles the facing direction, turns
 * toward the grip point and raises BeginZipline. From there the events move the hand onto the
 * grip, turn toward the target zipline and start the loop sound, slide to the target's loose
 * point, and drop toward the target tile. The last event restores gravity and the Z lock and stops
 * the action. Every callback needs Start to have run first, because zipline is null until then.
 */
using System;
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using Assets.Scripts.Game.States.PlayModule.System;
using UnityEngine;
using Assets.Scripts.Engine.Utils.Extensions;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
    public class PlayerActionZipline : AbstractPlayerAction
    {
        /// <summary>
        /// Used both for the turn toward the grip in Start and for the hand-to-grip tween in
        /// ZiplineSwingBegin, so the turn and the move take equal time.
        /// </summary>
        private const float HAND_GRAB_JUMP_DURATION = 0.3f;
        /// <summary>
        /// Applied along the character's own up and forward axes after the hand is placed on the
        /// grip, shifting the body 0.1 down and 0.2 back.
        /// </summary>
        private const float HAND_GRAB_OFFSET_Y = -0.1f;
        private const float HAND_GRAB_OFFSET_Z = -0.2f;

        private Zipline zipline;

        /// <summary>
        /// Marker on the player whose offset from Position is subtracted from grip points, so the
        /// hand rather than the player origin ends up on them.
        /// </summary>
        private GameObject ziplineSwingHand;

        public PlayerActionZipline(PlayerController player) : base(player) { }

        public override PlayerController.PlayerActions PlayerAction { get { return PlayerController.PlayerActions.Zipline; } }

        public override void Initialise()
        {
            base.Initialise();
            RegisterEventCallback("ZiplineSwingBegin", ZiplineSwingBegin);
            RegisterEventCallback("ZiplineSwingReorient", ZiplineSwingReorient);
            RegisterEventCallback("ZiplineSwingGrab", ZiplineSwingGrab);
            RegisterEventCallback("ZiplineSwingFalling", ZiplineSwingFalling);
            RegisterEventCallback("ZiplineSwingEnd", ZiplineSwingEnd);
            ziplineSwingHand = Player.GetComponentNamed<Transform>("ZiplineSwingHand").gameObject;
        }

        public override void Start(PlayerActionArgs args)
        {
            base.Start(args);
           var _args = (PlayerActionZiplineArgs)args;
            zipline = _args.Zipline;
            // A DirectionX of 0 counts as Left here.
            Player.LastDirection = Player.DirectionX > 0 ? PlayerController.Directions.Right : PlayerController.Directions.Left;
            var direction = zipline.ZiplineSwingTSA.FinishDirection;
            // A Default finish direction falls back to the direction just stored, and any result
            // other than Left sets DirectionX to 1.
            direction = direction == PlayerController.Directions.Default ? Player.LastDirection : direction;
            Player.DirectionX = direction == PlayerController.Directions.Left ? -1 : 1;

            var direction2 = zipline.GripPoint.position - Position;
            direction2.Normalize();
            FaceDirection(direction2, HAND_GRAB_JUMP_DURATION, null);
            Animator.SetBool(AnimParameters.BeginZipline, true);
        }

        private void ZiplineSwingBegin()
        {
            Animator.SetBool(AnimParameters.BeginZipline, false);

            // Collision stays off until OnZiplineSwingLand, while gravity and the Z lock stay
            // changed until ZiplineSwingEnd.
            Player.IsCollisionIgnored = true;
            Player.IsGravityIgnored = true;
            Player.IsZAxisIgnored = false;
            // Example: with the grip at (2,4,0) and the hand 1.8 above Position, the target is
            // (2,2.2,0) before the up and forward offsets are added.
            var position = zipline.GripPoint.position - (ziplineSwingHand.transform.position - Position);
            position += CharacterTransform.up * HAND_GRAB_OFFSET_Y;
            position += CharacterTransform.forward * HAND_GRAB_OFFSET_Z;
            Player.BeginAbsolutePositionTween(Position, position, HAND_GRAB_JUMP_DURATION);
        }

        private void ZiplineSwingReorient()
        {
            var direction = zipline.TargetZipline.GripPoint.position - Position;
            direction.Normalize();
            FaceDirection(direction, 0.1f);
            zipline.PlayerAttached(Player);
            PlayerAudio.ZiplineLoop.PlayAsMusic();
        }

        private void ZiplineSwingGrab()
        {
            var mTargetPosition = zipline.TargetZipline.LoosePoint.position - (ziplineSwingHand.transform.position - Position);
            // Slide time is distance over speed, so 12 units at SlidingSpeed 4 takes 3 seconds; a
            // speed of 0 gives an infinite duration.
            var duration = Vector3.Distance(zipline.GripPoint.position, zipline.TargetZipline.LoosePoint.position) / zipline.ZiplineSwingTSA.SlidingSpeed;
            Player.BeginAbsolutePositionTween(Position, mTargetPosition, duration, OnZiplineSwingLand);
        }

        private void OnZiplineSwingLand()
        {
            Animator.SetTrigger(AnimParameters.ZiplineSwingLand);
            // Cancels the slide tween before collision is turned back on.
            Player.CancelTweens();
            Player.IsCollisionIgnored = false;
            zipline.PlayerDetatched();
            PlayerAudio.ZiplineLoop.Stop();
        }

        private void ZiplineSwingFalling()
        {
            var direction = zipline.ZiplineSwingTSA.TargetTile.transform.position - Position;
            direction.Normalize();
            FaceDirection(direction, 0.2f);

            // Ends one unit below the target tile's position, reached in 0.5 seconds.
            var endPosition = zipline.ZiplineSwingTSA.TargetTile.transform.position + Vector3.down;
            Player.BeginAbsolutePositionTween(Position, endPosition, 0.5f);
        }

        private void ZiplineSwingEnd()
        {
            Player.CancelTweens();
            Player.IsGravityIgnored = false;
            Player.IsZAxisIgnored = true;
            var direction = zipline.ZiplineSwingTSA.FinishDirection;
            if (direction == PlayerController.Directions.Default)
            {
                direction = Player.LastDirection;
            }
            // Left maps to a yaw of 270 (facing -X) and anything else to 90 (facing +X).
            var angle = direction == PlayerController.Directions.Left ? 270 : 90;
            FaceDirection(Quaternion.Euler(0, angle, 0), 0.2f);
            Stop();
        }

        public override void Stop()
        {
            base.Stop();
            // Detaches on every stop, including after OnZiplineSwingLand has already detached.
            zipline.PlayerDetatched();
        }
    }
}
