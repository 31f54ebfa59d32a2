/*
 * Shows a username and password form whose button starts a SyncUserTask with the entered text. The
 * canvas is loaded and built on every activation. While the task runs, both fields and the button
 * are disabled, and either outcome enables them again. Only success raises "UserSyncCompleted" to
 * the parent; a failure just re-enables the form and ignores the fault data.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Game.UI.Controller.Elements;
using Assets.Scripts.Engine.Task;

using UnityEngine;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Engine.User.Task;
using UnityEngine.UI;


namespace Assets.Scripts.Game.UI.Controller
{
	internal class SyncUserScreenController : AbstractCanvasController
	{
		private GameObject syncUserCanvas;
		private InputField username;
		private InputField password;
		private Button syncButton;

		public SyncUserScreenController(GameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
		{
		}

		public override TaskChain GetActivationTasks(object activationData = null)
		{
			TaskChain tasks = base.GetActivationTasks(activationData);
			tasks.Add(CreateLoadAssetsTask(UICanvasNames.SyncUserCanvas), true);
			tasks.AddFunctionCallTask(SetupUI, true);

			return tasks;
		}

		private void SetupUI()
		{
			syncUserCanvas = InstantiateRootElement(UICanvasNames.SyncUserCanvas, false);
			// Both input fields and the sync button are looked up under a child named "Container",
			// so the canvas prefab must keep these child names.
			var Container = syncUserCanvas.transform.FindChild("Container");
			username = Container.FindChild("Username").GetComponentNamed<InputField>("InputField");
			password = Container.FindChild("Password").GetComponentNamed<InputField>("InputField");
			syncButton = Container.GetComponentNamed<Button>("SyncButton");

			AddButtonListener(syncButton, HandleSyncUserClicked);
		}

		private void HandleSyncUserClicked()
		{
			// Disabling the form before starting the task keeps another sync from being started
			// while one is running.
			SetUIEnabled(false);

			var task = new SyncUserTask(username.text, password.text);
			task.Execute(HandleSyncUserSuccess, HandleSyncUserFault);
		}

		/// <summary>
		/// Called with no argument, this enables the form; SyncUserScreenController always passes
		/// the value explicitly.
		/// </summary>
		private void SetUIEnabled(bool value = true)
		{
			this.username.interactable = value;
			this.password.interactable = value;
			this.syncButton.interactable = value;
		}

		private void HandleSyncUserSuccess()
		{
			SetUIEnabled(true);

			BubbleEventUp("UserSyncCompleted");
		}

		private void HandleSyncUserFault(object data)
		{
			SetUIEnabled(true);
		}
	}
}
