/*
 * Takes over root motion for a humanoid Animator. Each OnAnimatorMove stores the root position and
 * delta in public fields, scaling the horizontal and vertical delta by separate multipliers, and
 * applies only the root rotation to the transform. Other code reads LastFramePosition to move the
 * character. Animation events are forwarded to subscribers through OnAnimEvent. The test helpers
 * compare layer 0's current and next state hashes to tell whether a state is playing, being
 * entered or being left.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character
{
    [RequireComponent(typeof(Animator))]
	public class CharacterAnimatorController : MonoBehaviour
    {
		public delegate void AnimEventDelegate(string evt);
		#region inspector fields
		public Vector3 LastFramePosition;
		public Quaternion LastFrameRotation;
		public Vector3 LastFrameDeltaPosition;

		public bool IgnoreRootAnimationPositions;
		#endregion

		public event AnimEventDelegate OnAnimEvent;

        protected Animator Animator { get; private set; }
		public float MoveDeltaMultiplierXZ { get; private set; }
		public float MoveDeltaMultiplierY { get; private set; }

        public virtual void Awake()
        {
            Animator = GetComponent<Animator>();
			ResetMoveDeltaMultipliers();
        }

		void Start()
		{
			LastFramePosition = transform.position;
		}

		/// <summary>
		/// Because this callback is implemented, Unity does not move the transform by root motion
		/// itself. The scaled position is rebuilt by removing the raw delta, scaling it and adding
		/// it back: rootPosition.x 5, delta.x 0.2 and multiplier 0.5 give 4.8 + 0.1 = 4.9.
		/// </summary>
		public virtual void OnAnimatorMove()
		{
			LastFramePosition = Animator.rootPosition;
			LastFrameDeltaPosition = Animator.deltaPosition;
			transform.rotation = Animator.rootRotation;

			LastFramePosition.x -= LastFrameDeltaPosition.x;
			LastFrameDeltaPosition.x *= MoveDeltaMultiplierXZ;
			LastFramePosition.x += LastFrameDeltaPosition.x;

			LastFramePosition.y -= LastFrameDeltaPosition.y;
			LastFrameDeltaPosition.y *= MoveDeltaMultiplierY;
			LastFramePosition.y += LastFrameDeltaPosition.y;

			LastFramePosition.z -= LastFrameDeltaPosition.z;
			LastFrameDeltaPosition.z *= MoveDeltaMultiplierXZ;
			LastFramePosition.z += LastFrameDeltaPosition.z;
		}

		public void SetMoveDeltaMultiplierXZ(float multiplier)
		{
			MoveDeltaMultiplierXZ = multiplier;
		}

		public void SetMoveDeltaMultiplierY(float multiplier)
		{
			MoveDeltaMultiplierY = multiplier;
		}

		/// <summary>
		/// Called from Awake, so both multipliers start at 1 and motion is unscaled until code sets
		/// them.
		/// </summary>
		public void ResetMoveDeltaMultipliers()
		{
			MoveDeltaMultiplierXZ = 1f;
			MoveDeltaMultiplierY = 1f;
		}

		protected void HandleAnimationEvent(string evt)
		{
			OnAnimEvent(evt);
		}

		#region anim test methods
		/// <summary>
		/// True while the state is current or is the transition target, so it covers both sides of
		/// a transition.
		/// </summary>
		public bool TestAnim(int animHash)
		{
			return Animator.GetCurrentAnimatorStateInfo(0).nameHash == animHash ||
				Animator.GetNextAnimatorStateInfo(0).nameHash == animHash;
		}

		/// <summary>
		/// A next-state hash of 0 means no transition is running, so this is true only when settled
		/// in the state.
		/// </summary>
		public bool TestAtAnim(int animHash)
		{
			return Animator.GetCurrentAnimatorStateInfo(0).nameHash == animHash &&
	            Animator.GetNextAnimatorStateInfo(0).nameHash == 0;
		}

		public bool TestIntoAnim(int animHash)
		{
			return Animator.GetNextAnimatorStateInfo(0).nameHash == animHash;
		}

		/// <summary>
		/// True while a transition is leaving the given state.
		/// </summary>
		public bool TestFromAnim(int animHash)
		{
			return Animator.GetCurrentAnimatorStateInfo(0).nameHash == animHash &&
				Animator.GetNextAnimatorStateInfo(0).nameHash != 0;
		}

		public bool TestAtOrIntoAnim(int animHash)
		{
			return TestAtAnim(animHash) || TestIntoAnim(animHash);
		}

		public bool TestAtOrFromAnim(int animHash)
		{
			return TestAtAnim(animHash) || TestFromAnim(animHash);
		}
		#endregion
	}
}
