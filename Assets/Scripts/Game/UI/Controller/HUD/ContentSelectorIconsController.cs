/*
 * Shows four content selector buttons and turns each click into a named event handed to
 * BubbleEventUp. A child NotificationTooltipController is initialised alongside and activated over
 * this canvas's root. The listeners are attached once in SetupUI, not on each activation.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.States.DistrictMap;
using Assets.Scripts.Engine.Utils.Extensions;

namespace Assets.Scripts.Game.UI.Controller.HUD
{
	class ContentSelectorIconsController : AbstractCanvasController
	{
		public ContentSelectorIconsController(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent) { }

		public const string TIMELINE_CLICKED_EVENT = "TimelineClicked";
		public const string BPMS_CLICKED_EVENT = "BpmsClicked";
		public const string QUIZZES_CLICKED_EVENT = "QuizzesClicked";
		public const string VIDEOS_CLICKED_EVENT = "VideosClicked";

		NotificationTooltipController notificationTooltipController;
		ContentSelectorIconsElements elements;

		public override TaskChain GetInitialisationTasks(object initData = null)
		{
			TaskChain chain = base.GetInitialisationTasks(initData);

			// The tooltip controller is assigned while the chain is built, so the activation step
			// can reference it.
			chain.Add(CreateController(out notificationTooltipController).GetInitialisationTasks(null), true);

			chain.Add(CreateLoadAssetsTask(new AssetID[] { UICanvasNames.ContentSelectorIconsCanvas }), true);
			chain.AddFunctionCallTask(SetupUI, true);

			return chain;
		}

		void SetupUI()
		{
			InstantiateRootElement(UICanvasNames.ContentSelectorIconsCanvas);

			// The canvas root must carry a ContentSelectorIconsElements component, whose button
			// fields are read directly.
			elements = RootTransform.GetComponent<ContentSelectorIconsElements>();
			elements.timelineButton.onClick.AddListener(() => BubbleEventUp(TIMELINE_CLICKED_EVENT));
			elements.bpmButton.onClick.AddListener(() => BubbleEventUp(BPMS_CLICKED_EVENT));
			elements.quizzesButton.onClick.AddListener(() => BubbleEventUp(QUIZZES_CLICKED_EVENT));
			elements.videosButton.onClick.AddListener(() => BubbleEventUp(VIDEOS_CLICKED_EVENT));
		}


		public override TaskChain GetActivationTasks(object activationData = null)
		{
			TaskChain chain = base.GetActivationTasks(activationData);

			// RootTransform is set by SetupUI during initialisation, so activation must follow a
			// completed initialisation.
			chain.Add(notificationTooltipController.GetActivationTasks(RootTransform.gameObject), true);

			return chain;
		}
	}

}
