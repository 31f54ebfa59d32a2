using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller
{
    /// <summary>
    /// Lets the player spin the avatar by dragging sideways. After release it keeps turning at the
    /// recent drag speed and slows down.
    /// </summary>
    public class AvatarRotater : MonoBehaviour
    {
        /// <summary>
        /// The number of most recent frames whose pointer deltas are averaged to smooth the spin.
        /// </summary>
        private const int VELOCITY_FRAMES = 15;
        private const int RESET_ANGLE = 90;

        public float rotationSpeed = 0.03f;
        public float inertia = 0.98f;

        private bool pointerDown = false;
        private float lastX;
        private float velocity;

        private List<float> recentVelocities = new List<float>();

        public void HandleDrag()
        {
        }

        //Set the flag to stop tracking our finger
        public void PointerUp()
        {
            pointerDown = false;
            // Average throws on an empty list, which happens when PointerUp comes before any
            // Update with the pointer down, so that case gives no spin.
            velocity = recentVelocities.Count > 0 ? recentVelocities.Average() : 0f;
        }

        //Set the flag to start tracking our finger
        public void PointerDown()
        {
            pointerDown = true;
            recentVelocities.Clear();
            lastX = Input.mousePosition.x;
        }

        void Update()
        {
            if (pointerDown)
            {
                //Compare the pointer's current position with its position in the previous frame
                float newX = Input.mousePosition.x;
                // Moving the pointer left gives a positive value.
                float velocity = lastX - newX;
                lastX = newX;

                // The newest delta is kept at index 0, so trimming from the end drops the oldest.
                recentVelocities.Insert(0, velocity);

                if (recentVelocities.Count > VELOCITY_FRAMES)
                {
                    // The count shrinks while the loop runs, so this removes only part of the
                    // extra entries per frame.
                    for (int i = VELOCITY_FRAMES; i < recentVelocities.Count; i++)
                    {
                        recentVelocities.RemoveAt(VELOCITY_FRAMES);
                    }
                }

                this.velocity = recentVelocities.Average();
            }
            else
            {
                // Speed is multiplied by 0.98 each frame, so it falls to about 13% after 100
                // frames. The slowdown depends on frame rate.
                velocity *= inertia; // A little psuedo-physics to drag it to a stop
            }

            //Rotate the avatar around the Y axis
            RotateByVelocity(velocity);
        }

        void RotateByVelocity(float velocity)
        {
            Vector3 rotation = transform.rotation.eulerAngles;
            rotation.y += velocity * rotationSpeed;
            transform.rotation = Quaternion.Euler(rotation);
        }

        public void Reset()
        {
            recentVelocities.Clear();
            velocity = 0;
            // The avatar starts at a 90-degree yaw.
            transform.localRotation = Quaternion.Euler(0, RESET_ANGLE, 0);
        }
    }
}
