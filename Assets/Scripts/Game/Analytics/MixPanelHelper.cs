/*
 * Extension method that lets a TaskChain queue a SendMixPanelEventTask for a Mixpanel event in one
 * call.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.Analytics
{
	public static class MixPanelHelper
	{
		public static void MixPanelEvent(this TaskChain taskChain, string eventName, params KeyValuePair<string, object>[] propertyPairs)
		{
			taskChain.Add(new SendMixPanelEventTask(eventName, propertyPairs), true);			
		}
	}
}
