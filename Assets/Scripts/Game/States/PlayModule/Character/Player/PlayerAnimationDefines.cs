/*
 * Holds movement tuning values and caches Animator hash IDs for the player's parameters and
 * states. Animator.StringToHash turns each name into an int once, when an instance is built, so
 * callers pass ints to the Animator instead of strings. PlayerAnimatorController creates one
 * instance in Awake and exposes it as AnimationDefines, and callers then reach the hashes through
 * Parameters and Nodes.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player
{
    public class PlayerAnimationDefines
    {
        /// <summary>
        /// These are readonly instance fields, not constants, so every value is fixed when the
        /// object is constructed and is read through an instance.
        /// </summary>
        public readonly float SMALL_JUMP_DISTANCE = 3f;
        public readonly float EDGE_STOP_BUFFER = 0.1f;
        public readonly float TURNING_MAX_SPEED = 2.0f;

        /// <summary>
        /// The four speeds descend from sprint to swagger walk: 4.573 &gt; 3.894 &gt; 1.502 &gt;
        /// 0.682.
        /// </summary>
        public readonly float SPRINT_SPEED = 4.573f;
        public readonly float RUN_SPEED = 3.894f;
        public readonly float WALK_SPEED = 1.502f;
        public readonly float SWAGGER_WALK_SPEED = 0.682f;

        /// <summary>
        /// Both hash groups are built by field initializers when a PlayerAnimationDefines is
        /// constructed, so each string is hashed once per instance.
        /// </summary>
        public ParametersHashes Parameters     = new ParametersHashes();
        public NodeHashes       Nodes          = new NodeHashes();

        /// <summary>
        /// Each string must equal a parameter name in the Animator Controller exactly, because a
        /// mismatched name hashes to a value that matches no parameter.
        /// </summary>
        public class ParametersHashes
        {
            // Locomotion animation parameters
            public readonly int IdleState               = Animator.StringToHash("IdleState");
            public readonly int Crouch                  = Animator.StringToHash("Crouch");
            public readonly int GameStartTrigger        = Animator.StringToHash("GameStartTrigger");
            /// <summary>
            /// Hashes the British spelling NormalisedSpeed, which is the spelling the Animator
            /// parameter must also use.
            /// </summary>
            public readonly int NormalisedSpeed         = Animator.StringToHash("NormalisedSpeed");
            public readonly int SpeedX                  = Animator.StringToHash("SpeedX");
            public readonly int OnLeftFoot              = Animator.StringToHash("OnLeftFoot");
            public readonly int OnRightFoot             = Animator.StringToHash("OnRightFoot");
            public readonly int FootstepFraction        = Animator.StringToHash("FootstepFraction");
            public readonly int DirectionX              = Animator.StringToHash("DirectionX");
            public readonly int IsFloating              = Animator.StringToHash("IsFloating");
            public readonly int LandingVelocityY        = Animator.StringToHash("LandingVelocityY");
            public readonly int StepAngle               = Animator.StringToHash("StepAngle");
            public readonly int StepAmount              = Animator.StringToHash("StepAmount");
            public readonly int StepFoot                = Animator.StringToHash("StepFoot");
            public readonly int JumpSmall               = Animator.StringToHash("JumpSmall");
            public readonly int JumpBig                 = Animator.StringToHash("JumpBig");
            public readonly int JumpDownSmall           = Animator.StringToHash("JumpDownSmall");
            public readonly int JumpDownBig             = Animator.StringToHash("JumpDownBig");
            public readonly int IsTurning               = Animator.StringToHash("IsTurning");

            //Special locomotion states
            public readonly int Brace                   = Animator.StringToHash("IsBracing");
            /// <summary>
            /// Some field names here differ from the strings they hash: Brace hashes IsBracing,
            /// Freehang hashes IsFreehang, and ClimbUp hashes TriggerClimbingUp. The Animator looks
            /// up the string, so renaming a field changes nothing at runtime, while changing a
            /// string requires the same change in the controller.
            /// </summary>
            public readonly int Freehang                = Animator.StringToHash("IsFreehang");
            public readonly int ClimbUp                 = Animator.StringToHash("TriggerClimbingUp");
            public readonly int BeginZipline            = Animator.StringToHash("BeginZipline");
            /// <summary>
            /// The field is named ZiplineSwingLand, but the hashed string is
            /// TriggerZiplineSwingLand.
            /// </summary>
            public readonly int ZiplineSwingLand        = Animator.StringToHash("TriggerZiplineSwingLand");
            public readonly int LedgeBrake              = Animator.StringToHash("LedgeBrake");
            public readonly int LadderClimbUp           = Animator.StringToHash("LadderClimbUp");
            public readonly int LadderClimbDown         = Animator.StringToHash("LadderClimbDown");

            // Action animation parameters
            public readonly int ShakeHead               = Animator.StringToHash("ShakeHead");
            /// <summary>
            /// Hop and Step also appear under NodeHashes, where they hash state paths rather than
            /// these parameter names.
            /// </summary>
            public readonly int Hop                     = Animator.StringToHash("Hop");
            public readonly int Step                    = Animator.StringToHash("Step");
            public readonly int HandOut                 = Animator.StringToHash("HandOut");
            public readonly int OperateWinch            = Animator.StringToHash("OperateWinch");
            public readonly int ClimbTargetDistX        = Animator.StringToHash("ClimbTargetDistX");
        }

        /// <summary>
        /// Hashes of animator state paths written as "Group.State", to compare against the hash of
        /// the state that is playing. The text before the dot must match the state's enclosing
        /// layer or sub-state machine as named in the controller.
        /// </summary>
        public class NodeHashes
        {
            public readonly int Locomotion              = Animator.StringToHash("Locomotion.Locomote");
            /// <summary>
            /// Left-foot and right-foot turns are separate states, so a check for turning has to
            /// test both hashes.
            /// </summary>
            public readonly int TurnLF                  = Animator.StringToHash("Locomotion.Turn LF");
            public readonly int TurnRF                  = Animator.StringToHash("Locomotion.Turn RF");
            /// <summary>
            /// Shares the name Crouch with a parameter hash, but hashes the path Locomotion.Crouch,
            /// so the two ints differ.
            /// </summary>
            public readonly int Crouch                  = Animator.StringToHash("Locomotion.Crouch");
            public readonly int Falling                 = Animator.StringToHash("Falling.Falling");
            public readonly int FallingLanding          = Animator.StringToHash("Falling.Landing");
            public readonly int FallingRolling          = Animator.StringToHash("Falling.Rolling");
            public readonly int FallingImpact           = Animator.StringToHash("Falling.Impact");
            public readonly int FallingImpactIdle       = Animator.StringToHash("Falling.Impact Idle");
            /// <summary>
            /// Jump Small has LF and RF variants plus Blend and Steady states; Jump Big has only LF
            /// and RF.
            /// </summary>
            public readonly int JumpSmallLF             = Animator.StringToHash("Jump Small.Jump Small LF");
            public readonly int JumpSmallRF             = Animator.StringToHash("Jump Small.Jump Small RF");
            public readonly int JumpSmallBlend          = Animator.StringToHash("Jump Small.Jump Small Blend");
            public readonly int JumpSmallSteady         = Animator.StringToHash("Jump Small.Jump Small Steady");
            public readonly int JumpBigLF               = Animator.StringToHash("Jump Big.Jump Big LF");
            public readonly int JumpBigRF               = Animator.StringToHash("Jump Big.Jump Big RF");
            /// <summary>
            /// Small and big jump-downs sit in one Jump Down group, whereas small and big jumps
            /// have separate groups.
            /// </summary>
            public readonly int JumpDownSmallLF         = Animator.StringToHash("Jump Down.Jump Down Small LF");
            public readonly int JumpDownSmallRF         = Animator.StringToHash("Jump Down.Jump Down Small RF");
            public readonly int JumpDownBigLF           = Animator.StringToHash("Jump Down.Jump Down Big LF");
            public readonly int JumpDownBigRF           = Animator.StringToHash("Jump Down.Jump Down Big RF");
            /// <summary>
            /// Braced and Freehang each enter from standing, jumping or locomotion, then reach an
            /// Idle state and a Climb state.
            /// </summary>
            public readonly int BracedStandToBraced     = Animator.StringToHash("Braced.Stand To Braced");
            public readonly int BracedJumpToBraced      = Animator.StringToHash("Braced.Jump To Braced");
            public readonly int BracedLocomotionToBraced= Animator.StringToHash("Braced.Locomotion To Braced");
            public readonly int BracedIdle              = Animator.StringToHash("Braced.Braced Idle");
            public readonly int BracedClimb             = Animator.StringToHash("Braced.Braced Climb");
            public readonly int FreehangStandToFreehang = Animator.StringToHash("Freehang.Stand To Freehang");
            public readonly int FreehangJumpToFreehang  = Animator.StringToHash("Freehang.Jump To Freehang");
            public readonly int FreehangLocomotionToFreehang = Animator.StringToHash("Freehang.Locomotion To Freehang");
            public readonly int FreehangIdle            = Animator.StringToHash("Freehang.Freehang Idle");
            public readonly int FreehangClimb           = Animator.StringToHash("Freehang.Freehang Climb");
            /// <summary>
            /// ClimbUp and SlideDown hash the Climb Up and Climb Down states of the Ladder Climb
            /// group.
            /// </summary>
            public readonly int ClimbUp                 = Animator.StringToHash("Ladder Climb.Climb Up");
            public readonly int SlideDown               = Animator.StringToHash("Ladder Climb.Climb Down");
            /// <summary>
            /// RespawnLanding hashes Fall to Landing, whose name differs from the field name.
            /// </summary>
            public readonly int RespawnStart            = Animator.StringToHash("Respawn.Respawn Start");
            public readonly int RespawnLanding          = Animator.StringToHash("Respawn.Fall to Landing");
            public readonly int HandOut                 = Animator.StringToHash("Hand Out.Hand Out");
            public readonly int HandOutEnd              = Animator.StringToHash("Hand Out.Hand Out End");
            public readonly int OperateWinch            = Animator.StringToHash("Operate Winch.Operate Winch");
            public readonly int Hop                     = Animator.StringToHash("Hop.Hop");
            public readonly int StepLF                  = Animator.StringToHash("Step.Step LF");
            public readonly int StepRF                  = Animator.StringToHash("Step.Step RF");
            public readonly int BounceJumpStart         = Animator.StringToHash("Bounce Jump.Bounce Jump Start");
            public readonly int BounceJumpFly           = Animator.StringToHash("Bounce Jump.Bounce Jump Fly");
            /// <summary>
            /// Start and Loop are the two zipline states listed here.
            /// </summary>
            public readonly int ZiplineSwingStart       = Animator.StringToHash("Zipline.Zipline Swing Start");
            public readonly int ZiplineSwingLoop        = Animator.StringToHash("Zipline.Zipline Swing Loop");
        }
    }
}
