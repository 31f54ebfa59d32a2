/*
 * Bundles the playthrough state with three flags, each true when scrolls, the mission-complete
 * flag or completed objectives changed since the HUD's last snapshot. All four values are set once
 * in the constructor and passed to the progress popup on activation.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Profile;
using UnityEngine;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine.UI;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Utils.Extensions;

namespace Assets.Scripts.Game.UI.Controller
{
	public class BpmProgressPopupCanvasControllerArgs
	{
		public BpmProgressPopupCanvasControllerArgs( BPMPlaythroughState bpmPlaythroughState, bool scrollChanged, bool completeChanged, bool objectiveChanged )
		{
			BpmPlaythroughState = bpmPlaythroughState;
			ScrollChanged = scrollChanged;
			CompleteChanged = completeChanged;
			ObjectiveChanged = objectiveChanged;
		}

		public BPMPlaythroughState BpmPlaythroughState { get; private set; }
		public bool ScrollChanged { get; private set; }
		public bool CompleteChanged { get; private set; }
		public bool ObjectiveChanged { get; private set; }
	}
}
