/*
 * A task chain that starts every task in its list at once. The base chain counts completions and
 * reports the result when all have finished, or reports a fault from any task flagged to abort on
 * failure.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Utils;


namespace Assets.Scripts.Engine.Task {
	/// <summary>
	/// Parallel task chain.
	/// </summary>
	public class ParallelTaskChain : AbstractTaskChain<object> {
		public ParallelTaskChain (List<ITask> tasks = null, bool abortOnFail = true) : base(tasks, abortOnFail) {
			
		}
	
		protected override void ExecuteTasks() {
			tasksCompleted = 0;
			for (int i = 0; i < this.tasks.Count; i++) {
				ExecuteTask(i);
			}
		}

		protected override void HandleSubTaskFault(object data) {
			base.HandleSubTaskFault(data);
		}
	}
}
