/*
 * Task that reads the timeline definition from Resources and builds one TimelineYear per entry in
 * its "Years" array. Each event is created from its JSON together with the game's bible story
 * definitions. The years are sorted from earliest to latest, and the list is delivered through
 * NotifyResult.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Timeline;

using SimpleJson;


namespace Assets.Scripts.Game.WorldDefinition.Tasks
{
    class ParseTimelineEventsTask : AbstractTask<List<TimelineYear>>
    {
        private const string TIMELINE_EVENT_DEFINITIONS_PATH = "WorldDefinition/TimelineEventList";


        public ParseTimelineEventsTask()
        {

        }

        protected override void RunTask()
        {
            List<TimelineYear> result = new List<TimelineYear>();

            TextAsset textAsset = Resources.Load(TIMELINE_EVENT_DEFINITIONS_PATH) as TextAsset;
            JsonNode json = Json.Parse(textAsset.text);

            JsonArray years = json["Years"].AsArray;

            // The task's GameManager is cast to the game's concrete GameManager to reach its
            // parsed definitions; the bible stories have to be loaded before this task runs.
            GameManager gameManager = GameManager as GameManager;
            var bibleStoriesDictionary = gameManager.GameDefinitions.BibleStories;

            foreach (JsonNode year in years)
            {
                // Each year entry needs an integer "Year" and an "Events" array.
                TimelineYear currentYear = new TimelineYear(year["Year"].AsInt);

                JsonArray events = year["Events"].AsArray;
                foreach (JsonNode eventJson in events)
                {
                    currentYear.AddTimelineEvent(
                        new TimelineEvent(eventJson, bibleStoriesDictionary));
                }

                result.Add(currentYear);
            }

            // sort by earliest year first
            result.Sort((x, y) => Mathf.Clamp(x.Year - y.Year, -1, 1));

            // The sort above clamps each year difference to -1, 0 or 1; for years 30 and 4, 30 - 4
            // = 26 clamps to 1, so year 4 comes first. Equal years compare as 0.
            NotifyResult("parsed timeline", result);
        }
    }
}
