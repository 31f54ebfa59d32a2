/*
 * Drives a rock hung from a hook through raise, drop and smash phases, switching which of the
 * three bodies is kinematic at each step. Raise starts lifting the hook by script, and Release
 * picks a harmless drop or a smash depending on how high the hook got. FixedUpdate runs the chosen
 * phase. A plain fall ends back in Stable once the rock returns to its start height. A smash first
 * drops the hook until the rock reaches its start height, then breaks TargetBrokenPlank and the
 * ropes, and finally slides the rock down to its stop height before reaching Finished.
 */
using Assets.Scripts.Engine.Utils.Extensions;
using static Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerAudio;
using Assets.Scripts.Game.States.PlayModule.Tools;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    public class SmashyRock : MonoBehaviour
    {
        /// <summary>
        /// Stable is the default value, so a newly created rock does nothing in FixedUpdate until
        /// Raise is called.
        /// </summary>
        private enum State
        {
            Stable,
            Raising,
            Falling,
            Smashing,
            Finished
        }

        public SmashyRockWinch SmashyRockWinch { get; set; }

        public float	MaxHeight;
        public float	MinSmashHeight;
        public float	StopAt;
        public float	RaiseSpeed;
        public Rigidbody TheTop;
        public Rigidbody TheHook;
        public Rigidbody TheRock;
        public SimpleRopeSimulator[] Ropes;
        public BPMAudio OnSmashAudio;
        public BrokenPlank TargetBrokenPlank;

        private State	currentState;
        private Vector3	initRockPos;
        private Vector3	initHookPos;
        private float	fallingSpeed;
        
        public bool IsFinished														{ get { return currentState == State.Finished; } }
        public bool IsRaising														{ get { return currentState == State.Raising; } }
        public bool IsFalling														{ get { return currentState == State.Falling; } }
        /// <summary>
        /// Updated only while Raising, so after Release it keeps its last value.
        /// </summary>
        public bool AtTop															{ get; private set; }
        
        void Start()
        {
            // The start positions are the references for every height test later: MaxHeight and
            // MinSmashHeight are measured from the hook's start, and StopAt from the rock's start.
            initRockPos = TheRock.position;
            initHookPos = TheHook.position;
            TheRock.isKinematic = true;
            TheHook.isKinematic = false;
            TheTop.isKinematic = false;
        }

        public void Raise()
        {
            // The hook becomes kinematic so FixedUpdate can move it directly, while the rock
            // becomes dynamic. fallingSpeed is reset so any later drop starts from rest.
            currentState = State.Raising;
            TheRock.isKinematic = false;
            TheHook.isKinematic = true;
            TheTop.isKinematic = true;
            fallingSpeed = 0f;
        }

        public void Release()
        {
            // Calls outside Raising are ignored. For example, with MinSmashHeight 3, a hook lifted
            // 2 units only falls back, while one lifted 4 units smashes.
            if (currentState == State.Raising)
                currentState = TheHook.position.y - initHookPos.y < MinSmashHeight ? State.Falling : State.Smashing;
        }

        public void FixedUpdate()
        {
            switch (currentState)
            {
                case State.Raising:
                    var hookPos = TheHook.position;
                    // The hook climbs by RaiseSpeed per second until it is MaxHeight above its
                    // start. It is then held there, and AtTop stays true until Release.
                    AtTop = hookPos.y >= (MaxHeight + initHookPos.y);
                    if (!AtTop)
                    {
                        hookPos.y += RaiseSpeed * Time.fixedDeltaTime;
                        TheHook.position = hookPos;
                    }
                    break;

                case State.Falling:
                    if (TheHook.position.y > initHookPos.y)
                    {
                        var pos = TheHook.position;
                        // Semi-implicit Euler: speed picks up gravity first and is then applied to
                        // position. With gravity -9.81 and a 0.02 s step, the first step gives
                        // speed -0.196 and moves the hook about -0.0039.
                        fallingSpeed += Physics.gravity.y * Time.fixedDeltaTime;
                        pos.y += fallingSpeed * Time.fixedDeltaTime;
                        TheHook.position = pos;
                    }

                    // Once the rock is back at or below its start height, the rig returns to its
                    // starting setup with the rock kinematic and upright, so Raise can be used
                    // again.
                    if (TheRock.position.y <= initRockPos.y)
                    {
                        currentState = State.Stable;
                        TheRock.rotation = Quaternion.Euler(0f, 0f, 0f);
                        TheRock.isKinematic = true;
                        TheHook.isKinematic = false;
                        TheTop.isKinematic = false;
                    }
                    break;

                case State.Smashing:
                    var rockStopPos = initRockPos.y + StopAt;
                    // Scripted descent of the rock only begins after the plank reports IsFinished.
                    // Before that, the hook branch further down does the falling.
                    if (TheRock.position.y > rockStopPos && TargetBrokenPlank.IsFinished)
                    {
                        var pos = TheRock.position;
                        fallingSpeed += Physics.gravity.y * Time.fixedDeltaTime;
                        pos.y += fallingSpeed * Time.fixedDeltaTime;
                        TheRock.position = pos;
                    }
                    else if (TheRock.position.y <= rockStopPos)
                    {
                        // The rock is snapped to exactly initRockPos.y + StopAt so it cannot
                        // overshoot by the last step.
                        currentState = State.Finished;
                        var pos = TheRock.position;
                        pos.y = rockStopPos;
                        TheRock.position = pos;
                    }

                    // splitting if smash into the rock
                    if (TheRock.position.y <= initRockPos.y && !TargetBrokenPlank.IsFinished)
                    {
                        TargetBrokenPlank.Break();
                        // The speed is reset so the rock's own scripted descent above starts from
                        // rest, not at the hook's final speed.
                        fallingSpeed = 0f;
                        TheRock.rotation = Quaternion.Euler(0f, 0f, 0f);
                        TheRock.freezeRotation = true;
                        TheRock.isKinematic = true;
                        TheTop.isKinematic = false;
                        TheHook.isKinematic = false;
                        // The freed hook gets a random force with each component between -15 and
                        // 15.
                        TheHook.AddForce(MathBPM.GenerateRandomVector3(-15f, 15f));

                        Ropes.ForEach(rope =>
                        {
                            rope.BreakIt();
                            // Each rope is told to break before its GameObject is destroyed.
                            Destroy(rope.gameObject);
                        });

                        OnSmashAudio.PlayAsSFX();
                    }
                    else if (!TargetBrokenPlank.IsFinished)
                    {
                        var pos = TheHook.position;
                        fallingSpeed += Physics.gravity.y * Time.fixedDeltaTime;
                        pos.y += fallingSpeed * Time.fixedDeltaTime;
                        TheHook.position = pos;
                    }
                    break;
            }
        }
    }
}
