using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;

namespace Assets.Scripts.Engine.Cameras
{
    /// <summary>
    /// General camera implementation using a principle axis rotation matrix.
    /// Rotations use the instance's localToWorld transform. Essentially,
    /// this implementation supports both Roll/Pitch/Heading when the object
    /// is positioned at world space origin, but it only supports horizontal/vertical
    /// panning when attached to children of other objects.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public abstract class AbstractCamera : GameEntity
    {
        /// <summary>
        /// The shake magnitude is scaled by shake strength and noise.
        /// </summary>
        private const float BASE_SHAKE_STRENGTH = 10.0f;
        private const float BASE_SHAKE_SPEED = 10.0f;
        protected float targetFieldOfView;

        // Transition
        private float transitionTimer;
        private float transitionDuration;
        private Vector3 transitionStartPos = Vector3.zero;
        private Quaternion transitionStartRot = Quaternion.identity;

        // Framing
        private Vector2 framingCentre = new Vector2(0.5f, 0.5f);
        [SerializeField]
        private Vector2 targetFramingCentre = new Vector2(0.5f, 0.5f);

        // Shaking
        private bool applyingShake;
        private float shakeDuration = 1.0f;
        private float shakeStrengthMultiplier = 1.0f;
        private float shakeSpeedMultiplier = 1.0f;
        private float noiseTimer;
        private float shakeTimer;

        /// <summary>
        /// Gets or sets the fieldOfView of the camera. Used by perspective cameras.
        /// In the game world, how wide the camera could see things. Not to be confused 
        /// with the camera's zoom level.
        /// </summary>
        public float FoV
        {
            get
            {
                return this.camera.fieldOfView;
            }
            set
            {
                this.camera.fieldOfView = value;
            }
        }

        /// <summary>
        /// Get or sets the size of the camera. Used by orthographic cameras.
        /// In the game world, how wide the camera could see things. Not to be confused 
        /// with the camera's zoom level.
        /// </summary>
        public float Size
        {
            get
            {
                return this.camera.orthographicSize;
            }
            set
            {
                this.camera.orthographicSize = value;
            }
        }

        public Vector3 UnframedPosition { get; set; }        

        public Vector2 TargetFramingOffset
        {
            get
            {
                return this.targetFramingCentre;
            }
            set
            {
                this.targetFramingCentre = value;
            }
        }

        public Vector2 FramingOffset
        {
            get
            {
                return this.framingCentre;
            }
            set
            {
                this.framingCentre = value;
                this.TargetFramingOffset = value;
            }
        }

        /// <summary>
        /// Sets the camera as active, and manages the transition of the camera position for smooth 
        /// transitions of camera angles. If the camera doesn't need to transition smoothly, set the
        /// duration to 0.0
        /// </summary>
        public void TransitionIn(Vector3 unframedPosition, float duration)
        {
            this.UnframedPosition = unframedPosition;

            this.transitionDuration = duration;
            this.transitionTimer = 0.0f;
            // The fade starts from the camera's pose at this moment, blended toward each frame's
            // computed pose.
            this.transitionStartPos = transform.position;
            this.transitionStartRot = transform.rotation;

            Initialise();
        }

        protected override void OnGameLateUpdate(float dt)
        {
            if (enabled)
            {
                // The pose is recorded before framing and shake offsets are applied, so those
                // offsets are drawn around it.
                UnframedPosition = transform.position;
                UpdateFraming(dt);
                // The timer is clamped, so once it reaches the duration no more blending happens;
                // a duration of 0 skips blending.
                transitionTimer = Mathf.Min(transitionTimer + dt, transitionDuration);
                if (transitionTimer < transitionDuration)
                {
                    float portion = transitionTimer / transitionDuration;
                    // transform.position already holds this frame's target, so a portion of 0.25
                    // places the camera a quarter of the way from the start pose.
                    transform.position = Vector3.Lerp(transitionStartPos, transform.position, portion);
                    transform.rotation = Quaternion.Lerp(transitionStartRot, transform.rotation, portion);
                }

                UpdateShake(dt, UnframedPosition);
            }
        }

        /// <summary>
        /// Applies a jarring camera shake.
        /// </summary>
        /// <param name="duration">How long (in seconds) should the camera be shook for?</param>
        /// <param name="strengthMultiplier">Control how strong each shake is. 1.0f is an average strength shake.</param>
        /// <param name="speedMultiplier">Controls the shake speed. 1.0f is the average speed.</param>
        public void ApplyShake(float duration,
                               float strengthMultiplier,
                               float speedMultiplier)
        {
            shakeDuration = duration;
            shakeStrengthMultiplier = strengthMultiplier;
            shakeSpeedMultiplier = speedMultiplier;

            applyingShake = true;
            shakeTimer = 0.0f;
            noiseTimer = 0.0f;
        }

        /// <summary>
        /// Manages the shake used to apply a 'shocking' effect to the camera.
        /// </summary>
        /// <param name="dt">Delta time.</param>
        private void UpdateShake(float dt, Vector3 centre)
        {
            if (applyingShake)
            {
                shakeTimer += dt;
                noiseTimer += dt;                

                float noiseX = Mathf.PerlinNoise(noiseTimer * BASE_SHAKE_SPEED, 0.0f);
                // Only the Y sample uses the speed multiplier.
                float noiseY = Mathf.PerlinNoise(0.0f, noiseTimer * BASE_SHAKE_SPEED * shakeSpeedMultiplier);

                var rotationAmp = (noiseX - 0.5f) * BASE_SHAKE_STRENGTH * shakeStrengthMultiplier;
                var amplitudeX = (noiseX - 0.5f) * BASE_SHAKE_STRENGTH * shakeStrengthMultiplier;
                var amplitudeY = (noiseY - 0.5f) * BASE_SHAKE_STRENGTH * shakeStrengthMultiplier;

                // Quadratic decay: at half duration, amplitude is scaled by 0.25; at the end, by
                // 0.
                var shakeFraction = 1.0f - (shakeTimer / shakeDuration);
                rotationAmp *= shakeFraction * shakeFraction;
                amplitudeX *= shakeFraction * shakeFraction;
                amplitudeY *= shakeFraction * shakeFraction;

                transform.RotateAround(centre, transform.forward, rotationAmp * 0.5f);
                var pos = transform.position;
                pos.x += amplitudeX;
                pos.y += amplitudeY;
                transform.position = pos;

                if (shakeTimer >= shakeDuration)
                {
                    applyingShake = false;
                }
            }
        }

        /// <summary>
        /// Sets the camera's target FoV.
        /// </summary>
        /// <param name="fov">New FoV.</param>
        public void SetFoV(float fov)
        {
            targetFieldOfView = fov;
        }

        /// <summary>
        /// Moves the framing offset towards its target and shifts the camera accordingly.
        /// </summary>
        /// <param name="dt">Delta time.</param>
        protected void UpdateFraming(float dt)
        {
            // transition current FramingOffset towards target
            this.framingCentre = Vector2.Lerp(this.FramingOffset, this.TargetFramingOffset, 2.0f * dt);

            // Shift the position of the camera based on the current camera framing offset,
            // since the camera centre has (0.5,0.5)
            var postFrameDims = this.camera.CalculateViewableDims(5.0f);
            // An offset centre of 0.5 leaves the camera unmoved; values above 0.5 move the camera
            // down or left, shifting the subject up or right on screen.
            this.transform.position += this.transform.up * (postFrameDims.y * (0.5f - this.framingCentre.y));
            this.transform.position += this.transform.right * (postFrameDims.x * (0.5f - this.framingCentre.x));
        }
    }
}
