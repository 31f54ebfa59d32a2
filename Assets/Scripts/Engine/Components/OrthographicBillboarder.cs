/*
 * Each frame it turns the object to face the same way as the target camera and places it at its
 * parent's origin plus a world offset. It can also push the object to a fixed depth in front of
 * the camera. Finally it scales the object with the camera's orthographic size.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game.Entities;

using UnityEngine;

namespace Assets.Scripts.Engine.Components
{
    class OrthographicBillboarder : MonoBehaviour
    {
        public Vector3 offset;
        private Vector3 initialScale;

        public float scaleToCamRatio = .1f;
        public float distanceFromCamera = 5;
        public bool moveToCamera = false;

        public Camera TargetCamera;

        void Start()
        {
            initialScale = transform.localScale;
            // Falls back to the main camera, then the current one; if none is found, Update does
            // nothing.
            TargetCamera = TargetCamera ?? Camera.main ?? Camera.current;
        }

        // Update is called once per frame
        void Update()
        {
            if (TargetCamera != null)
            {
                Transform t = TargetCamera.transform;
                // Looking at a point along the camera's forward axis makes the object's forward
                // match the camera's rather than point at the camera.
                Vector3 lookTarget = transform.position + t.forward;

                transform.LookAt(lookTarget);
                // Resetting to the parent's origin each frame keeps the offset from building up
                // over frames.
                transform.localPosition = Vector3.zero;

                transform.position += offset;

                if (moveToCamera)
                {
                    Vector3 positionInCameraSpace = t.InverseTransformPoint(transform.position);
                    // Keeps the object's camera-space x and y but sets its depth to
                    // distanceFromCamera.
                    positionInCameraSpace.z = distanceFromCamera;
                    transform.position = t.TransformPoint(positionInCameraSpace);
                }

                float camSize = TargetCamera.orthographicSize;
                float width = camSize * scaleToCamRatio;

                // Example: orthographic size 5 and ratio 0.1 give a factor of 0.5 on the starting
                // scale.
                transform.localScale = initialScale * width;
            }
        }
    }
}
