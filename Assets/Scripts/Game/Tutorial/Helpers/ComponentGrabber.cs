/*
 * Finds a UI component by canvas and object name at runtime. GetComponent first looks up the
 * "Screens" object, then the canvas instance carrying the "(Clone)" suffix Unity gives
 * instantiated objects. It then finds the named component of ComponentType and caches it. The
 * generic subclass sets that type and returns the result typed.
 */
using System;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial.Helpers
{
    internal abstract class ComponentGrabber
    {
        public string CanvasName { get; set; }
        public string ComponentName { get; set; }
        public Type ComponentType;
        protected Component cachedComponent;

        protected ComponentGrabber()
        {
        }

        public Component GetComponent()
        {
            // Unity's overloaded null check treats a destroyed component as null, so a destroyed
            // cache is looked up again.
            if (cachedComponent != null)
            {
                return cachedComponent;
            }

            GameObject screens = GameObject.Find("Screens");
            RectTransform canvas = screens.GetComponentNamed<RectTransform>(CanvasName + "(Clone)");

            return cachedComponent = canvas.GetComponentNamed(ComponentType, ComponentName);
        }

        public RectTransform GetComponentRectTransform()
        {
            return (RectTransform) GetComponent().transform;
        }
    }

    internal class ComponentGrabber<TComponent> : ComponentGrabber where TComponent : Component
    {
        public ComponentGrabber(string canvasName, string componentName)
        {
            CanvasName = canvasName;
            ComponentName = componentName;
            ComponentType = typeof (TComponent);
        }

        public new TComponent GetComponent()
        {
            return (TComponent)base.GetComponent();
        }
    }
}
