/*
 * Loads the test screen canvas on activation and then builds it as the root element, with no other
 * behaviour.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Game.UI.Controller.Elements;
using Assets.Scripts.Engine.Task;


namespace Assets.Scripts.Game.UI.Controller
{
	public class TestController : AbstractCanvasController
	{
		public TestController(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
		{
		}

		public override TaskChain GetActivationTasks(object activationData = null)
		{
			TaskChain chain = base.GetActivationTasks(activationData);
			chain.Add(CreateLoadAssetsTask(UICanvasNames.TestScreen), true);
			chain.AddFunctionCallTask(SetupUI, true);

			return chain;
		}

		private void SetupUI()
		{
			InstantiateRootElement(UICanvasNames.TestScreen);
		}
	}
}
