/*
 * Assigning Controller subscribes to that controller's Destroyed event, and when it fires the
 * handler unsubscribes and destroys this component's GameObject, so the object lives only as long
 * as the controller.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Game
{
	public class ControllerInspector : MonoBehaviour
	{
		private AbstractController controller;

		public AbstractController Controller
		{
			get { return controller; }
			set
			{
				controller = value;
				controller.Destroyed += HandleControllerDestroyed;
			}
		}
		private void HandleControllerDestroyed(AbstractController c)
		{
			controller.Destroyed -= HandleControllerDestroyed;
			Destroy(gameObject);
		}
	}
}
