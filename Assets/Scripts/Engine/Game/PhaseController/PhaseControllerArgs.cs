/*
 * Describes how to set up a phase controller: a list of child entries, each with the controller
 * type to build and the objects it gets at initialisation and activation. It also holds optional
 * tasks to run before each of those stages and a completion event. AddChildPhaseController puts a
 * new PhaseControllerArgs in as the child's init args, so a tree of phases can be built.
 * CompletePhase lets any holder of the args ask for the phase to end.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Engine.Game.PhaseController
{
    public class PhaseControllerChildArgs
    {
        public PhaseControllerChildArgs()
        {
        }

        public Type ControllerType { get; set; }

        public object InitArgs { get; set; }

        public object ActivationArgs { get; set; }
    }

    /// <summary>
    /// The generic form sets ControllerType from the type argument, so callers never set it by
    /// hand.
    /// </summary>
    public class PhaseControllerChildArgs < TController > : PhaseControllerChildArgs where TController : AbstractController
    {
        public PhaseControllerChildArgs()
        {
            ControllerType = typeof (TController);
        }
    }
    
    public class PhaseControllerArgs
    {
        public event Action OnCompletionRequested; 
        public PhaseControllerArgs()
        {
            ChildPhaseArgs = new List < PhaseControllerChildArgs >();
        }
        
        public ITask PreInitialisationTasks { get; set; }
        
        public ITask PreActivationTasks { get; set; }

        public List < PhaseControllerChildArgs > ChildPhaseArgs { get; set; }

        public PhaseControllerChildArgs AddChild< TController > ( object initArgs = null, object activationArgs = null ) where TController : AbstractController
        {
            var newChildPhaseInfo = new PhaseControllerChildArgs < TController >();
            ChildPhaseArgs.Add(newChildPhaseInfo);
            newChildPhaseInfo.ActivationArgs = activationArgs;
            newChildPhaseInfo.InitArgs = initArgs;

            return newChildPhaseInfo;
        }

        public PhaseControllerArgs AddChildPhaseController<TController>(object activationArgs = null) where TController : AbstractPhaseController
        {
            var childArgs = new PhaseControllerArgs();
            var newChildPhaseInfo = new PhaseControllerChildArgs<TController>();
            ChildPhaseArgs.Add(newChildPhaseInfo);
            newChildPhaseInfo.ActivationArgs = activationArgs;
            // The nested args object becomes the child's init data and is returned, so the caller
            // can go on adding grandchildren to it.
            newChildPhaseInfo.InitArgs = childArgs;

            return childArgs;
        }

        public void CompletePhase()
        {
            // Does nothing when no handler is attached.
            if (OnCompletionRequested!= null)
            {
                OnCompletionRequested();
            }
        }
    }
}
