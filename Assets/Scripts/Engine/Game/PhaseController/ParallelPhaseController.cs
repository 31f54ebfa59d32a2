/*
 * Runs a phase controller's children side by side. Initialisation and activation both add the
 * creation and initialisation of the child controllers to the base task chain. Activation then
 * adds every child's activation tasks, so all children are active together once the chain has
 * finished.
 */
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Engine.Game.PhaseController
{
    public class ParallelPhaseController : AbstractPhaseController
    {
        public ParallelPhaseController( AbstractGameManager gameManager, AbstractController parent ) : base( gameManager, parent )
        {
        }

        public override TaskChain GetInitialisationTasks( object initData = null )
        {
            var taskChain = base.GetInitialisationTasks( initData );

            CreateAndInitialiseChildPhaseControllers( taskChain );
            
            return taskChain;
        }

        public override TaskChain GetActivationTasks( object activationData = null )
        {
            var taskChain = base.GetActivationTasks( activationData );

            CreateAndInitialiseChildPhaseControllers( taskChain );
            ActivateChildren( taskChain );
            
            return taskChain;
        }

        /// <summary>
        /// Each child's activation chain becomes one task in the parent chain, so the children
        /// start in the order of childPhaseControllers.
        /// </summary>
        private void ActivateChildren( TaskChain taskChain )
        {
            foreach ( var child in childPhaseControllers )
            {
                taskChain.Add( GetChildActivationTasks( child ) );
            }
        }
    }
}
