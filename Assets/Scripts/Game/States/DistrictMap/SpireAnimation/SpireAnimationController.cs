/*
 * Runs the spire animation as a fixed sequence of child controllers: camera move, BPM summary
 * screen, light beams, then firebugs. Initialisation creates the four children, flattens the light
 * beams and builds the summary arguments from the BPM playthrough state passed as init data, with
 * a callback for lighting the spire. Activation queues the children and activates the first. Each
 * time one deactivates the next is activated, and after the last this controller deactivates and
 * raises a global completion event.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.UI.Controller.NpcInteraction;
using Assets.Scripts.Game.UI.Controller.NpcInteraction.Args.Factories;
using UnityEngine;

namespace Assets.Scripts.Game.States.DistrictMap.SpireAnimation
{
	public class SpireAnimationController : AbstractWorldController
	{
		/// <summary>
		/// The firebug step bubbles the currency bar request and the light beam step bubbles the
		/// light increase request using these same strings.
		/// </summary>
		public const string REQUEST_DISPLAY_CURRENCY_BAR_EVENT = "RequestDisplayCurrencyBar";
		public const string ANIMATION_COMPLETE = "SpireAnimationComplete";
		public const string REQUEST_LIGHT_INCREASE = "RequestLightIncrease";

		private SpireCameraAnimationController spireCameraAnimationController;
		private NpcInteractionScreenController bpmSummaryController;
		private LightBeamAnimationController lightBeamAnimationController;
		private FirebugAnimationController firebugAnimationController;
		private List<AbstractController> controllers;

		public SpireAnimationController(AbstractGameManager gameManager, AbstractController parent) :
			base(gameManager, parent)
		{
			controllers = new List<AbstractController>();
		}

		public override TaskChain GetInitialisationTasks(object initData = null)
		{
			var tasks = base.GetInitialisationTasks(initData);

			CreateController(out spireCameraAnimationController);
			CreateController(out lightBeamAnimationController);
			CreateController(out bpmSummaryController);
			CreateController(out firebugAnimationController);

			// initData is expected to be a BPMPlaythroughState; the same state feeds the summary
			// arguments and the firebug star count.
			var bpmState = initData as BPMPlaythroughState;
			var interactionArgsFactory = new BpmSummaryInteractionArgsFactory();
			var bpmSummaryArgs = interactionArgsFactory.BuildArgs(bpmState, HandleLightTheSpireClicked);

			// Beams are flattened to zero height at initialisation so they start hidden;
			// LightBeamAnimationController later scales them from 0 to 1.
			tasks.AddFunctionCallTask(TurnSpireLightsOff);
			tasks.Add(spireCameraAnimationController.GetInitialisationTasks(), true);
			tasks.Add(lightBeamAnimationController.GetInitialisationTasks(), true);
			tasks.Add(bpmSummaryController.GetInitialisationTasks(bpmSummaryArgs), true);
			tasks.Add(firebugAnimationController.GetInitialisationTasks(new FirebugAnimationArgs
			{
				NumberOfStars = bpmState.NumberOfStars,
				BpmPlaythroughState = bpmState
			}), true);

			return tasks;
		}

		private void TurnSpireLightsOff()
		{
			var lights = World.GetComponentNamed<Transform>("LightBeams");
			for (var i = 0; i < lights.childCount; i++)
			{
				var lightBeamTransform = lights.GetChild(i);
				var scale = lightBeamTransform.localScale;
				scale.y = 0;
				lightBeamTransform.localScale = scale;
			}
		}

		private void HandleLightTheSpireClicked()
		{
			// Deactivating the summary controller is what advances the sequence to the light beam
			// step through HandleControllerDeactivated.
			bpmSummaryController.Deactivate();
			((GameManager)gameManager).Profile.SpireLightData.LightTheSpire();
		}

		public override TaskChain GetActivationTasks(object activationData = null)
		{
			var chain = base.GetActivationTasks(activationData);
			chain.AddFunctionCallTask(() =>
			{
				controllers.Add(spireCameraAnimationController);
				controllers.Add(bpmSummaryController);
				controllers.Add(lightBeamAnimationController);
				controllers.Add(firebugAnimationController);
			});
			// Queue order, not creation order, sets the play order: the summary screen plays
			// before the light beams even though it was created after them.
			chain.AddFunctionCallTask(ActivateNextStep);

			return chain;
		}

		private void ActivateNextStep()
		{
			// Each controller is taken from the front of the list and subscribed before Activate,
			// so the next step follows whenever it deactivates.
			if (controllers.Count > 0)
			{
				var controller = controllers[0];
				controllers.RemoveAt(0);
				controller.Deactivated += HandleControllerDeactivated;
				controller.Activate();
			}
			else
			{
				// Deactivate runs before the completion event is raised.
				Deactivate();
				GlobalEventSystem.Get().HandleEvent(ANIMATION_COMPLETE, null);
			}
		}

		private void HandleControllerDeactivated(AbstractController controller)
		{
			// Unsubscribing stops a later deactivation of the same controller from starting
			// another step.
			controller.Deactivated -= HandleControllerDeactivated;
			ActivateNextStep();
		}
	}
}
