/*
 * Task that forwards an event name and its property pairs to the GameManager's Mixpanel analytics,
 * then completes at once with a null result.
 */
using UnityEngine;
using Assets.Scripts.Engine.Task;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Analytics
{
	public class SendMixPanelEventTask : AbstractTask<object>
	{
		private string eventName;
		private KeyValuePair<string, object>[] propertyPairs;

		public SendMixPanelEventTask(string eventName, params KeyValuePair<string, object>[] propertyPairs)
		{
			this.eventName = eventName;
			this.propertyPairs = propertyPairs;
		}
		
		protected override void RunTask()
		{
			GameManager.MixpanelAnalytics.SendEvent(eventName, propertyPairs);
			NotifyResult(null, null);
		}
	}
	
}
