/*
 * Moves the main camera from the CameraAnimationStart point to CameraAnimationEnd over two seconds
 * after a two-second wait, setting a fixed orthographic size every frame. Initialisation finds the
 * camera, the two points and a CameraTarget under the camera's parent. When the move ends it
 * deactivates, moves CameraTarget to the camera's final position and resets the animation timer.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;

namespace Assets.Scripts.Game.States.DistrictMap.SpireAnimation
{
	public class SpireCameraAnimationController : AbstractWorldController
	{
		private const float ORTHOGRAPHIC_SIZE = 20.0f;
		private const float DELAY = 2.0f;
		private const float DURATION = 2.0f;

		private float delayTimeElapsed = 0;
		private float animationTimeElapsed = 0;
		private const string START_POINT_NAME = "CameraAnimationStart";
		private const string END_POINT_NAME = "CameraAnimationEnd";
		private Transform cameraTarget;
		private Transform cameraStart;
		private Transform cameraEnd;
		private Camera camera;

		public SpireCameraAnimationController(AbstractGameManager gameManager, AbstractController parent) :
			base(gameManager, parent)
		{
		}

		public override TaskChain GetInitialisationTasks(object initData = null)
		{
			var tasks = base.GetInitialisationTasks(initData);
			tasks.AddFunctionCallTask(Setup);

			return tasks;
		}

		void Setup()
		{
			camera = World.MainCamera;
			cameraTarget = camera.transform.parent.GetComponentNamed<Transform>("CameraTarget");
			cameraStart = World.GetComponentNamed<Transform>(START_POINT_NAME);
			cameraEnd = World.GetComponentNamed<Transform>(END_POINT_NAME);
		}

		public override void GameUpdate(float dt)
		{
			base.GameUpdate(dt);

			// Until DELAY has passed, animationTimeElapsed stays 0, so the camera is held at the
			// start point.
			delayTimeElapsed = delayTimeElapsed + dt;
			if (delayTimeElapsed >= DELAY)
			{
				animationTimeElapsed = animationTimeElapsed + dt;
			}

			// Example: about 3 seconds in, animation time is about 1 and percent 0.5, halfway
			// between the points; Vector3.Lerp clamps, so a last frame past 1 stays at the end
			// point.
			var percent = animationTimeElapsed / DURATION;
			var cameraTransform = camera.transform;
			cameraTransform.position = Vector3.Lerp(cameraStart.position, cameraEnd.position, percent);

			camera.orthographicSize = ORTHOGRAPHIC_SIZE;

			if (animationTimeElapsed >= DURATION)
			{
				Deactivate();
				cameraTarget.position = cameraTransform.position;
				animationTimeElapsed = 0;
			}
		}
	}
}
