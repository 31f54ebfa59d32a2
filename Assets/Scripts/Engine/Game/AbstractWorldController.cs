using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Components;
using Assets.Scripts.Engine.Debug;
using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Engine.Input;
using UnityEngine;

namespace Assets.Scripts.Engine.Game
{
	/// <summary>
	/// Controller that owns a World. Nested world controllers delegate to the nearest ancestor's
	/// world, so one World is shared down a controller tree.
	/// </summary>
	public abstract class AbstractWorldController : AbstractController
	{
		private World world;
		/// <summary>
		/// Resolves up the chain of parent world controllers, so only the top one ever holds its
		/// own world.
		/// </summary>
		protected World World
		{
			get
			{
				AbstractWorldController parentWorldController = ParentWorldController;

				if(parentWorldController != null)
					return parentWorldController.World;
				else
					return world;
			}
		}

		protected AbstractWorldController ParentWorldController
		{
			get { return Parent as AbstractWorldController; }
		}

		public AbstractWorldController(AbstractGameManager gameManager, AbstractController parent)
			: base(gameManager, parent)
		{
			world = null;
		}

		public override void Deactivate()
		{
			// Only the top controller's field is set, so child controllers destroy nothing here.
			DestroyWorld();
			base.Deactivate();
		}

		protected void InstanciateWorld(AssetID assetID)
		{
			// This new world may have been created by the designers so we have to manage it ourselves
			GameObject newWorld = Object.Instantiate(GetLoadedObject(assetID)) as GameObject;

			// Grab the world component, which is what we want to hold onto
			World world = newWorld.GetComponent<World>();
			
			SetWorld(world);
		}

		protected void SetWorld(World world)
		{
			// Replacing an existing world fully deinitialises and destroys the old one first.
			if (ParentWorldController == null)
			{
				if (this.world != null)
				{
					DestroyWorld();
				}
				this.world = world;
				this.world.Initialise();
			}
			else
			{
				ParentWorldController.SetWorld(world);
			}
		}

		protected void DestroyWorld()
		{
			if(world != null)
			{
				world.Deinitialise();
				world.Destroy(true);
				world = null;
			}
		}

		public override void GameUpdate(float dt)
		{
			// Only the top controller ticks the world, so it is updated once per step even when
			// controllers are nested.
			if(ParentWorldController == null && World != null)
				World.GameUpdate(dt);

			base.GameUpdate(dt);
		}

		public override void GameLateUpdate(float dt)
		{
			// Only the top controller late-updates the world. Debug draw is not guarded by
			// ParentWorldController, so each nested controller repeats it on the shared world.
			if(ParentWorldController == null && World != null)
				World.GameLateUpdate(dt);

			base.GameLateUpdate(dt);
		}

		public override void DebugDraw()
		{
			if(World != null)
				World.DebugDraw();

			base.DebugDraw();
		}

		public override void ProcessInput(InputState input)
		{
			base.ProcessInput(input);

			// Restrict these inputs to a top-level world controller
			if (World != null && ParentWorldController == null)
			{
				//Hit test only the InteractiveObject layer so we can skip over other colliders
				LayerMask worldInteractiveObjectLayer = new LayerMask();
				// If the layer does not exist, NameToLayer returns -1 and the mask becomes a shift
				// by -1.
				worldInteractiveObjectLayer.value = 1 << LayerMask.NameToLayer("InteractiveObject");

				foreach (var touch in input.GameTouches)
				{
					if (touch.Handled)
						continue;

					// Both touch start and touch end are hit tested, so an object receives both
					// events for a tap.
					if (touch.TouchState == GameTouchState.Began || touch.TouchState == GameTouchState.Ended)
					{
						RaycastHit hit;
						Ray ray = World.MainCamera.ScreenPointToRay(touch.TouchPosition);

						if (Physics.Raycast(ray, out hit, World.MainCamera.farClipPlane,
						                    worldInteractiveObjectLayer.value))
						{
							//Unity 3.5 and 4.0 use different methods to get to the parent gameobject, this is needed to cover both situations
							//Unity 3.5 there was no parent
							//Unity 4.0 colliders were on children
							Transform parentTransform = hit.collider.gameObject.transform;

							InteractiveObject obj;

							do
							{
								obj = parentTransform.GetComponent<InteractiveObject>();
								parentTransform = parentTransform.parent;
							} while (obj == null && parentTransform != null);

							if (obj != null)
								obj.ProcessInput(touch);
						}
					}
				}
			}

			
		}
	}
}
