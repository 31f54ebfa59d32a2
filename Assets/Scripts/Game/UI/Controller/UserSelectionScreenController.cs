/*
 * Builds the user picker each time the screen activates. It loads the screen and a user template,
 * then clones the template once per known user into the first horizontal layout group. Each clone
 * is labelled with the user's display name, and its button raises OnUserSelected with that user.
 * Two fixed buttons, found by name, raise OnNewUserClicked and OnSyncUserClicked. Each event fires
 * only when it has subscribers.
 */
using System;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller
{
	public class UserSelectionScreenController : AbstractCanvasController
	{
		public event Action<UserDescriptor> OnUserSelected;
		public event Action OnNewUserClicked;
		public event Action OnSyncUserClicked;

		private readonly AssetID userTemplateID = new AssetID("Prefabs/UI/UserSelection/User");

		public UserSelectionScreenController (AbstractGameManager gameManager, AbstractController parent) : base (
			gameManager, parent)
		{
		}

		public override TaskChain GetActivationTasks (object activationData = null)
		{
			var tasks = base.GetActivationTasks (activationData);

			// Loading and setup run on activation rather than initialisation, so the tiles reflect
			// KnownUsers as it stands at each activation.
			tasks.Add (CreateLoadAssetsTask (UICanvasNames.UserSelectionScreen, userTemplateID));
			tasks.AddFunctionCallTask (SetupUI);
			return tasks;
		}

		private void SetupUI ()
		{
			InstantiateRootElement(UICanvasNames.UserSelectionScreen);

			var horizontalLayoutGroup = RootTransform.GetFirstInChildren<HorizontalLayoutGroup>();
			var parent = horizontalLayoutGroup.transform;
			for (int i = 0; i < Manager.UserList.KnownUsers.Count; i ++)
			{
				// The user is declared inside the loop, so each button's lambda captures its own
				// user rather than the shared index i.
				var user = Manager.UserList.KnownUsers [i];

				var userItem = UnityEngine.Object.Instantiate (GetLoadedObject (userTemplateID)) as GameObject;
				userItem.transform.SetParent (parent, false);
				AddButtonListener (userItem.GetFirstInChildren<Button> (), () =>
				{
					if (OnUserSelected != null)
					{
						OnUserSelected (user);
					}
				});

				var text = userItem.GetFirstInChildren<Text> ();
				text.text = user.DisplayName;
			}

			// These two buttons are looked up by their object names, so the names in the screen
			// asset must match.
			RootTransform.GetComponentNamed<Button> ("NewUserButton").onClick.AddListener (HandleNewUserClicked);
			RootTransform.GetComponentNamed<Button> ("SyncUserButton").onClick.AddListener (HandleSyncUserClicked);
		}

		private void HandleNewUserClicked  ()
		{
			if (OnNewUserClicked != null)
				OnNewUserClicked ();
		}

		private void HandleSyncUserClicked  ()
		{
			if (OnSyncUserClicked != null)
				OnSyncUserClicked ();
		}
	}
}
