namespace Assets.Scripts.Engine.Game
{
	/// <summary>
	/// This serves as the base class for all high level game states, such as the menu,
	/// the play module and the end of game window.
	/// This is only a individual interface on top of AbstractController, it provides some
	/// convenience references to the game manager and also some more explicit callbacks
	/// to help determine progress. It can be used as is however.
	/// </summary>
	public abstract class AbstractGameState : AbstractController
	{
		protected AbstractGameState(AbstractGameManager gameManager, AbstractController parent)
			: base(gameManager, parent)
		{
			LoadingScreenDelay = 0.0f;
			// The default fade takes a quarter of a second with no delay before it starts.
			// Subclasses change these in their own constructors.
			LoadingScreenFadeTime = 0.25f;
		}

		public float LoadingScreenDelay { get; protected set; }
		public float LoadingScreenFadeTime { get; protected set; }

		/// <summary>
		/// Forwards only the data, so a state cannot attach an additional task through this helper.
		/// </summary>
		protected void SetNextState<T>(object args=null) where T : AbstractGameState
		{
			gameManager.SetNextState<T>(args);
		}
		
		public virtual void OnLoadingScreenFadeStarted()
		{
		}

		public virtual void OnLoadingScreenFadeComplete()
		{
		}
	}
}
