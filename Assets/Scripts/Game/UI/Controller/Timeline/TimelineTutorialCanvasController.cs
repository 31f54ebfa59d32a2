/*
 * Shows a full-screen tutorial canvas that closes on a tap anywhere on it. Initialisation loads
 * the canvas asset and then instantiates it. Activation wires the canvas button and starts a
 * looping hint animation on the tap-to-continue element. A tap bubbles a close event to the parent
 * and then deactivates. SetupUI must run before ActivateUI, because elements is only set there.
 */
using Assets.Scripts.Engine.Animator;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Timeline
{
	public class TimelineTutorialCanvasController : AbstractCanvasController
	{
		public const string TUTORIAL_CLOSE_EVENT = "TutorialClose";

		private TimelineTutorialElements elements;

		public TimelineTutorialCanvasController (GameManager gameManager, AbstractController parent) : base (gameManager, parent)
		{
		}

		public override TaskChain GetInitialisationTasks (object initData = null)
		{
			var tasks = base.GetInitialisationTasks (initData);
			tasks.Add (CreateLoadAssetsTask (UICanvasNames.TimelineTutorialCanvas));
			tasks.AddFunctionCallTask (SetupUI);
			return tasks;
		}

		public void SetupUI ()
		{
			InstantiateRootElement (UICanvasNames.TimelineTutorialCanvas);
			elements = RootTransform.GetComponent<TimelineTutorialElements>();
		}

		public override TaskChain GetActivationTasks (object activationData = null)
		{
			TaskChain tasks = base.GetActivationTasks (activationData);

			tasks.AddFunctionCallTask (ActivateUI);

			return tasks;
		}

		public void ActivateUI ()
		{
			AddButtonListener (elements.CanvasButton, CloseTutorial);
			// The hint animation loops with no end set here, so it runs for as long as the
			// sequence is kept alive.
			CreateAnimationSequence ().Add (AnimationTypes.GetTooltipAnimation (elements.TapToContinue)).Loop ();
		}

		public void CloseTutorial ()
		{
			// The close event is bubbled before Deactivate, so the parent hears of the close
			// before this controller deactivates.
			BubbleEventUp (TUTORIAL_CLOSE_EVENT, null);
			Deactivate ();
		}
	}
}
