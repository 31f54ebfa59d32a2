/*
 * Turns a crank handle in quarter-turn steps and later unwinds it, driving the rope's fake roll
 * and periodic shakes. OperateOnce adds a turn and arms operationTimer, and Update animates that
 * turn. ReleaseHandle turns the stored count into a timed unwind, which Update plays back before
 * returning to the start rotation.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    /// <summary>
    /// Crank handle: each OperateOnce turns it a quarter turn over time; ReleaseHandle spins it
    /// back proportionally to the turns made.
    /// </summary>
    public class SmashyRockWinch : MonoBehaviour
    {
        /// <summary>
        /// Seconds the handle takes to sweep one quarter turn.
        /// </summary>
        public float	OperationTimePerRotate;
        /// <summary>
        /// Extra seconds after each sweep during which the handle holds still but a new turn is
        /// still refused.
        /// </summary>
        public float	OperationInterval;

        public float	ReleaseTimePerRotate;

        public SimpleRopeSimulator Rope;

        public float	ShakingForce;
        public int		ShakingFrequency;

        public MeshRenderer MeshRenderer { get; private set; }
        public ParticleSystem ParticleSystem { get; private set; }

        /// <summary>
        /// Quarter turns made since the last release; each one moves the target angle by -90
        /// degrees.
        /// </summary>
        private int		rotations;
        private float	operationTimer;
        private float	releaseTimer;
        private float	releaseDuration;

        private float	shakingTimer;

        private Vector3	startRotation;
        private float	releaseRotationZ;

        void Awake()
        {
            MeshRenderer = GetComponent<MeshRenderer>();
            ParticleSystem = GetComponent<ParticleSystem>();
        }

        void Start()
        {
            startRotation = transform.rotation.eulerAngles;
        }

        public void Update()
        {
            // Turning is checked before unwinding, so a turn started mid-unwind pauses the release
            // timer until it and its interval end.
            if (operationTimer > 0f)
            {
                operationTimer -= Time.deltaTime;
                Rope.SetFakeRollState(SimpleRopeSimulator.SimpleRopeFakeRoll.RollIn, 10f);
                // Lerp clamps t, so with rotations 2, a one-second turn and a 0.5 s interval the
                // timer starts at 1.5 (angle -90), reaches -180 at 1.0, then holds there.
                transform.rotation = Quaternion.Euler(startRotation.x, startRotation.y,
                                                      Mathf.Lerp(-90f * rotations, -90f * (rotations - 1), (operationTimer - OperationInterval) / OperationTimePerRotate));
                // Re-armed only after it expires, so turning shakes the rope every
                // 1/ShakingFrequency seconds, e.g. 0.25 s at 4.
                if (shakingTimer <= 0f)
                    shakingTimer = 1f/ShakingFrequency;
            }
            else if (releaseTimer > 0f)
            {
                releaseTimer -= Time.deltaTime;
                Rope.SetFakeRollState(SimpleRopeSimulator.SimpleRopeFakeRoll.RollOut, 10f);
                if (releaseTimer <= 0f)
                {
                    // Snaps to the exact start pose instead of relying on the last lerp step.
                    transform.rotation = Quaternion.Euler(startRotation);
                    Rope.SetFakeRollState(SimpleRopeSimulator.SimpleRopeFakeRoll.Stop, 0f);
                }
                else
                    transform.rotation = Quaternion.Euler(startRotation.x, startRotation.y,
                                                          Mathf.Lerp(0, releaseRotationZ, releaseTimer / releaseDuration));
            }

            if (shakingTimer > 0f)
            {
                shakingTimer -= Time.deltaTime;
                if (shakingTimer <= 0f)
                    Rope.ShakeIt(ShakingForce);
            }
        }

        public bool OperateOnce()
        {
            // A turn in progress, including its interval, blocks a new one.
            if (operationTimer > 0f)
                return false;

            ++rotations;
            operationTimer = OperationTimePerRotate + OperationInterval;
            return true;
        }

        public bool ReleaseHandle()
        {
            if (rotations <= 0)
                return false;

            // Release time scales with turns, e.g. 3 turns at 0.5 s each give 1.5 s.
            releaseDuration = rotations * ReleaseTimePerRotate;
            releaseTimer = releaseDuration;
            // Starting angle for the unwind, lerped to zero as releaseTimer runs down.
            releaseRotationZ = rotations * -90f - transform.rotation.eulerAngles.x % 90f;
            // Cleared so the next turn starts from the first quarter, and a second release with no
            // turns returns false.
            rotations = 0;
            return true;
        }
    }
}
