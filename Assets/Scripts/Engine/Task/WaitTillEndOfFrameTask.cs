/*
 * Completes a task at the end of the current frame. A helper MonoBehaviour, added as a utility
 * component, starts a coroutine that waits for end of frame and then reports the result; the
 * component is destroyed when that result is delivered.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Engine.Task {
	class WaitTillEndOfFrameTask : AbstractTask<object> {

		public WaitTillEndOfFrameTask() {
		}

		protected override void RunTask() {
			WaitTillEndOfFrame waitTillEndOfFrame = this.AddUtilityComponent<WaitTillEndOfFrame>();
			waitTillEndOfFrame.WaitTillEndOfTurn(() => {
				this.NotifyResult();
			});
		}

	}

	class WaitTillEndOfFrame : MonoBehaviour {

		private Action onComplete;
		public WaitTillEndOfFrame() {
		}

		public void WaitTillEndOfTurn(Action onComplete) {
			this.onComplete = onComplete;
			StartCoroutine(WaitTillEndOfTurn());
		}

		private System.Collections.IEnumerator WaitTillEndOfTurn() {
			yield return new WaitForEndOfFrame();
			this.onComplete();
		}

	}
}
