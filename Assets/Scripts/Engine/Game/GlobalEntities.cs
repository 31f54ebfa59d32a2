using Assets.Scripts.Engine.Task;
using UnityEngine;

namespace Assets.Scripts.Engine.Game
{
	// Wrapper class for holding Gameobjects that are created by the designers for setup and init
	public class GlobalEntities : AbstractGameComponent
	{
		public GameObject UtilsParent;
		public GameObject CanvasParent;
		public GameObject DebugParent;

		public override TaskChain GetInitialisationTasks()
		{
			var chain = base.GetInitialisationTasks();
			// The empty function call task adds no work to the base chain.
			chain.AddFunctionCallTask(()=>{
			}, true);
			return chain;
		}
	}
}
