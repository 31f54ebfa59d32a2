// Stand-in of the Unity engine: UnityEngine.EventSystems (UIBehaviour, EventSystem, EventTrigger, event data).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components. The messages are plain virtuals, called by the engine's message dispatch.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public abstract class BaseRaycaster : UIBehaviour { }

    /// <summary>The last enabled EventSystem is current. Selecting an object sends Deselect to the old one and Select to the new one.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selected == currentSelectedGameObject)
                return;
            var old = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            EventTrigger.Send(old, EventTriggerType.Deselect, pointer);
            EventTrigger.Send(selected, EventTriggerType.Select, pointer);
        }

        protected override void OnEnable() => current = this;

        protected override void OnDisable()
        {
            if (current == this)
                current = null;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Select, Deselect
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        private List<Entry> entries;

        public List<Entry> triggers
        {
            get { return entries ?? (entries = new List<Entry>()); }
            set { entries = value; }
        }

        /// <summary>The Unity 4 name of <see cref="triggers"/>.</summary>
        public List<Entry> delegates
        {
            get { return triggers; }
            set { triggers = value; }
        }

        /// <summary>Runs the entries for <paramref name="id"/> of the enabled EventTriggers on the object (a callback that throws is logged).</summary>
        internal static void Send(GameObject target, EventTriggerType id, BaseEventData data)
        {
            if (!target)
                return;
            foreach (var trigger in target.GetComponents<EventTrigger>())
            {
                if (!trigger.isActiveAndEnabled)
                    continue;
                foreach (var entry in trigger.triggers.ToArray())
                {
                    if (entry.eventID != id)
                        continue;
                    try
                    {
                        entry.callback.Invoke(data);
                    }
                    catch (Exception e)
                    {
                        World.Report(e);
                    }
                }
            }
        }
    }
}
