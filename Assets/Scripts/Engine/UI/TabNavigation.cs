/*
 * Moves keyboard focus between UI controls when Tab is pressed: Shift+Tab goes to the selectable
 * above the current one and Tab to the one below, following each Selectable's Unity navigation
 * links rather than any tab order of its own. The EventSystem cached in Start supplies the current
 * selection and receives the new one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Engine.UI
{
    public class TabNavigation : MonoBehaviour
    {
        /// <summary>
        /// Cached from EventSystem.current in Start, so a scene must have an active EventSystem by
        /// then, and Update uses this instance even if the current one later changes.
        /// </summary>
        private EventSystem system;

        private void Start()
        {
            this.system = EventSystem.current;
        }


        public void Update()
        {
            // GetKeyDown fires once, on the frame the key goes down, so holding Tab moves focus
            // one step, not one step per frame.
            if (UnityEngine.Input.GetKeyDown(KeyCode.Tab))
            {
                var shift = UnityEngine.Input.GetKey(KeyCode.LeftShift) || UnityEngine.Input.GetKey(KeyCode.RightShift);
                var selected = this.system.currentSelectedGameObject;
                // With nothing selected there is no starting point, so Tab does nothing until some
                // control has been selected.
                if (selected == null)
                {
                    return;
                }

                // The selected object may be a non-interactive object; without a Selectable there
                // are no navigation links to follow.
                var current = selected.GetComponent<Selectable>();
                if (current == null)
                {
                    return;
                }

                // Shift is read together with the key press, so Shift held down reverses the
                // direction; either Shift key counts.
                var next = shift ? current.FindSelectableOnUp() : current.FindSelectableOnDown();

                if (next != null)
                {
                    // An InputField is sent a synthetic pointer click before it is selected, so
                    // the field also starts editing and not just highlighting.
                    var inputfield = next.GetComponent<InputField>();
                    if (inputfield != null)
                    {
                        inputfield.OnPointerClick(new PointerEventData(this.system));
                    }

                    // When the navigation link is empty (the last control in that direction), next
                    // is null and the focus stays where it is.
                    this.system.SetSelectedGameObject(next.gameObject, new BaseEventData(this.system));
                }
            }
        }
    }
}
