/*
 * Game state that hosts the authorization controller. It creates the controller during
 * initialisation and, on activation, hands it AuthorizationArgs so that finishing authorization
 * switches the game to its starting state.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.States.Authorization
{
    class AuthorizationState : AbstractGameState
    {
        private AuthorizationController authController;

        public AuthorizationState(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var sequence = base.GetInitialisationTasks(initData);
            sequence.Add(this.CreateController(out authController).GetInitialisationTasks(), true);
            return sequence;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var sequence = base.GetActivationTasks(activationData);

            object argsToUse = null;
            // Args from the caller keep their own callbacks and also get the state switch added.
            // Otherwise default args are built with no auto-login and no sync screen.
            if (activationData is AuthorizationArgs)
            {
                argsToUse = activationData;
                ((AuthorizationArgs)argsToUse).OnAuthorizationComplete += HandleOnAuthorizationComplete;
            }
            else
            {
                argsToUse = new AuthorizationArgs(HandleOnAuthorizationComplete, false, false);
            }
            sequence.Add(authController.GetActivationTasks(argsToUse), true);

            return sequence;
        }

        private void HandleOnAuthorizationComplete()
        {
            ((GameManager)gm).SetStartingState(false);
        }
    }
}
