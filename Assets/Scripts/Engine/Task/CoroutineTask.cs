/*
 * Hands the coroutine to the game manager's TriggerCoroutine. In its completion action it calls
 * the supplied onComplete and then reports the task's result with no data.
 */
using System;
using System.Collections;

namespace Assets.Scripts.Engine.Task {

	public abstract class CoroutineTask<T> : AbstractTask<T> {

		// Private members

		private Func<IEnumerator> coroutine;
		private Action onComplete;

		protected CoroutineTask(Func<IEnumerator> coroutine, Action onComplete) {
			this.coroutine = coroutine;
			this.onComplete = onComplete;
		}

		protected override void RunTask() {
			GameManager.TriggerCoroutine(this.coroutine, () => {
				this.onComplete();
				NotifyResult("Coroutine task complete");
			});
		}

	}

}
