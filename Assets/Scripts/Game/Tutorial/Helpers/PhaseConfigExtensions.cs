/*
 * Adds helper children to a phase's configuration. Each extension builds the args for one tutorial
 * controller and registers that controller with AddChild. Together they cover button overrides,
 * waits for a named global event and waits for a controller type to activate.
 */
using System;
using Assets.Scripts.Engine.Game.PhaseController;
using Assets.Scripts.Game.Tutorial.Controllers;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Tutorial.Helpers
{
    internal static class PhaseConfigExtensions
    {
        /// <summary>
        /// removeDefaultBehaviour defaults to false here, unlike in the args constructor, so the
        /// button keeps its existing listeners unless told otherwise.
        /// </summary>
        public static void OverrideButton(this PhaseControllerArgs config, ComponentGrabber<Button> buttonGrabber, Action overrideAction, bool removeDefaultBehaviour = false)
        {
            // The button runs overrideAction when clicked.
            config.AddChild<ButtonFunctionOverrider>(
                new ButtonFunctionOverriderArgs(buttonGrabber, new UnityAction(overrideAction),
                    removeDefaultBehaviour));
        }

        public static void ListenForGlobalEvent(this PhaseControllerArgs config, string eventName)
        {
            config.AddChild<EventListener>(new EventListenerArgs(eventName));
        }

        public static void ListenForControllerActivated<T>(this PhaseControllerArgs config) where T : global::Assets.Scripts.Engine.Game.AbstractController
        {
            config.AddChild<ControllerActivatedListener>(new ControllerActivatedListenerArgs<T>());
        }
    }
}
