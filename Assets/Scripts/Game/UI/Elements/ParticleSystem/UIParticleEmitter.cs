using System.Collections.Generic;
using Assets.Scripts.Engine.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Elements.ParticleSystem
{
    /********************************
     * Particle Emitter - Handles Spawning particles as a child of this component
     ********************************/
    public class UIParticleEmitter : MonoBehaviour
    {
        #region Variables
        /*Object Pool for Games Objects that will be our Particles*/
        private PooledList<GameObject> particles;

        /*Dirty List to clean up the Particle Games Objects*/
        private List<GameObject> dirtyParticles;

        /*Timer for the next spawn interval*/
        private float emissionTimer;

        /*TImer for the Playmode of the Particle*/
        private float duration;

        /*Space Settings for all the particle variables*/
        public enum Settings { Constant, Random, Curve };
        /// <summary>
        /// Constant uses StartColorMin only; Random lerps each particle between StartColorMin and
        /// StartColorMax by a uniform factor.
        /// </summary>
        public enum ColorSettings { Constant, Random };
        /// <summary>
        /// Line spreads spawn points along x and moves up, Angle spawns at the emitter origin with
        /// a direction inside ShapeProperty degrees, Rectangle spawns inside RectProperty and moves
        /// along one of four axes.
        /// </summary>
        public enum ShapeSettings { Line, Angle, Rectangle };
        #endregion

        #region Properties
        #region General Particle Properties
        /*The Interval we spawn new Particle*/
        public float EmissionInterval = 0.1f;
        /*How long the particle emitter will be alive for*/
        public float StartDuration = 1f;
        /*Sprite used to render our particles*/
        public Sprite Sprite;
        /*How many particles until we stop spawning new particles*/
        public int MaxParticles = 100;

        /*Play and Loop*/
        public bool Playing = true;
        public bool Looping;
        #endregion

        #region Start Lifetime Properties
        /*How long a particle will be alive for 
		 * Min (Constant, Random and Curve min start) Max (Random and Curve Max start)
		 */
        public float StartLifetimeMin = 0.8f;
        /// <summary>
        /// Only read in Random mode, where the lifetime is drawn between StartLifetimeMin and this
        /// value, so at 0 a Random setting can yield lifetimes down to zero.
        /// </summary>
        public float StartLifetimeMax = 0;

        /*Reference AnimationCurve for the Start Lifetime */
        public AnimationCurve StartLifetimeCurve;

        /*Settings for Start Lifetime*/
        public Settings StartLifetimeSetting = Settings.Constant;
        #endregion

        #region Emittion Shape
        public ShapeSettings EmitterShapeSetting = ShapeSettings.Line;
        /// <summary>
        /// For Line this is the total width of the spawn line centred on the emitter; for Angle it
        /// is passed to MathUtils.GetRandFloat and the result is used as degrees.
        /// </summary>
        public float ShapeProperty = 1f;
        #endregion

        #region Rectangle Property
        /// <summary>
        /// Full width and height of the Rectangle spawn area, centred on the emitter, so (200, 100)
        /// spawns within x -100..100 and y -50..50.
        /// </summary>
        public Vector2 RectProperty;
        /// <summary>
        /// When set, this overrides every shape's direction with a random x and y in -1..1, which
        /// is not normalised, so diagonal directions are longer than axis ones.
        /// </summary>
        public bool RandDirection;
        #endregion

        #region Velocity Properties
        /// <summary>
        /// The Speed of the particle at the start of emission
        /// Min (Constant, Random and Curve Start)
        /// Max (Random and Curve Range Start
        /// </summary>
        public float StartSpeedMin = 0;
        public float StartSpeedMax = 0;
        /*Reference Animation Curve for Start Speed*/
        public AnimationCurve StartSpeedCurve;
        /* Settings for StartSpeed */
        public Settings StartSpeedSetting = Settings.Constant;

        #region Velocity over Lifetime
        /*Toggle Velocity Over Lifetime on if it's true*/
        public bool LifetimeVelocity;
        /// <summary>
        /// When locked, only the x component of the limit is used for both axes.
        /// </summary>
        public bool LockVelocityLimitAxis = true;

        /*Reference Animation Curve for Velocity Over Lifetime*/
        public AnimationCurve LifetimeVelocityCurveX;
        public AnimationCurve LifetimeVelocityCurveY;

        /*Settings for LifetimeVelocity, Random requires two varibles, while Constant and Curve only takes one variable (default to min)*/
        public Settings LifetimeVelocitySetting = Settings.Constant;

        /// <summary>
        /// In Random mode each axis is drawn between EndVelocityMin and EndVelocityMax; Constant
        /// uses EndVelocityMin only. Velocity is never axis-locked.
        /// </summary>
        public Vector2 EndVelocityMin;
        public Vector2 EndVelocityMax;
        #endregion

        #region Velocity over Limit Lifetime
        /*Toggle Velocity Limit Over Lifetime*/
        public bool LifetimeVelocityLimit;

        /// <summary>
        /// Passed unchanged to every particle alongside the velocity limit.
        /// </summary>
        public float VelocityDampen = 1f;

        /*Limit Lifetime Velocity for random mode*/
        public Vector2 VelocityLimitMin;
        public Vector2 VelocityLimitMax;

        /*Limit lifetime velocity for curverange mode*/
        public AnimationCurve VelocityLimitCurveX;
        public AnimationCurve VelocityLimitCurveY;

        /*Current Setting for lifetime velocity limit*/
        public Settings LifetimeVelocityLimitSetting = Settings.Constant;
        #endregion
        #endregion

        #region Scale Properties

        /// <summary>
        /// The starting scale Min Property acts as the constant start scale when it is set to constant
        /// Scale at the start of emission
        /// Min (Constant, Random and Curve Start)
        /// Max (Random and Curve Start)
        /// </summary>
        public bool LockScaleAxis = true;
        /// <summary>
        /// With LockScaleAxis set, only the x component is used for both axes, so a start scale of
        /// (2, 5) gives a uniform scale of 2.
        /// </summary>
        public Vector2 StartScaleMin = new Vector2(1f, 1f);
        /// <summary>
        /// Only read in Random mode; the zero default lets Random scales fall anywhere between
        /// StartScaleMin and nothing.
        /// </summary>
        public Vector2 StartScaleMax = new Vector2(0, 0);
        public AnimationCurve StartScaleCurveX;
        public AnimationCurve StartScaleCurveY;
        public Settings StartScaleSetting = Settings.Constant;

        #region Scale over Lifetime
        /*Toggle Scale Over Lifetime on if it's true*/
        public bool LifetimeScale;
        public bool LockLifetimeScaleAxis = true;

        /*Reference Animation Curve for Scale Over Lifetime*/
        public AnimationCurve LifetimeScaleCurveX;
        public AnimationCurve LifetimeScaleCurveY;

        /*Settings for Lifetime Scale, Random requires two varibles, while Constant and Curve only takes one variable (default to min)*/
        public Settings LifetimeScaleSetting = Settings.Constant;

        /// <summary>
        /// Constant uses EndScaleMin; Random draws between EndScaleMin and EndScaleMax; the lock
        /// flag again copies x into y.
        /// </summary>
        public Vector2 EndScaleMin;
        public Vector2 EndScaleMax;
        #endregion

        #endregion

        #region Rotation Properties

        /// <summary>
        /// The amount the start angle of a particle will be.
        /// Min (Constant, Random and Curve Start)
        /// Max (Random and Curve Start
        /// </summary>
        public float StartRotationMin = 0;
        public float StartRotationMax = 0;
        /*Reference Animation Curve for Start Rotation*/
        public AnimationCurve StartRotationCurve;
        /* Settings for StartRotation */
        public Settings StartRotationSetting = Settings.Constant;

        #region Angular Velocity over Lifetime
        /*Toggle Angular Velocity Over Lifetime on if it's true*/
        public bool LifetimeRotation;

        /*Angular Velocity how will the particle rotate over lifetime*/
        public float AngularVelocityMin = 0;
        /// <summary>
        /// Only used when LifetimeRotation is on; otherwise every particle gets an angular velocity
        /// of zero.
        /// </summary>
        public float AngularVelocityMax = 0;
        /*How a particle will rotate over lifetime with animation curves*/
        public AnimationCurve LifetimeRotationCurve;
        /* Settings for Lifetime Rotation*/
        public Settings LifetimeRotationSetting = Settings.Constant;
        #endregion
        #endregion

        #region Color Properties
        public ColorSettings StartColorSettings = ColorSettings.Constant;
        public Color StartColorMin = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        public Color StartColorMax = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        /// <summary>
        /// When off, particles receive no alpha value and keep the alpha chosen at spawn.
        /// </summary>
        public bool LifetimeAlpha;

        public Settings LifetimeAlphaSetting = Settings.Constant;

        /// <summary>
        /// Constant uses EndAlphaMin; Random draws between EndAlphaMin and EndAlphaMax once per
        /// particle.
        /// </summary>
        public float EndAlphaMin;
        public float EndAlphaMax;

        public AnimationCurve LifetimeAlphaCurve;
        #endregion

        #endregion

        #region Functions
        /*Init Pool and DirtyList*/
        public void Start()
        {
            // The pool builds new particle objects through CreateParticle whenever it has none to
            // reuse.
            particles = new PooledList<GameObject>(CreateParticle);
            dirtyParticles = new List<GameObject>();
        }

        /*Update Particles and Remove Dirty Particles*/
        [ExecuteInEditMode]
        public void LateUpdate()
        {
            // Emission runs while Playing or Looping; with Looping, the reset below re-arms
            // duration, so emission restarts after one frame with no emission.
            if (Playing || Looping)
            {
                // duration starts at 0, so the first frame only loads StartDuration and emission
                // begins on the next frame.
                if (duration > 0)
                {
                    // Counts live pooled particles, so emission stops at MaxParticles and resumes
                    // as particles die and return to the pool.
                    if (particles.Count < MaxParticles)
                    {
                        // Emission uses the fixed timestep, not the frame time, so the rate is
                        // tied to frames. At 0.02 per frame and an interval of 0.1, one particle
                        // spawns about every fifth frame.
                        emissionTimer += Time.fixedDeltaTime;

                        // The loop catches up when the timer covers several intervals but still
                        // stops at MaxParticles, and any remaining time carries over to the next
                        // frame.
                        while (emissionTimer > EmissionInterval && particles.Count < MaxParticles)
                        {
                            InitParticle(particles.CreateObj());
                            emissionTimer -= EmissionInterval;
                        }
                    }
                    // duration only counts down while emitting, and it counts in fixed steps like
                    // the timer.
                    duration -= Time.fixedDeltaTime;
                }
                else
                {
                    Playing = false;
                    duration = StartDuration; // Reset Duration
                }
            }
            // Particles keep updating and being cleaned up after emission stops, so those already
            // spawned live out their lifetime.
            UpdateParticles();

            // Dead particles are collected during the update and released afterwards, so the
            // pooled list is not changed while it is being enumerated.
            CleanupParticles();
        }
        #region Particle CRUD

        //Creation
        private GameObject CreateParticle()
        {
            var newParticle = new GameObject();
            // A particle needs both components; InitParticle and UpdateParticles fetch them with
            // GetComponent.
            newParticle.AddComponent<UIParticle>();
            newParticle.AddComponent<Image>();

            return newParticle;
        }

        private void InitParticle(GameObject particle)
        {
            var image = particle.GetComponent<Image>();
            image.preserveAspect = true;
            image.sprite = Sprite;
            // The chosen colour is also passed to the particle, which later writes its
            // ParticleColor back to the Image each frame.
            image.color = StartColorSettings == ColorSettings.Constant ? StartColorMin : Color.Lerp(StartColorMin, StartColorMax, Random.Range(0.0f, 1.0f));

            // Each Set* call builds a fresh value object, so random picks happen per particle. For
            // the start values, the t passed to GetValue is ignored, since they are fixed at
            // construction.
            particle.GetComponent<UIParticle>().Init
            (
                SetStartLifetime().GetValue(Random.Range(0.0f, 1.0f)),
                SetStartDirection(),
                SetStartSpeed().GetValue(Random.Range(0.0f, 1.0f)),
                SetStartScale().GetValue(Random.Range(0.0f, 1.0f)),
                SetStartRotation(),
                SetAngularVelocity(),
                SetLifetimeScale(),
                image.color,
                SetLifetimeAlpha(),
                SetLifetimeVelocity(),
                SetLifetimeVelocityLimit(),
                VelocityDampen
            );

            var rectTransform = (RectTransform)particle.transform;
            // Passing false keeps local values, so the spawn point below is relative to the
            // emitter.
            rectTransform.SetParent(transform, false);
            rectTransform.localPosition = SetSpawnPoint();

            // Each particle copies the emitter's sizeDelta and stretch anchors, so the sprite is
            // sized like the emitter and then scaled.
            rectTransform.sizeDelta = ((RectTransform)transform).sizeDelta;
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;

            particle.SetActive(true);
        }

        #region Particle Init
        #region Lifetime Init
        /*Sets the StartLifetime based on set mode*/
        private UIParticleFloatValues SetStartLifetime()
        {
            switch (StartLifetimeSetting)
            {
                case Settings.Random:
                    return new RandomFloatValue(StartLifetimeMin, StartLifetimeMax);
                case Settings.Curve:
                    return new RandomCurveFloat(StartLifetimeCurve);
                default:
                    return new ConstantFloatValue(StartLifetimeMin);
            }
        }
        #endregion

        #region Emission Shape Init
        /*Sets the Movement Direction of the particle*/
        private Vector3 SetStartDirection()
        {
            Vector3 direction;
            direction = new Vector3();

            if (RandDirection)
            {
                direction = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), 0);
            }
            else
            {
                switch (EmitterShapeSetting)
                {
                    case ShapeSettings.Line:
                        direction = Vector3.up;
                        break;
                    case ShapeSettings.Angle:
                        // Sin for x and Cos for y measure the angle from straight up, so 0 degrees
                        // points up and positive angles lean right.
                        float angle = MathUtils.GetRandFloat(ShapeProperty) * Mathf.Deg2Rad;
                        direction = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0);
                        direction.Normalize();
                        break;
                    case ShapeSettings.Rectangle:
                        // The int overload of Random.Range excludes its upper bound, so this picks
                        // 1 to 4, one per case below.
                        var rand = Random.Range(1, 5);
                        switch (rand)
                        {
                            case 1:
                                direction = Vector3.up;
                                break;
                            case 2:
                                direction = Vector3.right;
                                break;
                            case 3:
                                direction = -Vector3.up;
                                break;
                            case 4:
                                direction = -Vector3.right;
                                break;
                        }
                        break;
                }
            }

            return direction;
        }
        #endregion

        #region Start Particle Init
        /*Sets the StartSpeed based on set mode*/
        private UIParticleFloatValues SetStartSpeed()
        {
            switch (StartSpeedSetting)
            {
                case Settings.Random:
                    return new RandomFloatValue(StartSpeedMin, StartSpeedMax);
                case Settings.Curve:
                    return new RandomCurveFloat(StartSpeedCurve);
                default:
                    return new ConstantFloatValue(StartSpeedMin);
            }
        }

        /*Spawn point of the particle*/
        private Vector2 SetSpawnPoint()
        {
            var point = new Vector2(0, 0);

            switch (EmitterShapeSetting)
            {
                case ShapeSettings.Line:
                    // Spawns along a horizontal line of length ShapeProperty centred on the
                    // emitter. For example, 100 gives x in -50..50 with y = 0.
                    var min = -ShapeProperty / 2;
                    var max = ShapeProperty / 2;
                    point = new Vector2(Random.Range(min, max), 0);
                    break;
                case ShapeSettings.Rectangle:
                    var x = Random.Range(-RectProperty.x / 2, RectProperty.x / 2);
                    var y = Random.Range(-RectProperty.y / 2, RectProperty.y / 2);
                    point = new Vector2(x, y);
                    break;
            }

            return point;
        }

        /*Sets the starting size (scale) of the particle based on the set mode*/
        private UIParticleVector2Values SetStartScale()
        {
            switch (StartScaleSetting)
            {
                case Settings.Random:
                    return new RandomVector2Value(StartScaleMin, StartScaleMax, LockScaleAxis);
                case Settings.Curve:
                    return new RandomCurveVector(StartScaleCurveX, StartScaleCurveY, LockScaleAxis);
                default:
                    return new ConstantVector2Value(StartScaleMin, LockScaleAxis);
            }
        }

        /*Sets the starting angle of the particle based on the set mode*/
        private UIParticleFloatValues SetStartRotation()
        {
            switch (StartRotationSetting)
            {
                case Settings.Random:
                    return new RandomFloatValue(StartRotationMin, StartRotationMax);
                case Settings.Curve:
                    return new RandomCurveFloat(StartRotationCurve);
                default:
                    return new ConstantFloatValue(StartRotationMin);
            }
        }

        /*Sets the angular velocity (changing of the angle) of the particle based on the set mode*/
        private UIParticleFloatValues SetAngularVelocity()
        {
            if (!LifetimeRotation)
            {
                return new ConstantFloatValue(0);
            }

            switch (LifetimeRotationSetting)
            {
                case Settings.Random:
                    return new RandomFloatValue(AngularVelocityMin, AngularVelocityMax);
                case Settings.Curve:
                    // Curve mode is evaluated against time during the particle's life, unlike the
                    // start values, which are sampled once.
                    return new CurveFloatValueAtTime(LifetimeRotationCurve);
                default:
                    return new ConstantFloatValue(AngularVelocityMin);
            }
        }
        #endregion

        #region LifeTime Over Particle Init
        /*Sets the lifetime scale of the particle based on the set mode*/
        private UIParticleVector2Values SetLifetimeScale()
        {
            if (!LifetimeScale)
            {
                // A null value turns off this feature for the particle, so UIParticle must accept
                // a null value.
                return null;
            }

            switch (LifetimeScaleSetting)
            {
                case Settings.Random:
                    return new RandomVector2Value(EndScaleMin, EndScaleMax, LockLifetimeScaleAxis);
                case Settings.Curve:
                    return new CurveVectorValueAtTime(LifetimeScaleCurveX, LifetimeScaleCurveY, LockLifetimeScaleAxis);
                default:
                    return new ConstantVector2Value(EndScaleMin, LockLifetimeScaleAxis);
            }
        }

        /*Sets the lifetime alpha of the particle based on the set mode*/
        private UIParticleFloatValues SetLifetimeAlpha()
        {

            if (!LifetimeAlpha)
            {
                return null;
            }

            switch (LifetimeAlphaSetting)
            {
                case Settings.Random:
                    return new RandomFloatValue(EndAlphaMin, EndAlphaMax);
                case Settings.Curve:
                    return new CurveFloatValueAtTime(LifetimeAlphaCurve);
                default:
                    return new ConstantFloatValue(EndAlphaMin);
            }
        }

        /*Sets the lifetime velocity changes of the particle based on the set mode*/
        private UIParticleVector2Values SetLifetimeVelocity()
        {
            if (!LifetimeVelocity)
            {
                return null;
            }

            switch (LifetimeVelocitySetting)
            {
                case Settings.Random:
                    // No lock flag is passed, so both axes are drawn independently.
                    return new RandomVector2Value(EndVelocityMin, EndVelocityMax);
                case Settings.Curve:
                    return new CurveVectorValueAtTime(LifetimeVelocityCurveX, LifetimeVelocityCurveY);
                default:
                    return new ConstantVector2Value(EndVelocityMin);
            }
        }

        /*Sets the lifetime velocity limit changes of the particle based on the set mode*/
        private UIParticleVector2Values SetLifetimeVelocityLimit()
        {
            if (!LifetimeVelocityLimit)
            {
                return null;
            }

            switch (LifetimeVelocityLimitSetting)
            {
                case Settings.Random:
                    return new RandomVector2Value(VelocityLimitMin, VelocityLimitMax, LockVelocityLimitAxis);
                case Settings.Curve:
                    return new CurveVectorValueAtTime(VelocityLimitCurveX, VelocityLimitCurveY, LockVelocityLimitAxis);
                default:
                    return new ConstantVector2Value(VelocityLimitMin, LockVelocityLimitAxis);
            }
        }
        #endregion
        #endregion
        #endregion

        #region Update Particles
        //Updating
        private void UpdateParticles()
        {
            foreach (var particle in particles)
            {
                var uiParticle = particle.GetComponent<UIParticle>();
                var image = particle.GetComponent<Image>();
                uiParticle.UpdateParticle(Time.fixedDeltaTime);

                if (!particle.activeSelf)
                    continue;

                if (!uiParticle.Alive)
                {
                    dirtyParticles.Add(particle);
                }
                else
                {
                    image.color = uiParticle.ParticleColor;
                }
            }
        }

        #endregion

        #region CleanUp
        //Clean up
        private void CleanupParticles()
        {
            foreach (var particle in dirtyParticles)
            {
                particles.DestroyObj(particle);
                particle.SetActive(false);
            }

            dirtyParticles.Clear();
        }
        #endregion

        #endregion
    }
}
