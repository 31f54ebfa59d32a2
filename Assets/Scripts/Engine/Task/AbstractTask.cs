/*
 * Base for units of work that report one result of type T. Execute stores optional one-shot
 * callbacks, marks the task running and calls the subclass's RunTask, whose work must end in
 * NotifyResult or NotifyFault; each of these raises its event and then its callback. Abort flags a
 * running task so that the result or fault it reports later is swallowed, and it reports the abort
 * at once. Components made by AddUtilityComponent are destroyed whenever a notification runs its
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Game;

namespace Assets.Scripts.Engine.Task {
	public abstract class AbstractTask<T> : ITask {

		private List<Component> UtilityComponents;

		protected AbstractTask() {
			UtilityComponents = new List<Component>();
			IsRunning = false;
			TaskName = GetType().FullName;
		}

		// Private members

		private static AbstractGameManager gameManager = null;

		private DateTime timeStarted;
		private Action<T> resultCallback;
		private Action<object> faultCallback;
		private Action<object> abortCallback;

		// Public events

		public event Action<T> OnResult;
		public event Action<object> OnFault;
		public event Action<object> OnAbort;

		// Public properties

		public string TaskName {
			get; set;
		}
		public bool IsRunning {
			get; private set;
		}


		// Protected properties

		protected bool Aborted {
			get; private set;
		}

		protected GoogleAnalyticsDispatcher GoogleAnalytics {
			get {
				return GameManager.GoogleAnalytics;
			}
		}

		protected static AbstractGameManager GameManager {
			get {
				// The static field is separate for each closed generic type. A null lookup is not
				// cached, so the search repeats on the next access.
				return gameManager == null ? gameManager = GameObject.FindObjectOfType<AbstractGameManager>() : gameManager;
			}
		}

		// Public methods

		public void Execute() {
			timeStarted = DateTime.Now;
			try {
				Aborted = false;
				IsRunning = true;
				RunTask();
			} catch(Exception e) {
				// If RunTask already reported before throwing, IsRunning is false and no second
				// fault is sent. The exception is rethrown either way.
				if (IsRunning) {
					NotifyFault("Task execution failed: " + e.Message, e);
				}
				throw e;
			}
		}

		public void Execute(Action resultCallback, Action<object> faultCallback = null, Action<object> abortCallback = null) {
			// Adapts a parameterless callback to Action<T> and drops the result data.
			this.resultCallback = delegate(T data) {
				if (resultCallback != null) {
					resultCallback();
				}
			};
			this.faultCallback = faultCallback;
			this.abortCallback = abortCallback;
			Execute();
		}

		public void Execute(Action<T> resultCallback, Action<object> faultCallback = null, Action<object> abortCallback = null) {
			this.resultCallback = resultCallback;
			this.faultCallback = faultCallback;
			this.abortCallback = abortCallback;
			Execute();
		}

		public virtual void Abort() {
			if (IsRunning) {
				// Only a running task is flagged, so the result or fault its work reports later is
				// suppressed. The abort notification goes out even for an idle task.
				Aborted = true;
			}
			NotifyAbort("Task aborted", GetType());
		}

		// Protected methods

		protected void NotifyResult(string message = null, T data = default(T)) {
			IsRunning = false;
			if (!Aborted) {
				Action<object> callback = null;
				if (resultCallback != null) {
					// Callbacks take object, so the result is passed as object and cast back to T
					// inside this wrapper.
					callback = delegate(object resultData) {
						resultCallback((T) resultData);
					};
				}
				if (OnResult != null) {
					OnResult(data);
				}
				NotifyCallback(callback, data);
			}
			Aborted = false;
		}

		protected void NotifyFault(string message, object data = null) {
			IsRunning = false;
			if (!Aborted) {
				if (OnFault != null) {
					OnFault(data);
				}
				NotifyCallback(faultCallback, data);
			}
			Aborted = false;
		}

		protected void NotifyAbort(string message, object data) {
			IsRunning = false;
			if (OnAbort != null) {
				OnAbort(data);
			}
			NotifyCallback(abortCallback, data);
		}

		protected virtual string FormatLogMessage(string message = null) {
			DateTime timeEnded = DateTime.Now;
			TimeSpan elapsed = timeEnded.Subtract(timeStarted);
			// For example, TaskName "Load", 12.5 ms since Execute and message "done" give
			// "Load[12.5ms] - done".
			string logMessage = TaskName + "[" + elapsed.TotalMilliseconds + "ms]";
			if(message != null) {
				logMessage += " - " + message;
			}
			return logMessage;
		}

		protected abstract void RunTask();

		private void NotifyCallback(Action<object> callback, object data) {
			if (callback != null) {
				callback(data);
			}
			resultCallback = null;
			faultCallback = null;
			foreach (Component component in UtilityComponents) {
				GameObject.Destroy(component);
			}
		}

		protected TComponentType AddUtilityComponent<TComponentType> () where TComponentType : Component {
			TComponentType utilityComponent = GameManager.GlobalEntities.UtilsParent.AddComponent<TComponentType>();
			UtilityComponents.Add(utilityComponent);
			return utilityComponent;
		}

	}
}
