// Stand-in of the Unity engine: UI controls (Selectable, Button, Toggle, Slider, Scrollbar, InputField); state and events, no drawing.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private Image graphic;

        public bool interactable { get; set; } = true;

        public Image image
        {
            get
            {
                if (!graphic)
                    graphic = GetComponent<Image>();
                return graphic;
            }
            set { graphic = value; }
        }

        /// <summary>Interactable, and so are all the CanvasGroups above it.</summary>
        public bool IsInteractable()
        {
            if (!interactable)
                return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                    if (!group.interactable)
                        return false;
            return true;
        }

        public Selectable FindSelectableOnDown() => FindSelectable(Vector3.down);

        public Selectable FindSelectableOnUp() => FindSelectable(Vector3.up);

        /// <summary>The interactable Selectable lying most nearly in that direction, as Unity's automatic navigation picks it.</summary>
        private Selectable FindSelectable(Vector3 direction)
        {
            Selectable best = null;
            var bestScore = 0f;
            foreach (var other in FindObjectsOfType<Selectable>())
            {
                if (other == this || !other.enabled || !other.IsInteractable())
                    continue;
                var offset = other.transform.position - transform.position;
                var along = Vector3.Dot(direction, offset);
                if (along <= 0f)
                    continue;
                // Offsets are measured between transform positions. Unity instead measures from a
                // point on the edge of this control's rect, and it also honours each control's
                // navigation settings.
                var score = along / offset.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = other;
                }
            }
            return best;
        }

        /// <summary>A press selects the control, as in Unity.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData) { }

        public virtual void OnPointerEnter(PointerEventData eventData) { }

        public virtual void OnPointerExit(PointerEventData eventData) { }

        /// <summary>What a completed click on an interactable control does (Player.Click).</summary>
        internal virtual void Click(PointerEventData eventData) { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>
        /// Unlike Unity's Button, which checks that the button is active and interactable before
        /// invoking onClick, this stub invokes onClick with no check of its own.
        /// </summary>
        internal override void Click(PointerEventData eventData) => onClick.Invoke();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool on;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>A change fires onValueChanged with the new value.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                onValueChanged.Invoke(on);
            }
        }

        internal override void Click(PointerEventData eventData) => isOn = !isOn;
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float current;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        /// <summary>Clamped to 0..1; a change fires onValueChanged.</summary>
        public float value
        {
            get { return current; }
            set
            {
                // The value is always clamped to 0..1 here. Unity's Slider clamps to its
                // minValue..maxValue, which only default to 0..1.
                value = Mathf.Clamp01(value);
                if (current == value)
                    return;
                current = value;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        private float current;

        public float value
        {
            get { return current; }
            // Unity's Scrollbar fires onValueChanged when its value changes. This stub has no such
            // event and only stores the clamped value.
            set { current = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard, EmailAddress, Password
        }

        public class OnChangeEvent : UnityEvent<string> { }

        private string value = string.Empty;

        public ContentType contentType { get; set; }

        /// <summary>The Unity 5.0 name of onValueChanged.</summary>
        public OnChangeEvent onValueChange { get; set; } = new OnChangeEvent();

        /// <summary>A change fires onValueChange with the new text.</summary>
        public string text
        {
            get { return value; }
            set
            {
                value = value ?? string.Empty;
                if (this.value == value)
                    return;
                this.value = value;
                onValueChange.Invoke(value);
            }
        }

        /// <summary>In Unity this opens the field (and the on-screen keyboard); here typing comes from Player.Type.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) { }

        internal override void Click(PointerEventData eventData) => OnPointerClick(eventData);
    }
}
