using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Utils;


namespace Assets.Scripts.Engine.Task {
	/// <summary>
	/// Abstract task chain.
	/// </summary>
	public abstract class AbstractTaskChain<T> : AbstractTask<T> {
		
		public event Action<ITask> TaskCompleted;
		public event Action<float> ProgressChanged;
		
		/// <summary>
		/// Each wrapper pairs a task with its own AbortOnFail flag.
		/// </summary>
		protected List<TaskChainTask> tasks;

		// Private members

		private static PooledList<TaskChainTask> taskWrapperPool = new PooledList<TaskChainTask>();

		// Protected members

		protected int tasksCompleted;
		protected bool taskchainFailed;
		protected bool taskChainCompleted;
		
		/// <summary>
		/// totalTasks counts leaf tasks, recursing through nested TaskChains. tasksCompleted counts
		/// only this chain's direct children.
		/// </summary>
		protected int totalTasks;
		protected int totalTasksCompleted;
		
		// Public methods

		public AbstractTaskChain (List<ITask> tasks = null, bool abortOnFail = true) {
			this.tasks = new List<TaskChainTask>();
			if (tasks != null) {
				foreach(ITask task in tasks) {
					TaskChainTask wrapper = taskWrapperPool.CreateObj();
					wrapper.AbortOnFail = abortOnFail;
					wrapper.Task = task;
					this.tasks.Add(wrapper);
				}
			}
			tasksCompleted = 0;
		}
		
		/// <summary>
		/// Add the specified task.
		/// </summary>
		public void Add(ITask task, bool abortOnFail = true) {
			TaskChainTask wrapper = taskWrapperPool.CreateObj();
			wrapper.AbortOnFail = abortOnFail;
			wrapper.Task = task;
			tasks.Add(wrapper);
		}

		/// <summary>
		/// Adds a callback.
		/// </summary>
		/// <param name="targetFunction">Target function.</param>
		public void AddFunctionCallTask(Action targetFunction, bool abortOnFail = true, int delay = 0, string taskName = null) {
			Add(new FunctionCallTask(targetFunction, delay, taskName), abortOnFail);
		}

		public void Log(object log) {
			AddFunctionCallTask(delegate () {
			});
		}

		public void AddTaskDelegate(Func<ITask> createTaskFunction, bool abortOnFail = true) {
			Add(new TaskDelegate(createTaskFunction), abortOnFail);
		}
		
		// Protected methods

		protected override void RunTask() {
			// Leaves are counted before anything runs so leaf progress has a fixed denominator. An
			// empty chain reports its result immediately.
			totalTasks = CountTasks();
			if (this.tasks.Count == 0) {
				NotifyResult();
			} else {
				ExecuteTasks();
			}
		}

		protected override string FormatLogMessage(string message = null) {
			return base.FormatLogMessage(message) + " (" + tasksCompleted + "/" + tasks.Count + " tasks executed)";
		}

		protected void ExecuteTask(int taskIndex, Action onComplete = null, Action onFail = null) {
			TaskChainTask wrapper = tasks[taskIndex];
			ITask task = wrapper.Task;
			// Leaf completions inside a nested TaskChain bubble up through its TaskCompleted event
			// and count toward this chain's leaf progress.
			if (task is TaskChain) {
				TaskChain subChain = (TaskChain)task;
				subChain.TaskCompleted += OnTaskCompleted;
			}
			task.Execute(delegate() {
				HandleSubTaskResult(tasks[taskIndex].Task);
				if (onComplete != null) {
					onComplete();
				}
			}, delegate(object o) {
				// onFail runs first. Without AbortOnFail the failure counts as a completion, and
				// the chain moves on.
				if (onFail != null) {
					onFail();
				}
				if (tasks[taskIndex].AbortOnFail) {
					HandleSubTaskFault(o);
				} else {
					HandleSubTaskResult(tasks[taskIndex].Task);
					if (onComplete != null) {
						onComplete();
					}
				}
			});
		}

		public override void Abort()
		{
			// Every child is aborted, including finished and not-yet-started ones, before the
			// chain itself.
			foreach (TaskChainTask task in tasks) {
				task.Task.Abort();
			}
			base.Abort();
		}
		
		/// <summary>
		/// Count a finished sub task and complete the chain when all tasks are done.
		/// </summary>
		protected virtual void HandleSubTaskResult(ITask task) {
			tasksCompleted += 1;
			if (ProgressChanged != null) {
				// ProgressChanged is raised here with the direct-child fraction (1 of 4 children
				// gives 0.25) and again in OnTaskCompleted with the leaf fraction.
				float progress = ((float)(tasksCompleted))/tasks.Count;
				ProgressChanged(progress);
			}
			OnTaskCompleted(task);		
			
			// The chain finishes only once every direct child has completed or failed without
			// AbortOnFail.
			if (tasksCompleted == tasks.Count) {
				taskChainCompleted = true;
				NotifyResult();
			}
		}
		
		protected void OnTaskCompleted(ITask task) {
			if (TaskCompleted != null) {
				TaskCompleted(task);
			}

			// A nested chain's own leaves were already counted as they bubbled up, so the chain
			// itself is skipped. Example: 2 leaves plus a sub-chain of 3 gives 5 steps.
			if (!(task is TaskChain)) {
				totalTasksCompleted += 1;
				OnProgressChanged();
			}			
		}
		
		protected virtual void HandleSubTaskFault(object data) {
			taskchainFailed = true;
			NotifyFault(null, data);
		}
		
		/// <summary>
		/// Only TaskChain is recursed into; a ParallelTaskChain child counts as one leaf.
		/// </summary>
		private int CountTasks() {
			int count = 0;
			foreach(TaskChainTask wrapper in tasks) {
				if (wrapper.Task is TaskChain) {
					TaskChain taskChain = (TaskChain)wrapper.Task;
					count += taskChain.CountTasks();
				} else {
					count++;
				}
			}
			return count;
		}
		
		private void OnProgressChanged() {
			if (ProgressChanged != null) {
				ProgressChanged(((float)totalTasksCompleted)/totalTasks);
			}
		}
		
		protected class TaskChainTask {
			public ITask Task {
				get; set;
			}
			public bool AbortOnFail {
				get; set;
			}
			public TaskChainTask() {	
			}
		}


		/// <summary>
		/// Must execute all tasks and ensure:
		/// - If all tasks succeed, the task chain continues to the next item
		/// - If a task fails, the task chain is continued based on the task's AbortOnFail flag
		///     - If true, the task chain fails and the fault is propagated up
		///     - If false, the task chain continues to the next task
		/// </summary>
		protected abstract void ExecuteTasks();
	}
}
