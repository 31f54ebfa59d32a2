/*
 * The user selection screen state. It creates its screen controller during initialisation and
 * activates that controller during activation.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI.Controller;

namespace Assets.Scripts.Game.States.UserSelection
{
    internal class UserSelectionState : AbstractGameState
    {
        private UserSelectionScreenController userSelectionScreenController;

        public UserSelectionState(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var taskChain = base.GetInitialisationTasks(initData);

            // The out parameter fills the field that GetActivationTasks uses, so initialisation
            // must run first.
            taskChain.Add(CreateController(out userSelectionScreenController).GetInitialisationTasks(), true);

            return taskChain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var taskChain = base.GetActivationTasks(activationData);
            taskChain.Add(userSelectionScreenController.GetActivationTasks(), true);


            return taskChain;
        }
    }
}
