/*
 * Forwards analytics calls to a GoogleAnalyticsV3 component through private events, so each public
 * logging method does nothing until initialisation has wired those events. Initialisation adds one
 * step to the base component's task chain. When GoogleAnalytics is assigned, that step subscribes
 * each event to the matching GoogleAnalyticsV3 method, or, for the name/value overloads, to
 * closures that log each pair as its own event. All public methods are Conditional on
 * ANALYTICS_ENABLED, so calls to them are dropped at compile time wherever that symbol is not
 * defined.
 */
using System;
using UnityEngine;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Engine.Analytics
{
    public class GoogleAnalyticsDispatcher : AbstractGameComponent
    {
        /// <summary>
        /// Read once, when SetupEvents runs. If it is null at that moment no events are wired, and
        /// logging stays silent even if it is set later.
        /// </summary>
        public GoogleAnalyticsV3 GoogleAnalytics;

        /// <summary>
        /// A name/value pair carried by the overloads that log one to three values; Value holds the
        /// ToString of the caller's object.
        /// </summary>
        private struct EventData
        {
            public string Name;
            public string Value;
        }


        //Events which are fired when something which needs to be logged happens
        private event Action DispatchHitsEvent;
        private event Action StartSessionEvent;
        private event Action StopSessionEvent;
        private event Action<string> LogScreenEvent;
        private event Action<string, string, string, long> LogEventEvent;
        private event Action<string, EventData> LogOneEvent;
        private event Action<string, EventData, EventData> LogTwoEvents;
        private event Action<string, EventData, EventData, EventData> LogThreeEvents;
        private event Action<string, Boolean> LogExceptionEvent;
        private event Action<string, long, string, string> LogTimingEvent;
        private event Action<string, string, string> LogSocialEvent;


        [System.Diagnostics.Conditional("ANALYTICS_ENABLED")]
        public void DispatchHits()
        {
            // Each event is null until SetupEvents adds a handler, so the check keeps calls
            // harmless before initialisation or without a GoogleAnalytics reference.
            if (DispatchHitsEvent != null) { DispatchHitsEvent(); }
        }

        [System.Diagnostics.Conditional("ANALYTICS_ENABLED")]
        public void StartSession()
        {
            if (StartSessionEvent != null) { StartSessionEvent(); }
        }

        [System.Diagnostics.Conditional("ANALYTICS_ENABLED")]
        public void StopSession()
        {
            if (StopSessionEvent != null) { StopSessionEvent(); }
        }

        [System.Diagnostics.Conditional("ANALYTICS_ENABLED")]
        public void LogScreen(string screenName)
        {
            if (LogScreenEvent != null) { LogScreenEvent(screenName); }
        }

        /// <summary>
        /// Passes category, action, label and numeric value straight through to the four-argument
        /// GoogleAnalyticsV3.LogEvent.
        /// </summary>
        [System.Diagnostics.Conditional("ANALYTICS_ENABLED")]
        public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
        {
            if (LogEventEvent != null) { LogEventEvent(eventCategory, eventAction, eventLabel, value); }
        }

        /// <summary>
        /// eventValueA must be non-null, because it is converted with ToString before the event is
        /// raised.
        /// </summary>
        [System.Diagnostics.Conditional("ANALYTICS_ENABLED")]
        public void LogEvent(string eventCategory, string eventNameA, object eventValueA)
        {
            if (LogOneEvent != null)
            {
                LogOneEvent(eventCategory, new EventData { Name = eventNameA, Value = eventValueA.ToString() });
            }
        }

        /// <summary>
        /// Example: LogEvent("Shop", "item", "sword", "count", 3) produces two hits, (Shop, item,
        /// sword, 0) and (Shop, count, 3, 0). Both values must be non-null for their ToString
        /// calls.
        /// </summary>
        [System.Diagnostics.Conditional("ANALYTICS_ENABLED")]
        public void LogEvent(string eventCategory, string eventNameA, object eventValueA, string eventNameB, object eventValueB)
        {
            if (LogOneEvent != null)
            {
                LogTwoEvents(eventCategory, new EventData { Name = eventNameA, Value = eventValueA.ToString() }, new EventData { Name = eventNameB, Value = eventValueB.ToString() });
            }
        }

        /// <summary>
        /// Works like the two-pair overload, but its handler sends three separate hits under the
        /// same category, each with value 0.
        /// </summary>
        [System.Diagnostics.Conditional("ANALYTICS_ENABLED")]
        public void LogEvent(string eventCategory, string eventNameA, object eventValueA, string eventNameB, object eventValueB, string eventNameC, object eventValueC)
        {
            if (LogOneEvent != null)
            {
                LogThreeEvents(eventCategory, new EventData { Name = eventNameA, Value = eventValueA.ToString() }, new EventData { Name = eventNameB, Value = eventValueB.ToString() }, new EventData { Name = eventNameC, Value = eventValueC.ToString() });
            }
        }

        [System.Diagnostics.Conditional("ANALYTICS_ENABLED")]
        public void LogException(string exceptionDescription, Boolean isFatal)
        {
            if (LogExceptionEvent != null) { LogExceptionEvent(exceptionDescription, isFatal); }
        }

        [System.Diagnostics.Conditional("ANALYTICS_ENABLED")]
        public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
        {
            if (LogTimingEvent != null) { LogTimingEvent(timingCategory, timingInterval, timingName, timingLabel); }
        }

        [System.Diagnostics.Conditional("ANALYTICS_ENABLED")]
        public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
        {
            if (LogSocialEvent != null) { LogSocialEvent(socialNetwork, socialAction, socialTarget); }
        }

        /// <summary>
        /// Setup the game component. Allows it to cache a reference to gamemanager states, controllers, and so forth.
        /// </summary>
        public override TaskChain GetInitialisationTasks()
        {
            // SetupEvents runs after the base component's own initialisation tasks, and only when
            // the chain reaches that step.
            TaskChain chain = base.GetInitialisationTasks();
            chain.AddFunctionCallTask(SetupEvents);
            return chain;
        }

        private void SetupEvents()
        {
            if (GoogleAnalytics != null)
            {
                // Handlers are added with +=, so running this step more than once would make each
                // call log once per run.
                DispatchHitsEvent += GoogleAnalytics.DispatchHits;
                StartSessionEvent += GoogleAnalytics.StartSession;
                StopSessionEvent += GoogleAnalytics.StopSession;

                LogScreenEvent += GoogleAnalytics.LogScreen;
                LogEventEvent += GoogleAnalytics.LogEvent;
                // The EventData events have no direct GoogleAnalyticsV3 counterpart. Closures
                // unpack each pair into LogEvent, with the name in the action position, the value
                // in the label position and 0 as the numeric value.
                LogOneEvent += delegate(string category, EventData evtData)
                {
                    GoogleAnalytics.LogEvent(category, evtData.Name, evtData.Value, 0);
                };
                LogTwoEvents += delegate(string category, EventData evtDataA, EventData evtDataB)
                {
                    GoogleAnalytics.LogEvent(category, evtDataA.Name, evtDataA.Value, 0);
                    GoogleAnalytics.LogEvent(category, evtDataB.Name, evtDataB.Value, 0);
                };
                LogThreeEvents += delegate(string category, EventData evtDataA, EventData evtDataB, EventData evtDataC)
                {
                    GoogleAnalytics.LogEvent(category, evtDataA.Name, evtDataA.Value, 0);
                    GoogleAnalytics.LogEvent(category, evtDataB.Name, evtDataB.Value, 0);
                    GoogleAnalytics.LogEvent(category, evtDataC.Name, evtDataC.Value, 0);
                };

                LogExceptionEvent += GoogleAnalytics.LogException;
                LogTimingEvent += GoogleAnalytics.LogTiming;
                LogSocialEvent += GoogleAnalytics.LogSocial;
            }
        }
    }
}
