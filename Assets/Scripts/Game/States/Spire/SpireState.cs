/*
 * The spire timeline state. The timeline canvas controller is created in the constructor and
 * initialised with the state. On activation it receives the story ID from SpireStateArgs. The
 * CLOSE_SPIRE_STATE event returns to the spire district map.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.States.DistrictMap;
using Assets.Scripts.Game.UI.Controller.Timeline;


namespace Assets.Scripts.Game.States.Spire
{
	public class SpireState : AbstractGameState
    {
        public const string CLOSE_SPIRE_STATE = "CloseState";

        private TimelineCanvasController timelineCanvasController;

        public SpireState(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
            // The controller exists from construction, so GetInitialisationTasks can use it
            // directly.
            CreateController(out timelineCanvasController);
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var taskChain = base.GetInitialisationTasks(initData);

            taskChain.Add(timelineCanvasController.GetInitialisationTasks(), true);
            AddEventListener(CLOSE_SPIRE_STATE, ToSpireDistrict);

            return taskChain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var taskChain = base.GetActivationTasks(activationData);

            // activationData is expected to be a SpireStateArgs. Its storyID is passed to the
            // timeline controller's activation.
            var arguments = activationData as SpireStateArgs;
            taskChain.Add(timelineCanvasController.GetActivationTasks(arguments.storyID), true);

            return taskChain;
        }

        private void ToSpireDistrict()
        {
            // Closing the timeline returns to the spire district map.
            SetNextState<SpireDistrictMapState>();
        }
    }
}
