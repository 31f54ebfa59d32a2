/*
 * Sets the vertical scale of each child of the world's "LightBeams" object from the profile's
 * spire darkness, so the beams grow as darkness falls.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;
namespace Assets.Scripts.Game.States.DistrictMap {
	class SpireLightBeamController : AbstractWorldController {
		private SpireLightData spireLightData;

		public SpireLightBeamController( GameManager gameManager, AbstractController parent ) : base( gameManager, parent ) {
			spireLightData = gameManager.Profile.SpireLightData;
		}

		public override TaskChain GetInitialisationTasks( object initData = null ) {
			TaskChain tasks = base.GetInitialisationTasks( initData );
			tasks.AddFunctionCallTask( delegate () {
				Transform lightBeams = World.GetComponentNamed<Transform>("LightBeams");
				// The profile data is captured in the constructor but read here when the task
				// runs. For example, darkness 0.25 gives a y scale of 0.75, and darkness 1
				// flattens the beams to 0.
				float beamHeight = 1f - spireLightData.SpireDarkness;
				for (int i = 0; i < lightBeams.childCount; i++) {
					Transform lightBeam = lightBeams.GetChild(i);
					Vector3 scale = lightBeam.localScale;
					scale.y = beamHeight;
					lightBeam.localScale = scale;
				}
			} );

			return tasks;
		}
	}
}
