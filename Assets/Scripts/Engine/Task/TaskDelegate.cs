/*
 * Defers creating the real task until this one runs. It then forwards that task's completion as a
 * result without data, and its fault data as a fault.
 */
using System;


namespace Assets.Scripts.Engine.Task {
	public class TaskDelegate : AbstractTask<object> {
		public Func<ITask> CreateTaskFunction {
			get; private set;
		}
		
		public TaskDelegate(Func<ITask> createTaskFunction) {
			this.CreateTaskFunction = createTaskFunction;
		}
		
		protected override void RunTask() {
			CreateTaskFunction().Execute(HandleTaskResult, HandleTaskFault);
		}

		private void HandleTaskResult() {
			NotifyResult();
		}

		private void HandleTaskFault(object data) {
			NotifyFault(null, data);
		}
	}
}
