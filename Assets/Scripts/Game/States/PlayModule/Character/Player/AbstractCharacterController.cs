/*
 * Base for characters that host a fixed set of behaviours keyed by enum. Awake runs the subclass's
 * Initialise first, then builds and initialises the behaviours. Each Unity tick updates every
 * behaviour before calling the matching subclass hook. Subclasses must set Animator in Initialise,
 * because the behaviours are built from it straight afterwards.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.States.PlayModule.Character.Player.Behaviours;
using Assets.Scripts.Game.States.PlayModule.Character.Player.Behaviours.Behaviours;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player
{
	public abstract class AbstractCharacterController : MonoBehaviour
	{
		public enum PlayerBehaviours { Headlook }

		protected Dictionary<PlayerBehaviours, AbstractBehaviour> playerBehaviours = new Dictionary<PlayerBehaviours, AbstractBehaviour>();

		public Animator Animator { get; protected set; }

		protected virtual void Initialise() { }

		protected virtual void OnStart() { }

		protected virtual void CharacterUpdate(float dt) { }

		protected virtual void CharacterLateUpdate(float dt) { }

		protected virtual void CharacterFixedUpdate(float dt) { }
		
		void Awake()
		{
			Initialise();
			SetupBehaviours();
		}

		void Start()
		{
			OnStart();
			
		}
		
		private void SetupBehaviours()
		{
			// Every enum value gets an entry here, so the dictionary lookups below always find a
			// key.
			playerBehaviours[PlayerBehaviours.Headlook] = new HeadlookBehaviour(Animator);


			foreach (AbstractBehaviour behaviour in playerBehaviours.Values)
			{
				behaviour.Initialise();
			}
		}
		
		/// <summary>
		/// Start runs only when the behaviour is inactive, so calling this again does not restart
		/// it or pass new arguments.
		/// </summary>
		protected void ActivateBehaviour(PlayerBehaviours behaviourType, BehaviourArgs args = null)
		{
			if (!playerBehaviours[behaviourType].Active)
			{
				playerBehaviours[behaviourType].Start(args);
			}
		}
		
		/// <summary>
		/// Stop is called even if the behaviour is already inactive.
		/// </summary>
		protected void DeactivateBehaviour(PlayerBehaviours behaviourType)
		{
			playerBehaviours[behaviourType].Stop();
		}

		void Update()
		{
			float dt = Time.deltaTime;
			// Inactive behaviours are still ticked; each one checks its own Active flag.
			foreach (AbstractBehaviour behaviour in playerBehaviours.Values)
			{
				behaviour.Update(dt);
			}
			CharacterUpdate(dt);
		}

		void LateUpdate()
		{
			float dt = Time.deltaTime;
			foreach (AbstractBehaviour behaviour in playerBehaviours.Values)
			{
				behaviour.LateUpdate(dt);
			}
			CharacterLateUpdate(dt);
		}

		void FixedUpdate()
		{
			float dt = Time.fixedDeltaTime;
			foreach (AbstractBehaviour behaviour in playerBehaviours.Values)
			{
				behaviour.FixedUpdate(dt);
			}
			CharacterFixedUpdate(dt);
		}
	}
}
