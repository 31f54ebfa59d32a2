using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.States.DistrictMap;
using Assets.Scripts.Game.UI.Controller.Video;

namespace Assets.Scripts.Game.States.Video
{
    public class VideoSelectorState : AbstractGameState
    {
        private VideoSelectorCanvasController videoSelectorCanvasController;

        /// <summary>
        /// The controller is built in the constructor so its ToValtevo event can be hooked once,
        /// before any tasks run.
        /// </summary>
        public VideoSelectorState(AbstractGameManager gameManager, AbstractController parent)
            : base(gameManager, parent)
        {
            CreateController(out videoSelectorCanvasController);

            // The controller's ToValtevo event leads to the spire district map, not the Valtevo map.
            videoSelectorCanvasController.ToValtevo += ToSpireDistrict;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var taskChain = base.GetInitialisationTasks(initData);

            taskChain.Add(videoSelectorCanvasController.GetInitialisationTasks(), true);

            return taskChain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var taskChain = base.GetActivationTasks(activationData);

            taskChain.Add(videoSelectorCanvasController.GetActivationTasks(), true);

            return taskChain;
        }

        private void ToSpireDistrict()
        {
            SetNextState<SpireDistrictMapState>();
        }
    }
}
