/*
 * Game state that creates the cheat menu canvas controller during initialisation and activates it
 * after the base state's own activation tasks.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI.Controller.DebugMenu;

namespace Assets.Scripts.Game.States.CheatMenu
{
    public class CheatMenuState : AbstractGameState
    {
        private CheatMenuCanvasController cheatMenuController;

        public CheatMenuState(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var sequence = base.GetInitialisationTasks(initData);
            sequence.Add(this.CreateController(out cheatMenuController).GetInitialisationTasks(), true);
            return sequence;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var sequence = base.GetActivationTasks(activationData);
            // GetInitialisationTasks must be called before this method, because it assigns the
            // controller used here.
            sequence.Add(cheatMenuController.GetActivationTasks(), true);
            return sequence;
        }
    }
}
