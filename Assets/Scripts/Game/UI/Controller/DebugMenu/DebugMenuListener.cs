/*
 * Watches touch input every frame and opens or closes the debug menu while enough fingers are held
 * down long enough. Initialisation creates and initialises the menu controller through the game
 * manager and clears the hold timer. ProcessInput counts the touches that are down; with fewer
 * than the required number, the timer resets. Otherwise, time accumulates until it crosses the
 * threshold.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Input;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.UI.Controller.DebugMenu
{
    /// <summary>
    /// Holds the debug menu controller and toggles it when three fingers are held for two seconds.
    /// </summary>
    class DebugMenuListener : AbstractGameComponent
    {
        const int TOUCH_COUNT_TO_ACTIVATE = 3;
        const float SECONDS_TO_ACTIVATE_DEBUG_MENU = 2f;

        [UnityEngine.SerializeField]
        AbstractGameManager gameManager;

        /// <summary>
        /// Resets to 0 whenever fewer than three fingers are down, so the hold has to be
        /// continuous.
        /// </summary>
        float secondsHeld;
        int fingerCount;

        DebugMenuController debugMenuController;

        public override TaskChain GetInitialisationTasks()
        {
            TaskChain chain = base.GetInitialisationTasks();
            chain.AddFunctionCallTask(() =>
            {
                debugMenuController = null;
                debugMenuController = AbstractController.CreateController(typeof(DebugMenuController), gameManager) as DebugMenuController;
                debugMenuController.Initialise();
                secondsHeld = 0;
            });
            return chain;
        }

        public override void ProcessInput(InputState input)
        {
            fingerCount = 0;
            foreach (var touch in input.GameTouches)
            {
                if (touch.IsDown)
                    fingerCount++;
            }

            if (fingerCount < TOUCH_COUNT_TO_ACTIVATE)
            {
                secondsHeld = 0;
                return;
            }

            // Toggles once per hold: the count stops once it reaches the threshold.
            if (secondsHeld < SECONDS_TO_ACTIVATE_DEBUG_MENU && (secondsHeld += UnityEngine.Time.deltaTime) >= SECONDS_TO_ACTIVATE_DEBUG_MENU)
                ToggleDebugMenu();
        }

        void ToggleDebugMenu()
        {
            if (debugMenuController.IsActive)
                CloseDebugMenu();
            else
                OpenDebugMenu();
        }


        void OpenDebugMenu()
        {
            debugMenuController.Activate();
            // Opening also calls ForceToTop on the controller after activation.
            debugMenuController.ForceToTop();
        }

        void CloseDebugMenu()
        {
            debugMenuController.Deactivate();
        }
    }
}
