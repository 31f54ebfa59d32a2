/*
 * Task that logs one faith-metric event through the GameManager's FaithMetrics service and
 * completes at once with a null result, without waiting for the web request.
 */
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game.Analytics
{
	public class LogFaithMetricEventTask : AbstractTask<object>
	{
		private string eventID;
		private string eventParameter;
		
		public LogFaithMetricEventTask(string eventID, string eventParameter = null)
		{
			this.eventID = eventID;
			this.eventParameter = eventParameter;
		}
		
		protected override void RunTask()
		{
            ((GameManager)GameManager).FaithMetrics.TrackEvent(eventID, eventParameter);

			NotifyResult(null, null);
		}
	}
}
