/*
 * Holds one year and the timeline events added to it, kept in the order AddTimelineEvent receives
 * them.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Timeline
{
    public class TimelineYear
    {
        public TimelineYear(int year)
        {
            Year = year;
            Events = new List<TimelineEvent>();
        }

        public int Year { get; private set; }
        public List<TimelineEvent> Events { get; private set; }
        
        public void AddTimelineEvent(TimelineEvent timelineEvent)
        {
            Events.Add(timelineEvent);
        }
    }
}
