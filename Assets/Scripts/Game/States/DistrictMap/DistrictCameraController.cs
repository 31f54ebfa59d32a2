/*
 * Pans and zooms the orthographic district camera from one-finger drags, two-finger pinches and
 * the mouse wheel, keeping the view inside a box collider. Setup reads the camera, a separate
 * target transform and the box once. After that, ProcessInput runs each update: it tracks touches,
 * pans the target, eases the camera toward it, clamps both, then zooms. Touch positions are stored
 * as fractions of screen height on both axes, so drag and pinch distances convert to world units
 * through the orthographic size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Input;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;

namespace Assets.Scripts.Game.States.DistrictMap
{
    class DistrictCameraController : AbstractWorldController
    {
        public Camera Camera { get; private set; }

        /// <summary>
        /// Keys in RootScope where ClampCameraToBounds writes how far the drag pushes past each
        /// edge; the value is zero when the drag is not pressing against that edge.
        /// </summary>
        public const string CAMERA_EDGE_LEFT = "CameraEdgeLeft";
        public const string CAMERA_EDGE_RIGHT = "CameraEdgeRight";
        public const string CAMERA_EDGE_TOP = "CameraEdgeTop";
        public const string CAMERA_EDGE_BOTTOM = "CameraEdgeBottom";

        private const float CAMERA_SPEED =  2.0f;
        /// <summary>
        /// The weight the old camera position keeps in the Lerp, so the camera closes 25% of the
        /// gap to the target on each update.
        /// </summary>
        private const float CAMERA_SMOOTHING =  0.75f;
        private const float CAMERA_MOUSE_SCROLL_ZOOM_SPEED = 50f;
        private const float CAMERA_MOUSE_SCROLL_ZOOM_SPEED_DISTANCE_MODIFIER = 0.32f;
        private const float CAMERA_MIN_ZOOM = 9f;
        /// <summary>
        /// The camera snaps onto the target once the squared distance falls below this, about 0.022
        /// units.
        /// </summary>
        private const float CAMERA_SNAP_THRESHOLD = 0.0005f;
        private const float BOUNDS_FEEDBACK_PROXIMITY_THRESHOLD = 1f;

        private Transform cameraTransform;
        private Transform cameraTarget;
        private Vector2 minCameraBounds;
        private Vector2 maxCameraBounds;
        /// <summary>
        /// Each tracked finger ID maps to its last position in screen-height fractions.
        /// </summary>
        private Dictionary<int, Vector2> activeTouches = new Dictionary<int, Vector2>();
        private Vector3 cameraVelocity;
        private float maxCameraZoom;
        private int firstTouchFingerID = -1;
        private int secondTouchFingerID = -1;
        /// <summary>
        /// Stays false until the first pinch update records the start data below; any ended touch
        /// resets it.
        /// </summary>
        private bool isPinching;
        private Vector3 initialCenterWorldSpace;
        private float worldSpaceInitialDistance;

        public DistrictCameraController(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var setupTasks = base.GetInitialisationTasks(initData);
            setupTasks.AddFunctionCallTask(Setup);
            return setupTasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var tasks = base.GetActivationTasks(activationData);
            tasks.AddFunctionCallTask(ResetProperties);
            return tasks;
        }

        void ResetProperties()
        {
            cameraVelocity = Vector3.zero;
            activeTouches.Clear();
        }

        private void Setup()
        {
            var cameraControllerTransform = World.transform.GetComponentNamed<Transform>("DistrictCamera");
            cameraTarget = cameraControllerTransform.GetComponentNamed<Transform>("CameraTarget");
            var cameraBounds = cameraControllerTransform.GetComponentInChildren<BoxCollider>();
            Camera = cameraBounds.GetComponentInChildren<Camera>();
            cameraTransform = Camera.transform;
            var extents = new Vector2(cameraBounds.size.x, cameraBounds.size.y)/2;

            minCameraBounds = -extents;
            maxCameraBounds = extents;

            // This is the largest orthographic size that still fits the box: a 40 by 20 box at
            // aspect 16/9 gives extents 20 and 10, and 20/1.78 = 11.25, so the result is 10.
            maxCameraZoom = Mathf.Min(extents.y, extents.x/Camera.aspect);
            Camera.orthographicSize = maxCameraZoom;
            cameraTransform.localPosition = cameraTarget.localPosition = new Vector3(0f, 0f, cameraTransform.localPosition.z);
        }

        public override void ProcessInput(InputState input)
        {
            // A tracked touch that moves pans only when it is the only touch, then stores its new
            // position. An untracked touch is added only if it began this update unhandled.
            foreach (var gameTouch in input.GameTouches)
            {
                if (activeTouches.ContainsKey(gameTouch.FingerID))
                {
                    if (gameTouch.TouchState == GameTouchState.Moved)
                    {
                        if (activeTouches.Count == 1)
                        {
                            // Must run before HandleTouchMoved, because it reads the previous
                            // stored position to form the delta.
                            CalculateNewCameraTargetPosition(gameTouch);
                        }
                        HandleTouchMoved(gameTouch);
                    }
                    else if (gameTouch.TouchState == GameTouchState.Ended)
                    {
                        HandleTouchEnded(gameTouch);
                    }
                }
                else if(gameTouch.TouchState == GameTouchState.Began && !gameTouch.Handled)
                {
                    activeTouches.Add(gameTouch.FingerID, ScreenPositionToFraction(gameTouch.TouchPosition));
                }
            }

            // Lerp from target to camera at 0.75 keeps 75% of the current offset: with the target
            // at 0 and the camera at 4, the camera moves to 3.
            cameraTransform.localPosition = Vector3.Lerp(cameraTarget.localPosition, cameraTransform.localPosition, CAMERA_SMOOTHING);

            if (( cameraTarget.localPosition - cameraTransform.localPosition ).sqrMagnitude < CAMERA_SNAP_THRESHOLD)
            {
                cameraTransform.localPosition = cameraTarget.localPosition;
            }

            ClampCameraToBounds();

            // Wheel input is ignored while two or more touches are tracked.
            if (activeTouches.Count > 1)
            {
                CalculateZoomFromPinch();
            }
            else
            {
                CalculateZoomFromMouseScroll(input);
            }
        }

        private void HandleTouchEnded(GameTouch gameTouch)
        {
            activeTouches.Remove(gameTouch.FingerID);
            isPinching = false;
        }

        private void CalculateNewCameraTargetPosition(GameTouch gameTouch)
        {
            var touchFraction = ScreenPositionToFraction(gameTouch.TouchPosition);
            var delta = touchFraction - activeTouches[gameTouch.FingerID];

            // The view is 2 × orthographicSize tall, so a height fraction times CAMERA_SPEED 2 and
            // the size gives world units; the minus sign keeps the map under the finger. At size
            // 10, a 0.1 upward drag moves the target down 2.
            cameraVelocity = -( new Vector3(delta.x, delta.y, 0) * CAMERA_SPEED * Camera.orthographicSize );
            cameraTarget.Translate(cameraVelocity, Space.World);
        }

        private void HandleTouchMoved(GameTouch gameTouch)
        {
            activeTouches[gameTouch.FingerID] = ScreenPositionToFraction(gameTouch.TouchPosition);
            gameTouch.Handled = true;
        }

        private void ClampCameraToBounds()
        {
            // Half the visible area narrows the range of the camera centre, so the view edge, not
            // the centre, stops at the box.
            Vector2 viewableHalfDims = Camera.CalculateViewableDims(0)/2;

            Vector2 moveableMinBounds = minCameraBounds + viewableHalfDims;
            Vector2 moveableMaxBounds = maxCameraBounds - viewableHalfDims;

            Vector3 camPos = cameraTransform.localPosition;
            camPos.x = Mathf.Clamp(camPos.x, moveableMinBounds.x, moveableMaxBounds.x );
            camPos.y = Mathf.Clamp(camPos.y, moveableMinBounds.y, moveableMaxBounds.y);
            cameraTransform.localPosition = camPos;

            Vector3 targetPos = cameraTarget.localPosition;
            // Gives the target's overshoot past a boundary, but only while the camera is within 1
            // unit of it: with the bound at 5, the target at 6.5 and the camera at 4.5, the result
            // is 1.5.
            Func<float, float, float, float> calculateEdgeValue = (targetPosition, cameraPosition, boundary) =>
                {
                    var distance = targetPosition - boundary;
                    var distanceFromBoundary = boundary - cameraPosition;
                    distance = distance < 0 ? 0 : distance;
                    distanceFromBoundary = distanceFromBoundary < BOUNDS_FEEDBACK_PROXIMITY_THRESHOLD ? 1 : 0;
                    return distanceFromBoundary * distance;
                };

            RootScope[CAMERA_EDGE_TOP] = calculateEdgeValue(targetPos.y, camPos.y, moveableMaxBounds.y);
            // Negating positions and bounds lets the same max-side lambda measure the bottom and
            // left sides.
            RootScope[CAMERA_EDGE_BOTTOM] = calculateEdgeValue(-targetPos.y, -camPos.y, -moveableMinBounds.y);
            RootScope[CAMERA_EDGE_RIGHT] = calculateEdgeValue(targetPos.x, camPos.x, moveableMaxBounds.x);
            RootScope[CAMERA_EDGE_LEFT] = calculateEdgeValue(-targetPos.x, -camPos.x, -moveableMinBounds.x);

            // The target is clamped only after the edge values are taken, so they reflect this
            // update's overshoot.
            targetPos.x = Mathf.Clamp(targetPos.x, moveableMinBounds.x, moveableMaxBounds.x);
            targetPos.y = Mathf.Clamp(targetPos.y, moveableMinBounds.y, moveableMaxBounds.y);
            cameraTarget.localPosition = targetPos;
        }

        private void CalculateZoomFromMouseScroll(InputState input)
        {
            var mouseScroll = input.MouseScroll;
            if (mouseScroll != 0)
            {
                var zoomValue = 0f;

                //NOTE: Mouse scroll delta will either be a value of 0,1, or -1 (determined by scroll direction).
                //      By multiplying by a factor we can control the speed at which the scrollwheel zooms the camera.
                zoomValue += -mouseScroll * CAMERA_MOUSE_SCROLL_ZOOM_SPEED;
                // A scroll of 1 gives -16, so size 20 becomes 4, which ZoomCamera then raises to
                // the minimum of 9.
                zoomValue *= CAMERA_MOUSE_SCROLL_ZOOM_SPEED_DISTANCE_MODIFIER;
                ZoomCamera(Camera.orthographicSize + zoomValue);
            }
        }

        private void CalculateZoomFromPinch()
        {
            if (!isPinching)
            {
                isPinching = true;
                var touches = activeTouches.ToList();
                var firstTouch = touches[0];
                var secondTouch = touches[1];
                Vector2 firstTouchPos = firstTouch.Value;
                Vector2 secondTouchPos = secondTouch.Value;
                firstTouchFingerID = firstTouch.Key;
                secondTouchFingerID = secondTouch.Key;

                // Multiplying a fraction by Screen.height restores pixels on both axes when the
                // camera aspect matches the screen.
                var firstTouchWorldPos = Camera.ScreenToWorldPoint(firstTouchPos*Screen.height);
                var secondTouchWorldPos = Camera.ScreenToWorldPoint(secondTouchPos*Screen.height);
                worldSpaceInitialDistance = (firstTouchWorldPos - secondTouchWorldPos).magnitude;

                var initialTouchesDelta = firstTouchPos - secondTouchPos;
                var initialTouchesCenter = firstTouchPos - initialTouchesDelta/2f;
                initialCenterWorldSpace = Camera.ScreenToWorldPoint(initialTouchesCenter*Screen.height);
            }
            else
            {
                //NOTE: Calculate initial touches always from frame to frame, as they should always
                //      keep their positions on the screen.
                var firstTouch = activeTouches[firstTouchFingerID];
                var secondTouch = activeTouches[secondTouchFingerID];
                var currentTouchesDelta = firstTouch - secondTouch;
                var currentTouchesDistance = currentTouchesDelta.magnitude;
                // Since the view is 2 × orthographicSize tall, a size of worldDistance / (2 ×
                // fractionDistance) keeps the starting world points under the fingers: 10 units at
                // a finger gap of 0.5 gives a size of 10.
                var zoomDelta = worldSpaceInitialDistance/currentTouchesDistance;
                //NOTE: For some reason scaling by the zoom delta gives an unnaturally slow-feeling
                //      pinch zoom. That's why the zoom delta is halved below.
                var newZoom = zoomDelta/2;
                ZoomCamera(newZoom);

                var currentTouchesCenter = firstTouch - currentTouchesDelta/2f;

                // The midpoint is projected again after zooming; shifting the target by how far it
                // drifted keeps the starting world midpoint under the fingers.
                var currentCenterWorldSpace = Camera.ScreenToWorldPoint(currentTouchesCenter*Screen.height);
                cameraTarget.position = (cameraTarget.position - (currentCenterWorldSpace - initialCenterWorldSpace));
                Camera.transform.position = cameraTarget.position;
            }
            // The pinch moves the camera directly, so it is clamped again here.
            ClampCameraToBounds();
        }

        private void ZoomCamera(float newZoomLevel)
        {
            Camera.orthographicSize = newZoomLevel;
            Camera.orthographicSize = Mathf.Clamp(Camera.orthographicSize, CAMERA_MIN_ZOOM, maxCameraZoom);
        }

        private Vector2 ScreenPositionToFraction(Vector2 position)
        {
            // Multiplying by the aspect makes x equal x/height when camera and screen aspects
            // match: 960 on a 1920 by 1080 screen gives 0.889.
            var xFraction = (position.x/Screen.width)*Camera.aspect;
            var yFraction = position.y/Screen.height;
            var fraction = new Vector2(xFraction, yFraction);
            return fraction;
        }
    }
}
