/*
 * Shows the tutorial dimmer: initialisation loads the DimmerCanvas asset and then instantiates it
 * as this controller's root, adding no activation steps of its own.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI;

namespace Assets.Scripts.Game.Tutorial.Controllers
{
    internal class DimmerCanvasController
        : AbstractCanvasController
    {
        public DimmerCanvasController(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain tasks = base.GetInitialisationTasks(initData);

            tasks.Add(CreateLoadAssetsTask(UICanvasNames.DimmerCanvas), true);
            // Instantiation is queued after the load task, so the asset is loaded before it is
            // used.
            tasks.AddFunctionCallTask(() =>
            {
                InstantiateRootElement(UICanvasNames.DimmerCanvas);
            }, true);
            
            return tasks;
        }
    }
}
