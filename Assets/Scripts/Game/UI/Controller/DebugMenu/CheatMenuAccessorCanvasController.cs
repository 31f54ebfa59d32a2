/*
 * Builds the hidden canvas that leads to the cheat menu. Initialisation loads and instantiates the
 * canvas and subscribes to its cheat-sequence event. When the sequence is completed, the handler
 * unsubscribes and asks the game manager to switch to the cheat menu state.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.States.CheatMenu;

namespace Assets.Scripts.Game.UI.Controller.DebugMenu
{
    class CheatMenuAccessorCanvasController : AbstractCanvasController
    {
        CheatMenuAccessorCanvasElements elements;
        readonly GameManager gameManager;

        public CheatMenuAccessorCanvasController(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
            this.gameManager = gameManager;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateLoadAssetsTask(UICanvasNames.CheatMenuAccessorCanvas));
            chain.AddFunctionCallTask(() =>
            {
                InstantiateRootElement(UICanvasNames.CheatMenuAccessorCanvas);
                elements = RootTransform.GetComponent<CheatMenuAccessorCanvasElements>();
                elements.OnCheatSequenceActivated += HandleCheatSequenceActivated;
            });
            return chain;
        }

        void HandleCheatSequenceActivated()
        {
            // Unsubscribing first means that finishing the sequence again before the state changes
            // cannot request a second switch.
            elements.OnCheatSequenceActivated -= HandleCheatSequenceActivated;
            gameManager.SetNextState<CheatMenuState>();
        }
    }
}
