/*
 * A task chain that runs its tasks one after another. Without the coroutine mode, each task is
 * started from the previous one's completion callback. With it, a coroutine waits frames while a
 * task is pending and after 30 ms of work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Engine.Utils;


namespace Assets.Scripts.Engine.Task {
	/// <summary>
	/// Task chain.
	/// </summary>
	public class TaskChain : AbstractTaskChain<object> {

		public bool UseCoroutine {
			get; set;
		}

		public TaskChain (List<ITask> tasks = null, bool abortOnFail = true, bool useCoroutine = false) : base(tasks, abortOnFail) {
			this.UseCoroutine = useCoroutine;
		}

		public void Add(TaskChain taskChain, bool abortOnFail = true) {
			// Chains added through this overload take on this chain's coroutine mode.
			taskChain.UseCoroutine = UseCoroutine;
			base.Add(taskChain, abortOnFail);
		}

		// Private members

		private const int MAX_MILLISECONDS_PER_FRAME = 30;


		private bool currentTaskComplete;
		private long taskStartTick;

		protected override void ExecuteTasks() {
			if (UseCoroutine) {
				GameManager.TriggerCoroutine(this.ExecuteTasksCoroutine, null);
			} else {
				ExecuteNextTask();
			}
		}

		protected virtual IEnumerator ExecuteTasksCoroutine() {
			taskStartTick = DateTime.Now.Ticks;
			int taskIndex = 0;
			while (taskIndex < this.tasks.Count) {
				currentTaskComplete = false;
				ExecuteTask(taskIndex, delegate() {
					currentTaskComplete = true;
				}, delegate() {
					currentTaskComplete = true;
				});
				while (!currentTaskComplete) {
					yield return new WaitForEndOfFrame();
				}
				if (taskChainCompleted || taskchainFailed) {
					yield break;
				}
				long elapsedTicks = DateTime.Now.Ticks - taskStartTick;
				TimeSpan elapsedTime = new TimeSpan(elapsedTicks);
				// Yields one extra frame once 30 ms have passed since the last yield. For example,
				// 350,000 ticks is 35 ms, which triggers a yield and resets the start tick.
				if (elapsedTime.TotalMilliseconds > MAX_MILLISECONDS_PER_FRAME) {
					yield return new WaitForEndOfFrame();
					taskStartTick = DateTime.Now.Ticks;
				}
				taskIndex++;
			}
		}

		private void ExecuteNextTask() {
			if (tasksCompleted < tasks.Count) {
				// tasksCompleted has already been incremented when onComplete fires, so it indexes
				// the next task. A fault on a task that aborts on failure never calls onComplete,
				// which ends the run.
				ExecuteTask(tasksCompleted, ExecuteNextTask);
			}
		}
	}
}
