// Replacement of the Cinema Director cutscene sequencer's base types (built into the game assembly, see Plugins.csproj): a Cutscene plays the timed items below it on the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CinemaDirector
{
    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);

    public enum StartMethod { Awake, Trigger }

    public enum CutsceneItemGenre { ActorItem }

    [AttributeUsage(AttributeTargets.Class)]
    public class CutsceneItemAttribute : Attribute
    {
        public readonly string Category;
        public readonly string Label;
        public readonly CutsceneItemGenre[] Genres;

        public CutsceneItemAttribute(string category, string label, params CutsceneItemGenre[] genres)
        {
            Category = category;
            Label = label;
            Genres = genres;
        }
    }

    /// <summary>Something placed on a cutscene's timeline: a component on a descendant of the Cutscene's object.</summary>
    public abstract class TimelineItem : MonoBehaviour
    {
        /// <summary>Seconds into the cutscene at which the item starts.</summary>
        public float Firetime;

        private Cutscene cutscene;

        /// <summary>The nearest Cutscene on this object or above it.</summary>
        public Cutscene Cutscene
        {
            get
            {
                for (Transform t = transform; cutscene == null && t != null; t = t.parent)
                {
                    cutscene = t.GetComponents<Cutscene>().FirstOrDefault();
                }
                return cutscene;
            }
        }

        /// <summary>The actor is the object the item is placed under: the item sits on a child object
        /// of the thing it acts on (the way a track sits under its actor), so its parent is the actor.
        /// An item with no parent has no actor (null).</summary>
        internal GameObject Actor => transform.parent != null ? transform.parent.gameObject : null;
    }

    /// <summary>A one-off item: triggered once when the running time reaches its Firetime.</summary>
    public abstract class CinemaActorEvent : TimelineItem
    {
        public abstract void Trigger(GameObject actor);

        public virtual void Reverse(GameObject actor) { }
    }

    /// <summary>An item with a length: triggered at Firetime, updated each frame while running, ended at Firetime + Duration.</summary>
    public abstract class CinemaActorAction : TimelineItem
    {
        public float Duration;

        public abstract void Trigger(GameObject actor);

        public virtual void UpdateTime(GameObject actor, float time, float deltaTime) { }

        public abstract void End(GameObject actor);
    }

    public class Cutscene : MonoBehaviour
    {
        public enum CutsceneState { STOPPED, PLAYING, PAUSED }

        public enum EventType { Invalid, PausedToTalk, WAIT_EVENT }

        /// <summary>Length in seconds; the cutscene finishes when the running time reaches it.</summary>
        public float Duration = 30f;

        public float RunningTime { get; private set; }
        public CutsceneState State { get; private set; }

        /// <summary>True from the first Play until the cutscene finishes or is stopped.</summary>
        public bool HasStarted { get; private set; }

        public event CutsceneHandler CutscenePaused;
        public event CutsceneHandler CutsceneFinished;

        private List<TimelineItem> items;
        private readonly HashSet<TimelineItem> triggered = new HashSet<TimelineItem>();
        private readonly HashSet<TimelineItem> ended = new HashSet<TimelineItem>();

        /// <summary>Collects the timeline items once, in Firetime order.</summary>
        public void Optimize()
        {
            items = GetComponentsInChildren<TimelineItem>().OrderBy(i => i.Firetime).ToList();
        }

        /// <summary>Starts from the beginning when stopped; resumes when paused.</summary>
        public void Play()
        {
            if (State == CutsceneState.PLAYING) return;
            if (State == CutsceneState.STOPPED)
            {
                if (items == null) Optimize();
                RunningTime = 0f;
                triggered.Clear();
                ended.Clear();
                HasStarted = true;
            }
            State = CutsceneState.PLAYING;
            Advance(0f);
        }

        public void Pause(EventType reason)
        {
            if (State != CutsceneState.PLAYING) return;
            State = CutsceneState.PAUSED;
            CutscenePaused?.Invoke(this, new CutsceneEventArgs { EventReason = reason });
        }

        /// <summary>Ends every running action and goes back to the start without raising CutsceneFinished.</summary>
        public void Stop()
        {
            EndActions();
            State = CutsceneState.STOPPED;
            HasStarted = false;
            RunningTime = 0f;
        }

        private void Update()
        {
            if (State == CutsceneState.PLAYING) Advance(Time.deltaTime);
        }

        /// <summary>Moves the running time on and fires what falls due, in Firetime order. An item that
        /// pauses the cutscene stops the rest until Play is called again.</summary>
        private void Advance(float deltaTime)
        {
            RunningTime = Mathf.Min(RunningTime + deltaTime, Duration);
            foreach (var item in items)
            {
                if (State != CutsceneState.PLAYING) return;
                if (item == null || item.Firetime > RunningTime) continue;
                var action = item as CinemaActorAction;
                if (triggered.Add(item))
                {
                    if (action != null) action.Trigger(item.Actor);
                    else ((CinemaActorEvent)item).Trigger(item.Actor);
                }
                else if (action != null && !ended.Contains(action))
                {
                    action.UpdateTime(item.Actor, RunningTime - action.Firetime, deltaTime);
                }
                if (action != null && RunningTime >= action.Firetime + action.Duration && ended.Add(action))
                {
                    action.End(item.Actor);
                }
            }
            if (State == CutsceneState.PLAYING && RunningTime >= Duration)
            {
                Stop();
                CutsceneFinished?.Invoke(this, new CutsceneEventArgs());
            }
        }

        private void EndActions()
        {
            if (items == null) return;
            foreach (var action in items.OfType<CinemaActorAction>())
            {
                if (action != null && triggered.Contains(action) && ended.Add(action)) action.End(action.Actor);
            }
        }
    }
}
