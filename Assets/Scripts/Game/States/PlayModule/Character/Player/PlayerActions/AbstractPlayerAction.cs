/*
 * Base class for player actions. Each action keeps its own callbacks, keyed by animation event
 * name or by animator state hash. Update compares this frame's current and next layer-0 state
 * hashes with last frame's to fire animation-start, leave and end callbacks. Hop and Step store a
 * target position and yaw and raise animator parameters. Later, an animation event or the step
 * clip's normalized time starts position and rotation tweens on the Player, and a completion
 * callback then runs once. Initialise registers the hop, step and footstep handlers, so subclasses
 * call base.Initialise; Stop clears the hop flag, root-motion multipliers, animator speed and any
 * pending completion callbacks.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.States.PlayModule.Tools;
using Assets.Scripts.Game.States.PlayModule.Tilemap;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
	public abstract class AbstractPlayerAction
	{
		/// <summary>
		/// Units per second used for hop tweens: the duration is distance divided by this, so a 7
		/// unit hop lasts 2 seconds.
		/// </summary>
		private const float HOP_FLYING_SPEED = 3.5f;
		/// <summary>
		/// Duration in seconds of both the position and the rotation tween that UpdateStep starts.
		/// </summary>
		private const float STEP_AIRTIME = 0.45f;
		/// <summary>
		/// Normalized step-clip time (0.1 means 10% through) at which the step's position tween
		/// begins; STEP_ROTATION_DELAY does the same for rotation.
		/// </summary>
		private const float STEP_MOVE_DELAY = 0.1f;
		private const float STEP_ROTATION_DELAY = 0.1f;
		/// <summary>
		/// Seconds that must pass before another footstep sound plays; footstep particles are not
		/// limited by this.
		/// </summary>
		private const float MIN_TIME_BETWEEN_FOOTSTEP_SOUNDS = 0.1f;
		
		//////////////////////////////////////////////////////////////////////////
		#region State
		public bool Active { get; private set; }

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so each event name or state hash can be
		/// registered only once per action instance.
		/// </summary>
		private Dictionary<string, Action> eventCallbacks;
		private Dictionary<int, Action> animationStartCallbacks,
			transitionFromAnimationCallbacks, animationEndCallbacks;
		/// <summary>
		/// Hashes from the previous Update, kept so each callback fires on the frame a state change
		/// happens rather than every frame it holds.
		/// </summary>
		private int previousCurrentNodeHash;
		private int previousNextNodeHash;

		private Vector3 hopTargetPos;
		private Quaternion hopTargetRot;
		/// <summary>
		/// One-shot completion callback; OnHopTransitionOut invokes it and then clears it.
		/// </summary>
		private Action OnHopComplete;
		#endregion

		//////////////////////////////////////////////////////////////////////////
		#region Step State
		private float previousStepAnimTime;
		private Vector3 stepTargetPos;
		private Quaternion stepTargetRot;
		private Vector3 stepMovementDir;
		private Vector3 stepFacingDir;
		private Action OnStepComplete;
		#endregion

		//////////////////////////////////////////////////////////////////////////
		#region Local State
		private float timeSinceLastFootstep;
		#endregion

		//////////////////////////////////////////////////////////////////////////
		#region Common State
		public abstract PlayerController.PlayerActions PlayerAction { get; }
		public virtual bool Overridable { get { return false; } }
		#endregion

		//////////////////////////////////////////////////////////////////////////
		#region References
		protected PlayerController Player { get; private set; }

		protected Animator Animator
		{
			get { return Player.Animator; }
		}

		protected AutoMovePlanner AutoMovePlanner
		{
			get { return Player.AutoMovePlanner; }
		}

		protected PlayerAudio PlayerAudio
		{
			get { return Player.PlayerAudio;  }
		}

		/// <summary>
		/// Dereferences AutoMovePlanner.CurrentStep with no null check, so callers test CurrentStep
		/// first.
		/// </summary>
		protected Vector3 CurrentStepPosition
		{
			get { return AutoMovePlanner.CurrentStep.Goal.transform.position; }
		}

		protected PlayerAnimationDefines AnimDefines
		{
			get { return Player.AnimDefines; }
		}

		protected PlayerAnimationDefines.ParametersHashes AnimParameters
		{
			get { return Player.AnimParameters; }
		}

		protected PlayerAnimationDefines.NodeHashes AnimNodes
		{
			get { return Player.AnimNodes; }
		}

		protected PlayerAnimatorController AnimatorController
		{
			get { return Player.AnimatorController; }
		}

		protected Transform CharacterTransform
		{
			get { return AnimatorController.transform; }
		}

		protected Vector3 Position
		{
			get { return CharacterTransform.position; } 
		}
		#endregion

		//////////////////////////////////////////////////////////////////////////
		#region Constructor
		protected AbstractPlayerAction(PlayerController _player)
		{
			Player = _player;

			// The dictionaries start empty; Initialise fills them, and Update does nothing with
			// them until then.
			eventCallbacks = new Dictionary<string, Action>();
			animationStartCallbacks = new Dictionary<int, Action>();
			transitionFromAnimationCallbacks = new Dictionary<int, Action>();
			animationEndCallbacks = new Dictionary<int, Action>();
		}
		#endregion

		//////////////////////////////////////////////////////////////////////////
		#region Utilitie Methods
		protected void RegisterEventCallback(string evtName, Action callback)
		{
			// Calling Initialise twice on the same instance throws here, because every name is
			// added again.
			eventCallbacks.Add(evtName, callback);
		}

		protected void RegisterAnimationStartCallback(int nodeHash, Action callback)
		{
			animationStartCallbacks.Add(nodeHash, callback);
		}

		protected void RegisterLeaveAnimationCallback(int nodeHash, Action callback)
		{
			transitionFromAnimationCallbacks.Add(nodeHash, callback);
		}

		protected void RegisterAnimationEndCallback(int nodeHash, Action callback)
		{
			animationEndCallbacks.Add(nodeHash, callback);
		}

		protected bool Hopping
		{
			get { return AnimatorController.TestAnim(AnimNodes.Hop); }
		}

		private bool CanStep
		{
			get { return !AnimatorController.TestAnim(AnimNodes.StepLF)
				&& !AnimatorController.TestAnim(AnimNodes.StepRF); }
		}

		private bool Stepping
		{
			get { return AnimatorController.TestAtOrIntoAnim(AnimNodes.StepLF)
				|| AnimatorController.TestAtOrIntoAnim(AnimNodes.StepRF); }
		}
		#endregion

		//////////////////////////////////////////////////////////////////////////
		#region AbstractPlayerAction Implementation
		public virtual void Initialise()
		{
			// Hop and step completion is reached through two routes, the tween callback and
			// leaving the animation state; OnHopTransitionOut and OnStepTransitionOut are safe to
			// run twice because each clears its callback.
			RegisterEventCallback("HopInAirBegin", OnHopInAirBegin);
			RegisterLeaveAnimationCallback(AnimNodes.Hop, OnHopTransitionOut);
			RegisterLeaveAnimationCallback(AnimNodes.StepLF, OnStepTransitionOut);
			RegisterLeaveAnimationCallback(AnimNodes.StepRF, OnStepTransitionOut);
			RegisterEventCallback("Footsteps", OnFootstep);
		}

		public virtual void Start(PlayerActionArgs args = null)
		{
			Active = true;
			// Sampling the step time now means UpdateStep only detects threshold crossings after
			// Start; a step already past 0.1 normalized time starts no tweens.
			previousStepAnimTime = GetStepAnimTime();
		}

		public virtual void Stop()
		{
			Active = false;
			Animator.SetBool(AnimParameters.Hop, false);
			AnimatorController.ResetMoveDeltaMultipliers();
			Animator.speed = 1f;
			OnHopComplete = null;
			OnStepComplete = null;
		}

		public virtual void Update(float dt)
		{
			// Unity reports a next-state hash of 0 when no transition is in progress.
			int currentNode = Animator.GetCurrentAnimatorStateInfo(0).nameHash;
			int nextNode = Animator.GetNextAnimatorStateInfo(0).nameHash;

			foreach(var pair in animationStartCallbacks)
			{
				// Fires when the state first appears as a transition target; a state entered with
				// Animator.Play never appears as the next state, so it triggers no start callback.
				if (previousNextNodeHash != pair.Key && nextNode == pair.Key)
					pair.Value();
			}

			foreach (var pair in transitionFromAnimationCallbacks)
			{
				// Fires once when a new transition leaves the registered state. For example,
				// current Hop with next changing from 0 to X fires on that frame only, because
				// next X then equals previousNextNodeHash.
				if (currentNode == pair.Key && nextNode != 0
					&& previousNextNodeHash != nextNode)
					pair.Value();
			}

			foreach(var pair in animationEndCallbacks)
			{
				// Fires on the first frame the registered state is no longer current, which is
				// after the transition out has completed.
				if (previousCurrentNodeHash == pair.Key && currentNode != pair.Key)
					pair.Value();
			}

			if(Stepping)
				UpdateStep(dt);

			// Stored only after all comparisons, so the checks above see last frame's values.
			previousCurrentNodeHash = currentNode;
			previousNextNodeHash = nextNode;
			timeSinceLastFootstep += dt;
		}

		public virtual void HandleMovementUpdate(float moveDir, out float accel)
		{
			// A positive product means input is in the facing direction: the player accelerates,
			// with SprintAcceleration above RUN_SPEED. Zero or opposite input brakes.
			accel = moveDir * Player.DirectionX > 0f ?
				(Player.SpeedX > AnimDefines.RUN_SPEED ? Player.SprintAcceleration
				: Player.MoveAcceleration)
				: Player.BrakeDeceleration;
		}

		public virtual void HandleAnimationEvent(string evt)
		{
			Action action;
			if (eventCallbacks.TryGetValue(evt, out action))
				action();
		}
		#endregion

		//////////////////////////////////////////////////////////////////////////
		#region Utilities
		private Vector3 GetTweenDistance(Vector3 target)
		{
			return target - Position;
		}

		protected float GetTweenDistanceX(Vector3 target, float animDistance)
		{
			// Absolute horizontal gap minus the distance the clip covers itself, giving the
			// distance left for a tween. The sign is lost, so callers multiply by DirectionX; a
			// target 5 away with animDistance 1 gives 4.
			float diff = Mathf.Abs(GetTweenDistance(target).x);
			return diff - animDistance;
		}

		protected float GetTweenDistanceY(Vector3 target, float animDistance)
		{
			var diff = GetTweenDistance(target).y;
			// Signed, unlike the X version: a target 3 above with animDistance 2.2 gives 0.8.
			return diff - animDistance;
		}

		protected void SetFixedAnimationDistanceX(Vector3 target, float distance)
		{
			var diff = Mathf.Abs(target.x - Position.x);
			// Scales root motion so a clip covering distance lands on the target: a gap of 3.4
			// with distance 1.7 gives 2. A zero gap gives 1, not 0.
			var multiplier = diff > 0f ? Mathf.Abs(diff / distance) : 1f;
			AnimatorController.SetMoveDeltaMultiplierXZ(multiplier);
		}

		protected void SetFixedAnimationDistanceXZ(Vector3 target, float distance)
		{
			// Same scaling as the X version, but the gap comes from MathBPM.GetDistanceH rather
			// than from x alone.
			var diff = MathBPM.GetDistanceH(Position, target);
			var multiplier = diff > 0f ? Mathf.Abs(diff / distance) : 1f;
			AnimatorController.SetMoveDeltaMultiplierXZ(multiplier);
		}

		protected void SetFixedAnimationDistanceY(Vector3 target, float distance)
		{
			var diff = target.y - Position.y;
			// Keeps the sign so the multiplier can reverse direction; -2.2 over -1.1 gives 2. A
			// zero distance falls back to 1.
			var multiplier = distance != 0f ? diff / distance : 1f;
			AnimatorController.SetMoveDeltaMultiplierY(multiplier);
		}

		protected void Hop(Vector3 targetPosition, Vector3 targetDirection, Action onHopComplete = null)
		{
			// While already hopping the request is ignored, so the stored target and callback of
			// the current hop are kept.
			if (Hopping) return;

			hopTargetPos = targetPosition;

			// The yaw is the angle from world forward (0 to 180 degrees), made negative when the
			// direction points toward -X; for example (-1,0,0) gives -90.
			var dot = MathUtils.UnitDot(Vector3.forward, targetDirection);
			var rotAngle = Mathf.Acos(dot) * Mathf.Rad2Deg;
			if (Vector3.Dot(Vector3.left, targetDirection) > 0f)
				rotAngle *= -1f;
			hopTargetRot = Quaternion.Euler(0f, rotAngle, 0f);

			OnHopComplete = onHopComplete;
			// Only raises the parameter; the movement tween waits for the HopInAirBegin animation
			// event.
			Animator.SetBool(AnimParameters.Hop, true);
		}

		protected void Step(Vector3 targetPosition, Vector3 targetDirection, Action onStepComplete = null)
		{
			// Refused while either step state is reported by TestAnim, so a running step keeps its
			// target.
			if (!CanStep) return;

			stepTargetPos = targetPosition;

			var dot = MathUtils.UnitDot(Vector3.forward, targetDirection);
			var rotAngle = Mathf.Acos(dot) * Mathf.Rad2Deg;
			if (Vector3.Dot(Vector3.left, targetDirection) > 0f)
				rotAngle *= -1f;
			// Flattened to the XZ plane before normalizing; a target at the current position gives
			// a zero vector.
			stepMovementDir = targetPosition - Position;
			stepMovementDir.y = 0f;
			stepMovementDir.Normalize();
			stepFacingDir = targetDirection;
			stepTargetRot = Quaternion.Euler(0f, rotAngle, 0f);

			OnStepComplete = onStepComplete;
			Animator.SetBool(AnimParameters.Step, true);
			Animator.SetFloat(AnimParameters.StepAmount, 1f);
			// The foot and angle are measured against the character's current facing, before any
			// rotation tween starts.
			Animator.SetInteger(AnimParameters.StepFoot, CalculateStepFoot());
			Animator.SetFloat(AnimParameters.StepAngle, CalculateStepAngle());
		}

		private void UpdateStep(float dt)
		{
			var animTime = GetStepAnimTime();
			// Both tweens start on the frame the normalized time crosses its threshold, so each
			// starts once per step.
			if (animTime >= STEP_MOVE_DELAY && previousStepAnimTime < STEP_MOVE_DELAY)
			{
				// Completion reaches OnStepTransitionOut from this tween and from the step-leave
				// callback; whichever comes first runs OnStepComplete.
				Player.BeginAbsolutePositionTween(Position,
					stepTargetPos, STEP_AIRTIME, OnStepTransitionOut,
					Engine.Tween.Easings.Ease.GetPowerInOut(2));
			}
			if (animTime >= STEP_ROTATION_DELAY && previousStepAnimTime < STEP_ROTATION_DELAY)
			{
				Player.BeginAbsoluteRotationTween(CharacterTransform.rotation,
					stepTargetRot, STEP_AIRTIME);
			}
			previousStepAnimTime = animTime;

			// Recomputed every stepping frame because the rotation tween turns the character
			// during the step.
			Animator.SetFloat(AnimParameters.StepAngle, CalculateStepAngle());
			// Cleared each frame the step is running, so Step acts as a one-frame request.
			Animator.SetBool(AnimParameters.Step, false);
		}

		private int CalculateStepFoot()
		{
			var dot = MathUtils.UnitDot(CharacterTransform.forward, stepFacingDir);
			var rotAngle = Mathf.Acos(dot) * Mathf.Rad2Deg;

			if (Vector3.Dot(CharacterTransform.right, stepFacingDir) < 0f)
				rotAngle *= -1f;

			// 0 when the facing direction lies to the character's left, 1 otherwise, including
			// straight ahead or behind.
			return rotAngle < 0f ? 0 : 1;
		}

		private float CalculateStepAngle()
		{
			var dot = MathUtils.UnitDot(CharacterTransform.forward, stepMovementDir);
			var rotAngle = Mathf.Acos(dot) * Mathf.Rad2Deg;

			if (Vector3.Dot(CharacterTransform.right, stepMovementDir) < 0f)
				rotAngle *= -1f;

			// Signed angle in degrees between -180 and 180, negative to the character's left.
			return rotAngle;
		}

		private float GetStepAnimTime()
		{
			float time = 0f;
			if (AnimatorController.TestAnim(AnimNodes.StepLF) ||
				AnimatorController.TestAnim(AnimNodes.StepRF))
			{
				var into = AnimatorController.TestIntoAnim(AnimNodes.StepLF)
					|| AnimatorController.TestIntoAnim(AnimNodes.StepRF);

				// During a transition into a step, the incoming state's time is used; the result
				// is 0 outside the step states.
				time = into ? Animator.GetNextAnimatorStateInfo(0).normalizedTime
					: Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
			}
			return time;
		}

		private void OnHopInAirBegin()
		{
			// Duration is proportional to distance at HOP_FLYING_SPEED, so a zero-length hop gives
			// a zero-length tween.
			float hopDuration = (hopTargetPos - Position).magnitude / HOP_FLYING_SPEED;
			// Tween completion also runs OnHopTransitionOut, so the hop callback fires when either
			// the tween ends or the Hop state is left.
			Player.BeginAbsolutePositionTween(Position, hopTargetPos, hopDuration, OnHopTransitionOut);
			Player.BeginAbsoluteRotationTween(CharacterTransform.rotation, hopTargetRot, hopDuration);
			// Cleared after the tweens start, so the Hop state is not re-entered.
			Animator.SetBool(AnimParameters.Hop, false);
		}

		private void OnHopTransitionOut()
		{
			if (OnHopComplete != null)
			{
				OnHopComplete();
				OnHopComplete = null;
			}
		}

		private void OnStepTransitionOut()
		{
			if (OnStepComplete != null)
			{
				OnStepComplete();
				OnStepComplete = null;
			}
		}

		private void OnFootstep()
		{
			// Particles play on every footstep event; only the sound is rate-limited.
			Player.FootstepParticle.Play();

			if (timeSinceLastFootstep > MIN_TIME_BETWEEN_FOOTSTEP_SOUNDS)
			{
				PlayerAudio.Footstep.PlayAsSFX();
				timeSinceLastFootstep = 0f;
			}
		}

		protected void FaceDirection(Quaternion targetRot, float duration, Action callback = null)
		{
			// CharacterTransform.transform is the same Transform as CharacterTransform.
			Player.BeginAbsoluteRotationTween(CharacterTransform.transform.rotation,
				targetRot, duration, callback);
		}

		protected void FaceDirection(Vector3 direction, float duration, Action callback = null)
		{
			// Same yaw derivation as Hop and Step, then delegates to the quaternion overload.
			var dot = MathUtils.UnitDot(Vector3.forward, direction);
			var rotAngle = Mathf.Acos(dot) * Mathf.Rad2Deg;

			if (Vector3.Dot(Vector3.left, direction) > 0f)
				rotAngle *= -1f;

			var target = Quaternion.Euler(0f, rotAngle, 0f);
			FaceDirection(target, duration, callback);
		}
		#endregion
	}
}
