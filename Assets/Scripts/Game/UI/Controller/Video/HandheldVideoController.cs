/*
 * Plays a video full screen through Unity's Handheld API, using a path built from the web service
 * URL and the args' file name. Activation sets that path and listens for application pause. The
 * first resume afterwards counts as the end of the movie and reports completion. Play does nothing
 * until activation has set the path.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller.Video
{
	public class HandheldVideoController : AbstractVideoController
	{
		private string videoPath;

		public HandheldVideoController (AbstractGameManager gameManager, AbstractController parent) : base (gameManager, parent)
		{
		}

		public override TaskChain GetActivationTasks (object activationData = null)
		{
			var tasks = base.GetActivationTasks (activationData);

			tasks.AddFunctionCallTask (() =>
			{
				// The two strings are joined with no separator, so the base URL must end where the
				// file name begins.
				videoPath = global::Assets.Scripts.Engine.Properties.WebServiceUrl + PlayerArgs.VideoFilename;
				Manager.AddApplicationPauseListener (this, ApplicationPauseListener);
			});

			return tasks;
		}

		private void ApplicationPauseListener (bool pause)
		{
			if (!pause)
			{
				// Once only: a later pause of the app is no movie ending.
				Manager.RemoveApplicationPauseListener (this);
				OnVideoCompleted();
			}
		}

		public override void Play ()
		{
			if (!string.IsNullOrEmpty (videoPath))
			{
				// The game's control and scale modes are cast directly to Unity's enums, so their
				// numeric values must line up.
				Handheld.PlayFullScreenMovie (videoPath, Color.black, (FullScreenMovieControlMode)PlayerArgs.ControlMode, (FullScreenMovieScalingMode)PlayerArgs.ScaleMode);
			}
		}
	}
}
