/*
 * Lifts chosen UI components above the rest of the screen. Initialisation accepts one
 * ComponentGrabber, a list of them, or nothing, and loads an empty canvas. Activation sets that
 * canvas's sorting order and reparents each grabbed component into it. Deactivation puts each
 * component back under its old parent, using the originalParents map that activation fills.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Tutorial.Helpers;
using Assets.Scripts.Game.UI;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial.Controllers
{
    internal class ComponentFocusController
        : AbstractCanvasController
    {
        /// <summary>
        /// Sorting order of the focus canvas; the tutorial's next-button canvas uses 3, so it stays
        /// above these components.
        /// </summary>
        private const int SORT_LAYER = 2;
        private List<ComponentGrabber> grabbers;
        private readonly Dictionary<RectTransform, RectTransform> originalParents;

        public ComponentFocusController(AbstractGameManager gameManager, AbstractController parent)
            : base(gameManager, parent, true)
        {
            originalParents = new Dictionary<RectTransform, RectTransform>();
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            GetArgs(initData);

            TaskChain tasks = base.GetInitialisationTasks(initData);

            tasks.Add(CreateLoadAssetsTask(UICanvasNames.EmptyCanvas), true);
            tasks.Add(GetInstantiateCanvasTask(UICanvasNames.EmptyCanvas), true);

            return tasks;
        }

        /// <summary>
        /// Any other initData, including null, leaves an empty list, so activation moves nothing.
        /// </summary>
        private void GetArgs(object initData)
        {
            if (initData is ComponentGrabber)
            {
                grabbers = new List<ComponentGrabber>();
                grabbers.Add((ComponentGrabber)initData);
            }
            else if (initData is List<ComponentGrabber>)
            {
                // The caller's list is used directly, so changes made to it before activation are
                // seen then.
                grabbers = (List<ComponentGrabber>)initData;
            }
            else
            {
                grabbers = new List<ComponentGrabber>();
            }
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain tasks = base.GetActivationTasks(activationData);

            tasks.AddFunctionCallTask(Activate);

            return tasks;
        }

        private void Activate()
        {
            Canvas canvas = RootTransform.GetComponent<Canvas>();
            canvas.sortingOrder = SORT_LAYER;

            foreach (ComponentGrabber grabber in grabbers)
            {
                RectTransform component = grabber.GetComponentRectTransform();
                // World scale and position are captured before reparenting and reapplied
                // afterwards, so the component keeps its size and place on screen under the canvas
                // root.
                Vector3 defaultScale = component.lossyScale;
                originalParents.Add(component, (RectTransform)component.parent);
                Vector3 position = component.position;
                component.SetParent(RootTransform);
                component.localScale = defaultScale;
                component.position = position;
            }
        }

        public override void Deactivate()
        {
            base.Deactivate();

            // SetParent keeps the current world position, so restored components stay where they
            // were displayed.
            foreach (RectTransform component in originalParents.Keys)
            {
                RectTransform parent = originalParents[component];
                component.SetParent(parent);
            }
        }
    }
}
