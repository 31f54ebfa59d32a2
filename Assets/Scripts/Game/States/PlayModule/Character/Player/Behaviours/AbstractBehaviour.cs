/*
 * Base for the behaviours a character controller drives. It keeps the animator, reads Position
 * from the animator's transform on each access, and tracks Active, which the base Start sets and
 * the base Stop clears. The other hooks do nothing unless overridden. BehaviourArgs is the empty
 * base type for each behaviour's start arguments.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.Behaviours
{
	public class BehaviourArgs { }

	public class AbstractBehaviour
	{
		protected Animator Animator { get; private set; }
		protected Vector3 Position { get { return Animator.transform.position; } }
		public bool Active { get; private set; }

		public AbstractBehaviour(Animator animator)
		{
			Animator = animator;
		}

		public virtual void Initialise() { }

		public virtual void Start(BehaviourArgs args = null) { Active = true; }

		public virtual void Update(float dt) { }

		public virtual void FixedUpdate(float dt) { }

		public virtual void LateUpdate(float dt) { }

		public virtual void Stop() { Active = false; }

	}
}
