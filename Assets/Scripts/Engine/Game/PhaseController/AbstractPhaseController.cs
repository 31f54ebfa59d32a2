/*
 * Controller that reads its settings from a PhaseControllerArgs passed as init or activation data,
 * adds any pre-init or pre-activation tasks after the base tasks, and builds one child controller
 * for each child entry, remembering which entry made which child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Task;
using UnityEngine;

namespace Assets.Scripts.Engine.Game.PhaseController
{
	public class AbstractPhaseController : AbstractController
	{
		protected PhaseControllerArgs args;

		private Dictionary<PhaseControllerChildArgs, AbstractController> childPhaseControllerArgs;
		protected List<AbstractController> childPhaseControllers;

		public AbstractPhaseController(AbstractGameManager gameManager, AbstractController parent)
			: base(gameManager, parent)
		{
			childPhaseControllers = new List<AbstractController>();
			childPhaseControllerArgs = new Dictionary<PhaseControllerChildArgs, AbstractController>();
		}

		/// <summary>
		/// A child entry that already has a controller is skipped, so calling this again only
		/// creates controllers for new entries; their initialisation tasks are appended to the
		/// caller's chain.
		/// </summary>
		protected void CreateAndInitialiseChildPhaseControllers(TaskChain taskChain)
		{
			foreach (var phaseControllerArg in args.ChildPhaseArgs)
			{
				if (!childPhaseControllerArgs.ContainsKey(phaseControllerArg))
				{
					Type type = phaseControllerArg.ControllerType;
					AbstractController controller = CreateController(type);
					taskChain.Add(controller.GetInitialisationTasks(phaseControllerArg.InitArgs));
					childPhaseControllers.Add(controller);
					childPhaseControllerArgs.Add(phaseControllerArg, controller);
				}
			}
		}

		public override TaskChain GetInitialisationTasks(object initData = null)
		{
			// The args are read before building the chain, because the pre-initialisation check
			// just below depends on them.
			GetArgs(initData);
			TaskChain chain = base.GetInitialisationTasks();

			if (args.PreInitialisationTasks != null)
			{
				chain.Add(args.PreInitialisationTasks);
			}

			return chain;
		}

		public override TaskChain GetActivationTasks(object activationData = null)
		{
			GetArgs(activationData);
			TaskChain chain = base.GetActivationTasks();

			if (args.PreActivationTasks != null)
			{
				chain.Add(args.PreActivationTasks);
			}

			return chain;
		}

		private void GetArgs(object inputArgs)
		{
			// Only the first PhaseControllerArgs is kept; later data is ignored. This also keeps
			// the Destroy handler from being subscribed more than once.
			if (args == null && inputArgs is PhaseControllerArgs)
			{
				args = (PhaseControllerArgs) inputArgs;
				args.OnCompletionRequested += Destroy;
			}
		}

		protected ITask GetChildActivationTasks(AbstractController childController)
		{
			object childActivationArgs = null;

			// Looks up the entry for this child by value; a controller that has no entry yields
			// the default pair, so the child is activated with null args.
			KeyValuePair<PhaseControllerChildArgs, AbstractController> kvp = childPhaseControllerArgs.
				FirstOrDefault(kvp2 => kvp2.Value == childController);
			if (kvp.Equals(default(KeyValuePair<PhaseControllerChildArgs, AbstractController>)) == false)
			{
				childActivationArgs = kvp.Key.ActivationArgs;
			}

			return childController.GetActivationTasks(childActivationArgs);
		}
	}
}
