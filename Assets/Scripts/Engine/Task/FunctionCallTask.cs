/*
 * Tasks that wrap a plain function call. The abstract base checks the delay and calls ExecuteTask
 * either at once or from a timer. The typed variant reports the function's return value, while the
 * untyped one only reports completion. Each variant has one constructor for synchronous functions
 * and one for functions that take a completion callback and may finish later.
 */
using System;
using System.Timers;
using UnityHttp;

namespace Assets.Scripts.Engine.Task {
	/// <summary>
	/// General purpose task that executes the specified method and returns a result wrapper
	/// </summary>
	public abstract class AbstractFunctionCallTask<T> : AbstractTask<T> {
		public int Delay {
			get; private set;
		}

		protected AbstractFunctionCallTask (int delay = 0, string taskName = null) {
			Delay = delay;
			// This replaces the type-name default set by AbstractTask, so TaskName is null when no
			// name is given.
			TaskName = taskName;
			if (delay < 0) {
				throw new ArgumentException("Delay cannot be below 0 milliseconds");
			}
		}

		protected abstract void ExecuteTask();

		protected override void RunTask() {
			if (Delay == 0) {
				ExecuteTask();
			} else {
				// The interval is Delay milliseconds, and the handler stops the timer after its
				// first run so that ExecuteTask happens only once.
				System.Timers.Timer delayTimer = new System.Timers.Timer(Delay);
				delayTimer.Elapsed += delegate(object o, ElapsedEventArgs e) {
					ExecuteTask();
					delayTimer.Stop();
				};
				delayTimer.Start();
			}
		}
		
		/// <summary>
		/// Format the log message.
		/// </summary>
		protected override string FormatLogMessage(string message = null) {
			string formattedMessage = String.Empty;
			if(TaskName != null) {
				formattedMessage = "[" + TaskName + "] - ";
			}

			// For example, TaskName "Load" and message "ok" pass "[Load] - ok" to the base. With
			// no name, the message passes through unchanged.
			return base.FormatLogMessage(formattedMessage + message);
		}	
	}

	public class FunctionCallTask<T> : AbstractFunctionCallTask<T> {
		public Action<Action<T>> TargetFunction {
			get; private set;
		}
		
		/// <summary>
		/// Start the execution and notify the callback function when done
		/// </summary>
		protected override void ExecuteTask() {
			TargetFunction(delegate(T returnData) {
				this.NotifyResult(TaskName, returnData);
			});
		}

		public FunctionCallTask(Func<T> targetFunction, int delay = 0, string taskName = null) : base(delay, taskName){	
			// Adapts a synchronous function to the callback form by calling it and passing its
			// return value straight on.
			TargetFunction = delegate(Action<T> completeCallback) {
				completeCallback(targetFunction());
			};
		}

		public FunctionCallTask(Action<Action<T>> targetFunction, int delay = 0, string taskName = null) : base(delay, taskName) {
			TargetFunction = targetFunction;
		}
	}

	public class FunctionCallTask : AbstractFunctionCallTask<object> {
		public Action<Action> TargetFunction {
			get; private set;
		}

		/// <summary>
		/// Start the execution and notify the callback function when done
		/// </summary>

		protected override void ExecuteTask() {
			TargetFunction(() => this.NotifyResult(TaskName));
		}

		public FunctionCallTask(Action targetFunction, int delay = 0, string taskName = null) : base(delay, taskName) {	
			TargetFunction = (Action completeCallback) => {
				targetFunction();
				completeCallback();
			};
		}

		public FunctionCallTask(Action<Action> targetFunction, int delay = 0, string taskName = null) : base(delay, taskName) {
			TargetFunction = targetFunction;
		}
	}
}
