/*
 * The registration screen state. It creates the registration screen controller during
 * initialisation and activates it during activation, with no events of its own.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI.Controller;

namespace Assets.Scripts.Game.States.Register
{
    public class RegisterState : AbstractGameState
    {
        private RegistrationScreenController registerController;

        public RegisterState(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var taskChain = base.GetInitialisationTasks(initData);

            // Assigns registerController, which activation uses, so initialisation must come
            // first.
            taskChain.Add(CreateController(out registerController).GetInitialisationTasks(null), true);

            return taskChain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var taskChain = base.GetActivationTasks(activationData);
            taskChain.Add(registerController.GetActivationTasks(), true);


            return taskChain;
        }
    }
}
