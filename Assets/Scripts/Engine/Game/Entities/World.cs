/*
 * Root entity of a scene: on initialisation it adopts as direct children the GameEntity objects
 * beneath it that have no parent yet, and uses the first Camera beneath it as MainCamera.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Game.Entities
{
	public class World : GameEntity
	{
		public Camera MainCamera { get; protected set; }
		public GameObject RootObject { get; private set; }

		protected override void OnInitialise()
		{
			base.OnInitialise();

			GameEntity[] gameEntities = GetComponentsInChildren<GameEntity>();
			// The list includes this World itself, so it is skipped.
			foreach(var entity in gameEntities)
				if(this != entity && entity.Parent == null)
					AddChild(entity);
				
			MainCamera = GetComponentInChildren<Camera>();
		}
	}
}
