/*
 * Game state that creates the daily question controller during initialisation and runs its
 * activation tasks after the base state's own.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI.Controller;

namespace Assets.Scripts.Game.States.DailyQuestion
{
    public class DailyQuestionState : AbstractGameState
    {
        private DailyQuestionController dailyQuestionController;

        public DailyQuestionState(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var sequence = base.GetInitialisationTasks(initData);
            
            sequence.Add(this.CreateController(out dailyQuestionController).GetInitialisationTasks(), true);
            return sequence;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var sequence = base.GetActivationTasks(activationData);
            
            // The controller field is assigned only in GetInitialisationTasks, so that method must
            // be called first.
            sequence.Add(dailyQuestionController.GetActivationTasks(), true);
            return sequence;
        }
    }
}
