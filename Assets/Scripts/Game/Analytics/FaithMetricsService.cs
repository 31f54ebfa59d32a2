/*
 * Sends each analytics event to the faith-metrics endpoint as a POST and does not wait for it. The
 * constructor builds a table that classifies known codes as START or END. TrackEvent posts the
 * code and parameter, adds event_action only for classified codes, and never inspects the
 * response.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Web;
using SimpleJson;

namespace Assets.Scripts.Game.Analytics
{
    public class FaithMetricsService
    {
        private const string ACTION_STARTED = "START";
        private const string ACTION_ENDED = "END";

        /// <summary>
        /// Keys are FaithMetricDefines codes; each may appear only once, since Dictionary.Add
        /// throws on a duplicate key.
        /// </summary>
        private readonly Dictionary<string, string> eventActions;

        public FaithMetricsService()
        {
            eventActions = new Dictionary<string, string>();

            eventActions.Add(FaithMetricDefines.BPM_STARTED, ACTION_STARTED);
            eventActions.Add(FaithMetricDefines.FACTUAL_QUIZ_STARTED, ACTION_STARTED);
            eventActions.Add(FaithMetricDefines.TIMELINE_PASSAGE_SELECTED, ACTION_STARTED);
            eventActions.Add(FaithMetricDefines.SPIRE_ENTER, ACTION_STARTED);
            eventActions.Add(FaithMetricDefines.GUILD_ENTER, ACTION_STARTED);
            eventActions.Add(FaithMetricDefines.MUSEUM_ENTER, ACTION_STARTED);
            eventActions.Add(FaithMetricDefines.HARBOUR_ENTER, ACTION_STARTED);
            eventActions.Add(FaithMetricDefines.QUEST_ACCEPTED, ACTION_STARTED);
            eventActions.Add(FaithMetricDefines.PROFILE_QUIZ_STARTED, ACTION_STARTED);
            eventActions.Add(FaithMetricDefines.VIDEO_PLAYBACK_STARTED, ACTION_STARTED);
            eventActions.Add(FaithMetricDefines.DONATED_TO_POST, ACTION_STARTED);

            eventActions.Add(FaithMetricDefines.BPM_COMPLETE, ACTION_ENDED);
            eventActions.Add(FaithMetricDefines.BPM_QUIT, ACTION_ENDED);
            eventActions.Add(FaithMetricDefines.FACTUAL_QUIZ_COMPLETE, ACTION_ENDED);
            eventActions.Add(FaithMetricDefines.FACTUAL_QUIZ_QUIT, ACTION_ENDED);
            eventActions.Add(FaithMetricDefines.PROFILE_QUIZ_COMPLETE, ACTION_ENDED);
            eventActions.Add(FaithMetricDefines.PROFILE_QUIZ_QUIT, ACTION_ENDED);
        }

        public void TrackEvent(string eventId, string eventParameter)
        {
            string eventAction = null;

            // Unknown codes leave eventAction null and the field is omitted, e.g. "DAILY" posts
            // only code and parameter.
            if (eventActions.ContainsKey(eventId))
            {
                eventAction = eventActions[eventId];
            }

            JsonClass postData = new JsonClass();
            postData["code"] = eventId;
            postData["parameter"] = eventParameter;

            if (!string.IsNullOrEmpty(eventAction))
            {
                postData["event_action"] = eventAction;
            }

            // formatUrl true puts the endpoint under the web-service base URL; with T as object
            // the base HandleResult notifies a null result.
            WebServiceTask<object> task = new WebServiceTask<object>(Properties.Endpoints.FaithMetrics, HttpVerb.Post, true, postData);
            task.Execute();
        }
    }
}
