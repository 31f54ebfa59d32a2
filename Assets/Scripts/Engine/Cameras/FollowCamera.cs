using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;

namespace Assets.Scripts.Engine.Cameras
{
    /// <summary>
    /// Abstract camera class that handles tracking and following a designated object.
    /// </summary>
    public abstract class FollowCamera : AbstractCamera
    {
        [SerializeField]
        protected GameObject targetObject;
        [SerializeField]
        private float distance;
        [SerializeField]
        private float heading;
        [SerializeField]
        private float pitch;

        /// <summary>
        /// Starts at 0 and eases toward Distance, so the first frames place the camera near the
        /// target.
        /// </summary>
        private float curDistance;

        protected bool shouldLookAt;

        private Vector3 previousPosition = Vector3.zero;

        public GameObject TargetObject
        {
            get
            {
                return this.targetObject;
            }
            set
            {
                this.targetObject = value;
            }
        }
        
        protected float Distance
        {
            get
            {
                return distance;
            }
            set
            {
                distance = value;
            }
        }
        private float Heading
        {
            get
            {
                return this.heading;
            }
            set
            {
                this.heading = value;
            }
        }
        private float Pitch
        {
            get
            {
                return this.pitch;
            }
            set
            {
                this.pitch = value;
            }
        }

        public void Setup(GameObject gameObject, float distance, float heading, float pitch)
        {
            this.Target = gameObject;
            this.SetDistance(distance);
            this.SetHeadingAndPitch(heading, pitch);
        }

        public void SetDistance(float distance)
        {
            this.Distance = distance;
        }

        public void SetHeadingAndPitch(float heading, float pitch)
        {
            this.Heading = heading;
            this.Pitch = pitch;
        }

        protected GameObject Target
        {
            get
            {
                return this.targetObject;
            }
            set
            {
                this.targetObject = value;
            }
        }

        protected override void OnInitialise()
        {
            previousPosition = transform.localPosition;
        }

        protected override void OnGameLateUpdate(float dt)
        {
            //Don't update if we don't have something to look at.
            if (this.TargetObject != null)
            {
                if (shouldLookAt)
                {
                    UpdateLookAt(dt);
                }
                else
                {
                    // Without look-at, the pose saved last frame is restored before the base class
                    // reapplies framing and shake.
                    transform.position = this.UnframedPosition;
                }
            }

            base.OnGameLateUpdate(dt);
        }       

        /// <summary>
        /// Positions the camera around the target and looks at it.
        /// </summary>
        protected void UpdateLookAt(float dt)
        {
            // Interpolate towards the desired stretch (allows switching between modes without jerkiness). 
            curDistance = Mathf.Lerp(curDistance, this.Distance, 3.0f * dt);

            // Calculate distance
            var translation = new Vector3(0.0f, 0.0f, curDistance);

            // Calculate rotation
            Quaternion r = Quaternion.Euler(new Vector3(this.Pitch, this.Heading, 0.0f));
            // Transform distance with rotation to give new 'desired' camera position
            translation = r * translation;

            // Work out the current position of the tracked target in world space.           
            Vector3 target = this.Target.transform.position;
            // Subtract translation ( basically trying to ensure camera 'looks' at the target with lookAt used at the end of the method)
            target -= translation;

            // Lerp camera towards the 'from' target with interpolation between current position and the new target.
            transform.position = Vector3.Lerp(previousPosition, target, 1.0f);

            previousPosition = transform.position;

            transform.LookAt(this.TargetObject.transform.position);
        }
    }
}
