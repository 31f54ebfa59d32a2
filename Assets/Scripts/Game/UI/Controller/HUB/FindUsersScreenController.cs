/*
 * Builds a screen of suggested users in three titled sections (popular, most active, most liked),
 * each a two-column grid of at most four profile cards. A refresh clears the scroll content and
 * runs three downloads in parallel, each filling its own contact list. It then builds one section
 * per list, and each card is driven by its own ProfileDescriptionController. The isPopulating flag
 * keeps a second refresh from starting while one runs. hasAllUsers marks a finished build, so
 * later activations only reactivate the existing cards instead of downloading again. A fault shows
 * a no-content message instead.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Contact;
using Assets.Scripts.Engine.Contact.Tasks;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Game.UI.Controller.HUB.ProfileStates;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUB {
	public class FindUsersScreenController : AbstractMainHUBController {
		private const string POPULAR_TITLE_ID = "interface.HUB.POPULAR_USERS";
		private const string ACTIVE_TITLE_ID = "interface.HUB.ACTIVE_USERS";
		private const string LIKED_TITLE_ID = "interface.HUB.LIKED_USERS";

		/// <summary>
		/// Upper bound on cards per section; shorter lists show fewer cards, and an empty list
		/// leaves only the title and an empty grid.
		/// </summary>
		private const int MAX_USERS_PER_SECTION = 4;

		/// <summary>
		/// All three sizes are fractions of Screen.height; on a 1000 px tall screen the title is
		/// 75, a card 150 and a border 30.
		/// </summary>
		private const float TITLE_TEXT_HEIGHT_FRACTION = 0.075f;
		private const float USER_PROFILE_HEIGHT_FRACTION = 0.15f;
		private const float BORDER_SIZE_FRACTION = 0.03f;

		/// <summary>
		/// Set only when the whole populate chain completes and cleared at the start of each
		/// populate, so a failed or aborted download makes the next activation download again.
		/// </summary>
		private bool hasAllUsers = false;

		/// <summary>
		/// Guards against overlapping populates; it must be reset on success, fault and abort, or
		/// no refresh could ever run again.
		/// </summary>
		private bool isPopulating = false;

		private List<Contact> popularUsers;
		private List<Contact> likedUsers;
		private List<Contact> activeUsers;

		/// <summary>
		/// Cards of all three sections together; they are destroyed at the start of the next
		/// populate.
		/// </summary>
		private List<ProfileDescriptionController> profileDescControllers;

		private readonly AssetID suggestedUsersTitleAssetID = new AssetID("Prefabs/UI/HUB/TitleBar");
		
		public FindUsersScreenController(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent, false) {
			this.popularUsers = new List<Contact>();
			this.likedUsers = new List<Contact>();
			this.activeUsers = new List<Contact>();

			this.profileDescControllers = new List<ProfileDescriptionController>();
		}

		protected override string ScreenElementName {
			get {
				return UICanvasNames.FindUserScreen;
			}
		}

		public override TaskChain GetInitialisationTasks(object initData = null) {
			TaskChain taskChain = base.GetInitialisationTasks(initData);

			taskChain.Add(CreateLoadAssetsTask(new AssetID[] {
				suggestedUsersTitleAssetID
			}));

			taskChain.AddFunctionCallTask(InitialiseUI, true);

			return taskChain;
		}

		public override TaskChain GetActivationTasks(object activationData = null) {
			TaskChain taskChain = base.GetActivationTasks(activationData);

			// First activation, or any activation after a failed populate, downloads; otherwise
			// the existing cards are reactivated with the users they already hold.
			if(!this.hasAllUsers) {
				taskChain.AddFunctionCallTask(PopulateSuggestedUsers);
			} else {
				for (int i = 0; i < this.profileDescControllers.Count; i++) {
					var controller = this.profileDescControllers[i];

					var profileDescControllerActivationArgs = new ProfileDescriptionControllerActivationArgs(
						controller.User, MyStoryProfileDestination.Default);

					// Activate is called directly while the chain is being built, not as one of
					// its steps.
					controller.Activate(activationData: profileDescControllerActivationArgs);
				}
			}
			
			taskChain.AddFunctionCallTask(GALogScreenLoaded);

			return taskChain;
		}

		private void InitialiseUI() {
			// Registered once during initialisation, so each refresh request reruns the whole
			// download and rebuild.
			AddEventListener(REFRESH_REQUEST, PopulateSuggestedUsers);
		}
		
		private void PopulateSuggestedUsers() {
			if(this.isPopulating) {
				return;
			}

			this.isPopulating = true;

			this.hasAllUsers = false;

			// Old cards are destroyed before the chain starts, so they are gone even if the
			// download later fails.
			this.profileDescControllers.ForEach(c => c.Destroy());
			this.profileDescControllers.Clear();

			TaskChain taskChain = this.CreateHUBWebServiceTaskChain();

			// ClearScreen runs as the first step so the three lists are emptied before the
			// download results are appended; without it, results from earlier refreshes would pile
			// up.
			taskChain.AddFunctionCallTask(ClearScreen);

			GetMostPopularUsersTask popularUsersTask = new GetMostPopularUsersTask();
            GetMostActiveUsersTask activeUsersTask = new GetMostActiveUsersTask();
			GetMostLikedUsersTask likedUsersTask = new GetMostLikedUsersTask();

			ParallelTaskChain parallelTaskChain = new ParallelTaskChain();

			// Each handler appends into its own list, so the three parallel tasks never share a
			// list.
			popularUsersTask.OnResult += (List<Contact> contacts) => {
				this.popularUsers.AddRange(contacts);
			};

			activeUsersTask.OnResult += (List<Contact> contacts) => {
				this.activeUsers.AddRange(contacts);
			};

			likedUsersTask.OnResult += (List<Contact> contacts) => {
				this.likedUsers.AddRange(contacts);
			};

			parallelTaskChain.Add(popularUsersTask);
			parallelTaskChain.Add(activeUsersTask);
			parallelTaskChain.Add(likedUsersTask);

			taskChain.Add(parallelTaskChain);

			// Wrapped in delegates so each section is built from its list once the parallel
			// downloads have run; the sections are appended to the content in this order, popular
			// first.
			taskChain.AddTaskDelegate(() => { return this.SetupSuggestedUsersTasks(this.popularUsers, POPULAR_TITLE_ID); });
			taskChain.AddTaskDelegate(() => { return this.SetupSuggestedUsersTasks(this.activeUsers, ACTIVE_TITLE_ID); });
			taskChain.AddTaskDelegate(() => { return this.SetupSuggestedUsersTasks(this.likedUsers, LIKED_TITLE_ID); });

			// Fault shows the failure message and releases the guard; abort only releases the
			// guard.
			taskChain.OnFault += this.OnUserDownloadFailed;
			taskChain.OnFault += (obj) => { this.isPopulating = false; };
			taskChain.OnAbort += (obj) => { this.isPopulating = false; };
			
			taskChain.Execute(() => {
				// Reached only when every step succeeded.
				this.hasAllUsers = true;
				this.isPopulating = false;
			});
		}
		
		/// <summary>
		/// Appends a title bar and a two-column grid to the scroll content and returns a chain that
		/// initialises and activates one card per user. The cards are parented to the grid and
		/// sized to its cell.
		/// </summary>
		private ITask SetupSuggestedUsersTasks(List<Contact> users, string localisationTitleID) {
			VerticalLayoutGroup layoutGroup = this.scrollRect.content.GetComponent<VerticalLayoutGroup>();
			layoutGroup.spacing = Screen.height * BORDER_SIZE_FRACTION;

			// Width available inside the layout's left and right padding, used for both the title
			// and the grid.
			float contentWidth = this.scrollRect.content.rect.width - (layoutGroup.padding.left + layoutGroup.padding.right);

			GameObject textObject = InstantiatePrefab(this.suggestedUsersTitleAssetID, this.scrollRect.content, false);
			LayoutElement textObjectLayoutEement = textObject.GetComponent<LayoutElement>();

			textObjectLayoutEement.preferredWidth = contentWidth;
			textObjectLayoutEement.preferredHeight = Screen.height * TITLE_TEXT_HEIGHT_FRACTION;

			LocalisedText title = textObject.GetFirstInChildren<LocalisedText>();
			title.SetLocalisedTextID(localisationTitleID);

			GameObject suggestedUsersGridObject = new GameObject("SuggestedUsersGrid", typeof(GridLayoutGroup));
			suggestedUsersGridObject.transform.SetParent(this.scrollRect.content);

			GridLayoutGroup gridLayout = suggestedUsersGridObject.GetComponent<GridLayoutGroup>();

			int borderSize = Mathf.CeilToInt(BORDER_SIZE_FRACTION * Screen.height);

			gridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
			gridLayout.constraintCount = 2;
			// Three borders are taken from the width: left padding, right padding and the gap
			// between the columns. With a content width of 900 and a screen height of 1000, the
			// border is ceil(30) = 30 and each cell is (900 - 90) * 0.5 = 405 wide and 150 tall.
			gridLayout.cellSize = new Vector2((contentWidth - borderSize * 3f) * 0.5f, USER_PROFILE_HEIGHT_FRACTION * Screen.height);
			gridLayout.padding.left = borderSize;
			gridLayout.padding.right = borderSize;
			gridLayout.spacing = new Vector2(borderSize, borderSize);

			TaskChain taskChain = new TaskChain(null, true, false);
			
			// Takes at most the first four users in list order.
			for(int i = 0; i < Math.Min(MAX_USERS_PER_SECTION, users.Count); i++) {
				Contact user = users[i];

				var profileDescriptionController = CreateController<ProfileDescriptionController>();

				this.profileDescControllers.Add(profileDescriptionController);

				var profileDescControllerInitArgs = new ProfileDescriptionControllerInitArgs(
					gridLayout.GetComponent<RectTransform>(),
					gridLayout.cellSize,
					true);

				var profileDescControllerActivationArgs = new ProfileDescriptionControllerActivationArgs(
					new MyStoryHUBUser(user), MyStoryProfileDestination.Default);

				TaskChain controllerInitialiseAndActivateTask = profileDescriptionController.GetInitialiseAndActivateTasks(
					profileDescControllerInitArgs, profileDescControllerActivationArgs);

				taskChain.Add(controllerInitialiseAndActivateTask);
			}

			return taskChain;
		}

		private void ClearScreen() {
			this.DestroyNoContentObject(); 

			// Object.Destroy only takes effect at the end of the frame, so childCount stays fixed
			// during the loop and the index reaches every child.
			for (int i = 0; i < this.scrollRect.content.childCount; i++) {
				UnityEngine.Object.Destroy(this.scrollRect.content.GetChild(i).gameObject);
			}

			this.popularUsers.Clear();
			this.activeUsers.Clear();
			this.likedUsers.Clear();

			foreach(var profileDescController in this.profileDescControllers) {
				this.DestroyChildController(profileDescController);
			}

			this.profileDescControllers.Clear();
		}

		private void OnUserDownloadFailed(object obj) {
			// Picks the message by connectivity: offline shows the no-internet text, online shows
			// the failed-to-find text.
			string noContentTextID = WebConnectivityUtility.Instance.IsOnline ? "interface.HUB.FAILED_TO_FIND_USERS" : "interface.HUB.NO_INTERNET";

			CreateNoContentTextTasks(this.scrollRect.content, noContentTextID).Execute();
		}
	}
}
