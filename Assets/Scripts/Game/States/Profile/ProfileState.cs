/*
 * The profile screen state. Initialisation creates the profile canvas controller and listens for
 * CLOSE, activation activates that controller, and CLOSE moves to the Valtevo map state.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.States.ValtevoMap;
using Assets.Scripts.Game.UI.Controller;

namespace Assets.Scripts.Game.States.Profile
{
    public class ProfileState : AbstractGameState
    {
        public const string CLOSE = "ToValtevo";

        private ProfileCanvasController profileCanvasController;

        public ProfileState(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var taskChain = base.GetInitialisationTasks(initData);

            // Creates the controller and stores it in the field. GetActivationTasks uses that
            // field, so initialisation must run before activation.
            taskChain.Add(CreateController(out profileCanvasController).GetInitialisationTasks(), true);

            // The CLOSE event switches to the Valtevo map state.
            AddEventListener(CLOSE, ToValtevo);
            return taskChain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var taskChain = base.GetActivationTasks(activationData);

            taskChain.Add(profileCanvasController.GetActivationTasks(), true);
            return taskChain;
        }

        private void ToValtevo()
        {
            this.SetNextState<ValtevoMapState>();
        }
    }
}
