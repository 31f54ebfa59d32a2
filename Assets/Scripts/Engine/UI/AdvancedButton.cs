/*
 * A Button that raises separate UnityEvents for pointer down, up, enter and exit, on top of the
 * base Button handling, which always runs first. Besides the raw down and up events, a pressed
 * flag pairs OnButtonPressed with OnButtonReleased so that each release follows a press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Engine.UI
{
    public class AdvancedButton : UnityEngine.UI.Button
    {
        /// <summary>
        /// True after OnButtonPressed fired until the matching OnButtonReleased; a second
        /// pointer-down without an up raises OnButtonDown but not OnButtonPressed again.
        /// </summary>
        bool isButtonPressed;

        public UnityEngine.Events.UnityEvent OnButtonDown;
        public UnityEngine.Events.UnityEvent OnButtonUp;
        public UnityEngine.Events.UnityEvent OnButtonEnter;
        public UnityEngine.Events.UnityEvent OnButtonExit;
        public UnityEngine.Events.UnityEvent OnButtonPressed;
        public UnityEngine.Events.UnityEvent OnButtonReleased;


        public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            OnButtonDown.Invoke();

            if (!isButtonPressed)
            {
                OnButtonPressed.Invoke();
                isButtonPressed = true;
            }
        }


        public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            OnButtonUp.Invoke();

            // A pointer-up with no recorded press still raises OnButtonUp but not
            // OnButtonReleased.
            if (isButtonPressed)
            {
                OnButtonReleased.Invoke();
                isButtonPressed = false;
            }
        }

        public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            OnButtonEnter.Invoke();
        }

        public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            OnButtonExit.Invoke();
        }
    }
}
