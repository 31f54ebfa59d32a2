/*
 * Base for video players. Initialisation keeps the VideoPlayerArgs from the init data, and Play
 * does nothing unless overridden. Subclasses call OnVideoCompleted or OnVideoFailed, which forward
 * to the callbacks in those args, skipping any that are null.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.UI.Controller.Video
{
	public abstract class AbstractVideoController : AbstractController
	{
		protected VideoPlayerArgs PlayerArgs;

		protected AbstractVideoController (AbstractGameManager gameManager, AbstractController parent) : base (gameManager, parent)
		{
		}

		public override TaskChain GetInitialisationTasks (object initData)
		{
			// If initData is anything other than VideoPlayerArgs, PlayerArgs becomes null.
			PlayerArgs = initData as VideoPlayerArgs;
			return base.GetInitialisationTasks (initData);
		}

		public virtual void Play()
		{
		}

		protected void OnVideoCompleted ()
		{
			if (PlayerArgs.OnVideoComplete != null)
				PlayerArgs.OnVideoComplete ();
		}

		protected virtual void OnVideoFailed (object obj)
		{
			if (PlayerArgs.OnVideoFailed != null)
				PlayerArgs.OnVideoFailed ();
		}
	}
}
