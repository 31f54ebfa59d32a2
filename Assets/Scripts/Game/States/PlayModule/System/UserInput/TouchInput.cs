/*
 * Turns raw touches into player movement requests, with one slot per finger id. Update records
 * each touch's start, current and end position and its elapsed time, and marks a finished touch as
 * a tap or a swipe. It then runs the analysis pass over every slot, which turns that state into
 * request flags. Holding a finger on one half of the screen asks to move toward that side, a swipe
 * or a multi-touch tap asks for a jump, and a short lone press asks to perform an action.
 * GetRequest reports whether any slot holds a flag, and the caller clears the perform-action flag
 * once it has used it.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.Tilemap;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.System.UserInput
{
    public class TouchInput
    {
        /// <summary>
        /// Time limits below are in seconds and are compared with DeltaTime, a Time.time
        /// difference. Distances are screen pixels from touch.position, and the deadzones are
        /// half-widths in degrees around a compass angle.
        /// </summary>
        private const float TAP_SENSITIVE = .3f;
        private const float SWIPE_SENSITIVE_TIME = .4f;
        private const float SWIPE_SENSITIVE_MOVE = 5;
        private const float SWIPE_SENSITIVE_DISTANCE = 20;
        private const float SWIPE_DIRECTION_DEADZONE = 28;
        private const float SWIPE_DIRECTION_OBLIQUE_DEADZONE = 18;
        /// <summary>
        /// A press held longer than this becomes continuous movement; a release before it counts as
        /// a short press.
        /// </summary>
        private const float BRAKE_THRESHOLD_TIME = .45f;

        /// <summary>
        /// Compass directions for a swipe, with C meaning no direction; GetDirection maps an angle
        /// onto them.
        /// </summary>
        private enum Directions { C, N, E, S, W, NW, NE, SW, SE }

        // ReSharper disable once InconsistentNaming
        private struct TouchEvent
        {
            /// <summary>
            /// The request flags are the outputs GetRequest reads, and the rest is per-touch
            /// tracking state. Because this is a struct, a slot only changes when written through
            /// the array index or a ref, as Update and the analysis pass do.
            /// </summary>
            public bool RequestMoveLeft;
            public bool RequestMoveRight;
            public bool RequestJump;
            public bool RequestTouchMove;
            public bool RequestBrake;
            public bool IsTap;
            public bool IsTouchEnded;
            public bool IsSwipe;
            public Directions SwipeDirection;
            public float StartTime;
            public float DeltaTime;
            public Vector2 StartPosition;
            public Vector2 CurrentPosition;
            public Vector2 EndPosition;
        }

        /// <summary>
        /// Indexed directly by finger id, so its length caps how many fingers are tracked.
        /// </summary>
        private readonly TouchEvent[] touchEvents;
        private readonly int halfScreenX;

        /// <summary>
        /// Every slot starts from default values whenever a touch begins.
        /// </summary>
        public TouchInput(int maxFingers = 3)
        {
            touchEvents = new TouchEvent[maxFingers];
            touchEvents[0] = new TouchEvent();
            // Read once, so the left/right split uses the screen width at construction; for
            // example, 1081 pixels gives 540.
            halfScreenX = (int)Mathf.Floor(Screen.width * .5f);
        }

        public void Update()
        {
            foreach (var touch in Input.touches)
            {
                // A finger id beyond the slots ends the loop, so any touches after it in this
                // frame's list are not read.
                if (touch.fingerId >= touchEvents.Length)
                {
                    break;
                }
                // Phases with no case here (Stationary, Canceled) only get the shared updates
                // after the switch.
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        // The new slot starts from default values, with no request flags set.
                        var newEvent = new TouchEvent();
                        newEvent.StartPosition = newEvent.CurrentPosition = touch.position;
                        newEvent.StartTime = Time.time;
                        touchEvents[touch.fingerId] = newEvent;
                        break;
                    case TouchPhase.Moved:
                        touchEvents[touch.fingerId].CurrentPosition = touch.position;
                        break;
                    case TouchPhase.Ended:
                        touchEvents[touch.fingerId].IsTouchEnded = true;
                        touchEvents[touch.fingerId].EndPosition = touch.position;
                        // A tap needs a short press and an end position exactly equal to the
                        // start. DeltaTime is refreshed after this switch, so these tests see the
                        // elapsed time as of the finger's previous frame.
                        touchEvents[touch.fingerId].IsTap = touch.tapCount > 0 && touchEvents[touch.fingerId].DeltaTime < TAP_SENSITIVE &&
                                                             touchEvents[touch.fingerId].StartPosition.Equals(touchEvents[touch.fingerId].EndPosition);
                        // A swipe must be quick and travel more than 20 pixels on either axis. For
                        // example, start (100,100) and end (130,105) within 0.2 s gives dx 30 >
                        // 20, so it is a swipe.
                        touchEvents[touch.fingerId].IsSwipe = touchEvents[touch.fingerId].DeltaTime <= SWIPE_SENSITIVE_TIME &&
                                                               (Mathf.Abs(touchEvents[touch.fingerId].EndPosition.y - touchEvents[touch.fingerId].StartPosition.y) > SWIPE_SENSITIVE_DISTANCE ||
                                                                Mathf.Abs(touchEvents[touch.fingerId].EndPosition.x - touchEvents[touch.fingerId].StartPosition.x) > SWIPE_SENSITIVE_DISTANCE);
                        break;
                }
                // Runs for every phase, so a held finger's elapsed time and position keep updating
                // even when it does not move.
                touchEvents[touch.fingerId].DeltaTime = Time.time - touchEvents[touch.fingerId].StartTime;
                touchEvents[touch.fingerId].CurrentPosition = touch.position;
            }
            // Every slot is analysed each frame, including slots with no current touch, so flags
            // set in an earlier frame are revisited and reset here.
            for (var i = 0; i < touchEvents.Length; i++)
            {
                AnalyseTouchesByJalvedexMode(ref touchEvents[i]);
            }
        }

        /// <summary>
        /// Turns one slot's state into request flags. A released finger stops movement, and if it
        /// was a short press with at most one touch on screen, it raises the perform-action
        /// request. That request stays set until ClearPerformActionRequest runs or a new touch
        /// begins in the slot. A held finger requests movement toward its screen half once held
        /// past the brake threshold.
        /// </summary>
        private void AnalyseTouchesByJalvedexMode(ref TouchEvent touchEvent)
        {
            if (touchEvent.IsTouchEnded)
            {
                touchEvent.RequestMoveLeft = touchEvent.RequestMoveRight = false;
                touchEvent.RequestTouchMove = touchEvent.DeltaTime < BRAKE_THRESHOLD_TIME && Input.touchCount <= 1;
                // Clearing the ended flag and the elapsed time makes the next pass take the held
                // branch with DeltaTime 0, which requests no movement.
                touchEvent.IsTouchEnded = false;
                touchEvent.DeltaTime = 0;
            }
            else
            {
                // The slot's own flags are saved and cleared before querying, because GetRequest
                // scans every slot including this one; otherLeft and otherRight then reflect other
                // fingers only.
                var movingLeft = touchEvent.RequestMoveLeft;
                var movingRight = touchEvent.RequestMoveRight;
                touchEvent.RequestMoveLeft = touchEvent.RequestMoveRight = false;
                var otherLeft = GetRequest(PlayerController.PlayerActions.MoveLeft);
                var otherRight = GetRequest(PlayerController.PlayerActions.MoveRight);
                touchEvent.RequestMoveLeft = movingLeft;
                touchEvent.RequestMoveRight = movingRight;
                // Example on a 1080-pixel screen: a finger at x 300 held for 0.5 s requests left
                // unless another finger already requests right. A finger exactly at x 540 passes
                // neither test and keeps its previous flags.
                if (touchEvent.CurrentPosition.x < halfScreenX &&
                    touchEvent.DeltaTime > BRAKE_THRESHOLD_TIME &&
                    !otherRight)
                {
                    touchEvent.RequestMoveLeft = true;
                    touchEvent.RequestMoveRight = false;
                }
                if (touchEvent.CurrentPosition.x > halfScreenX &&
                    touchEvent.DeltaTime > BRAKE_THRESHOLD_TIME &&
                    !otherLeft)
                {
                    touchEvent.RequestMoveLeft = false;
                    touchEvent.RequestMoveRight = true;
                }
            }
            // Jump lasts one pass: it is reset here, and the tap or swipe marker that raised it is
            // consumed, so the next frame clears it unless a new gesture arrives.
            touchEvent.RequestJump = false;
            if (touchEvent.IsSwipe || (touchEvent.IsTap && Input.touchCount > 1))
            {
                touchEvent.RequestJump = true;
                touchEvent.IsSwipe = false;
                touchEvent.IsTap = false;
            }
        }

        /// <summary>
        /// Mapping driven by swipe direction. Upward swipes jump, and the diagonals also pick a
        /// side. Sideways swipes start moving and release the brake. A press held past the
        /// threshold brakes while held and stops movement.
        /// </summary>
        private static void AnalyseTouchesByGrantMode(ref TouchEvent touchEvent)
        {
            touchEvent.RequestTouchMove = false;
            if (touchEvent.IsSwipe)
            {
                touchEvent.SwipeDirection = GetDirection(touchEvent.StartPosition, touchEvent.EndPosition);
                touchEvent.IsSwipe = false;
                switch (touchEvent.SwipeDirection)
                {
                    case Directions.N:
                    case Directions.NW:
                    case Directions.NE:
                        touchEvent.RequestJump = true;
                        if (touchEvent.SwipeDirection == Directions.NE)
                        {
                            touchEvent.RequestMoveLeft = false;
                            touchEvent.RequestMoveRight = true;
                        }
                        else if(touchEvent.SwipeDirection == Directions.NW)
                        {
                            touchEvent.RequestMoveLeft = true;
                            touchEvent.RequestMoveRight = false;
                        }
                        break;
                    case Directions.E:
                    case Directions.W:
                        touchEvent.RequestBrake = false;
                        touchEvent.RequestMoveLeft = touchEvent.SwipeDirection == Directions.W;
                        touchEvent.RequestMoveRight = !touchEvent.RequestMoveLeft;
                        break;
                }
                // Reset to C after handling, so the hold check below still applies to this slot on
                // the same pass.
                touchEvent.SwipeDirection = Directions.C;
            }

            if (touchEvent.DeltaTime > BRAKE_THRESHOLD_TIME && touchEvent.SwipeDirection == Directions.C)
            {
                // Brakes only while the finger is down; its release clears the brake.
                touchEvent.RequestBrake = !touchEvent.IsTouchEnded;
                touchEvent.RequestMoveLeft = touchEvent.RequestMoveRight = false;
            }
        }

        /// <summary>
        /// Classifies the swipe vector by its Atan2 angle in degrees, from -180 to 180. The
        /// absolute value folds up and down together, and the sign then picks north or south.
        /// Diagonal windows are tested first, so where they overlap a straight window (27–28,
        /// 62–63, 117–118 and 152–153 degrees) the diagonal wins. Example: delta (10,10) is 45
        /// degrees, NE; delta (-10,-10) is -135 degrees, so absolute 135 with a negative sign gives
        /// SW.
        /// </summary>
        private static Directions GetDirection(Vector2 start, Vector2 end)
        {
            var swipeDelta = end - start;
            var angle = Mathf.Atan2(swipeDelta.y, swipeDelta.x) * Mathf.Rad2Deg;
            var absoluteAngle = Mathf.Abs(angle);
            var direction = Directions.C;
            if (IsAngleAround(absoluteAngle, 45, SWIPE_DIRECTION_OBLIQUE_DEADZONE))
            {
                direction = angle > 0 ? Directions.NE : Directions.SE;
            }
            else if (IsAngleAround(absoluteAngle, 135, SWIPE_DIRECTION_OBLIQUE_DEADZONE))
            {
                direction = angle > 0 ? Directions.NW : Directions.SW;
            }
            else if (IsAngleAround(absoluteAngle, 0, SWIPE_DIRECTION_DEADZONE))
            {
                direction = Directions.E;
            }
            else if (IsAngleAround(absoluteAngle, 90, SWIPE_DIRECTION_DEADZONE))
            {
                direction = angle > 0 ? Directions.N : Directions.S;
            }
            else if (IsAngleAround(absoluteAngle, 180, SWIPE_DIRECTION_DEADZONE))
            {
                direction = Directions.W;
            }
            UnityEngine.Debug.Log(angle + "--" + direction);
            return direction;
        }

        /// <summary>
        /// Inclusive window test; a target of 45 with deadzone 18 accepts 27 through 63.
        /// </summary>
        private static bool IsAngleAround(float angle, float target, float deadzone)
        {
            return angle >= target - deadzone && angle <= target + deadzone;
        }

        /// <summary>
        /// True when any slot holds the flag for the action; actions with no case here give false.
        /// </summary>
        public bool GetRequest(PlayerController.PlayerActions action)
        {
            foreach (var touchEvent in touchEvents)
            {
                switch (action)
                {
                    case PlayerController.PlayerActions.MoveLeft:
                        if (touchEvent.RequestMoveLeft)
                        {
                            return true;
                        }
                        break;
                    case PlayerController.PlayerActions.MoveRight:
                        if (touchEvent.RequestMoveRight)
                        {
                            return true;
                        }
                        break;
                    case PlayerController.PlayerActions.Brake:
                        if (touchEvent.RequestBrake)
                        {
                            return true;
                        }
                        break;
                    case PlayerController.PlayerActions.JumpSmall:
                        if (touchEvent.RequestJump)
                        {
                            return true;
                        }
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Only PerformAction is answered from touches; every other auto move gives false.
        /// </summary>
        public bool GetRequest(AutoMovePlanner.AutoMoves action)
        {
            foreach (var touchEvent in touchEvents)
            {
                switch (action)
                {
                    case AutoMovePlanner.AutoMoves.PerformAction:
                        if (touchEvent.RequestTouchMove)
                        {
                            return true;
                        }
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the flag in every slot, so one use by the consumer removes it for all fingers.
        /// </summary>
        public void ClearPerformActionRequest()
        {
            for (var i = 0; i < touchEvents.Length; i++)
            {
                touchEvents[i].RequestTouchMove = false;
            }
        }

    }
}
