/*
 * Game state for the Valtevo map. Initialisation loads and starts the looping theme music, then
 * creates the quest controller and the map, currency, HUD and notification controllers. Activation
 * runs their activation tasks in the same order.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Audio;
using Assets.Scripts.Game.Quests;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Game.UI.Controller.HUD;
using UnityEngine;

namespace Assets.Scripts.Game.States.ValtevoMap
{
	public class ValtevoMapState : AbstractGameState
	{
		private ValtevoMapCanvasController valtevoMapCanvasController;
		private CurrencyIndicatorController currencyIndicatorController;
		private ValtevoHudController valtevoHudController;
		private NotificationPanelController notificationPanelController;

		private QuestController questController;

		public ValtevoMapState(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent)
		{
		}

		public override TaskChain GetInitialisationTasks(object initData = null)
		{
			var sequence = base.GetInitialisationTasks(initData);

			sequence.Add(CreateLoadAssetsTask(AudioDefines.Music.ValtevoTheme), true);

			// Built through a delegate so GetLoadedObject is evaluated only when the chain invokes
			// it, not while the chain is being built before the load task has run.
			sequence.AddTaskDelegate(() => new PlayLoopingAudioTask(GetLoadedObject(AudioDefines.Music.ValtevoTheme) as AudioClip, AudioChannelType.Music), true);

			// The quest controller is created and, in GetActivationTasks, activated before the map
			// canvas controller.
			sequence.Add(this.CreateController(out questController).GetInitialisationTasks(), true);

			sequence.Add(this.CreateController(out valtevoMapCanvasController).GetInitialisationTasks(), true);
			sequence.Add(this.CreateController(out currencyIndicatorController).GetInitialisationTasks(), true);
			sequence.Add(this.CreateController(out valtevoHudController).GetInitialisationTasks(), true);
			sequence.Add(this.CreateController(out notificationPanelController).GetInitialisationTasks(), true);

			return sequence;
		}

		/// <summary>
		/// Every controller field used here is assigned in GetInitialisationTasks, which must be
		/// called first.
		/// </summary>
		public override TaskChain GetActivationTasks(object activationData = null)
		{
			var sequence = base.GetActivationTasks(activationData);

			sequence.Add(questController.GetActivationTasks(), true);
			sequence.Add(valtevoMapCanvasController.GetActivationTasks(), true);
			sequence.Add(currencyIndicatorController.GetActivationTasks(), true);
			sequence.Add(valtevoHudController.GetActivationTasks(), true);
			sequence.Add(notificationPanelController.GetActivationTasks(), true);

			return sequence;
		}
	}
}
