/*
 * Shows a user's profile as a header card at the top of a scroll view, with one of three content
 * states below it: creations, following or followers. Events or the requested destination switch
 * between these states. Activation stores the user from its MyStoryProfileControllerArgs and
 * downloads that user's details and contacts again only when the user changed, a refresh is forced
 * or the counts were never pulled. Every contact pull ends by sending USER_REFRESHED down to the
 * child controllers. Each switch helper starts the chosen state at once and deactivates the other
 * two through the chain it returns.
 */
using UnityEngine;
using UnityEngine.UI;

using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Utils;


using Assets.Scripts.Engine.User.Task;
using Assets.Scripts.Engine.Contact.Tasks;

using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Profile.Tasks;

using Assets.Scripts.Game.UI.Controller.HUB.ProfileStates;
using Assets.Scripts.Game.UI.Elements;

using Assets.Scripts.Engine.Contact;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Engine.Web;

namespace Assets.Scripts.Game.UI.Controller.HUB {
    public class MyStoryProfileControllerArgs {
        public MyStoryProfileControllerArgs(MyStoryHUBUser user, bool forceRefresh, 
            MyStoryProfileDestination destination = MyStoryProfileDestination.Default) {

            this.User = user;
            this.ForceRefresh = forceRefresh;
            this.Destination = destination;
        }

        /// <summary>
        /// The user to show; its HUBInfoPulled flag also helps decide whether activation downloads
        /// it again.
        /// </summary>
        public MyStoryHUBUser User { get; private set; }
        public bool ForceRefresh { get; private set; }
        public MyStoryProfileDestination Destination { get; private set; }
    }
    
	public class MyStoryProfileController : AbstractMainHUBController {
		public const string USER_REFRESHED = "UserRefreshed";

		private const float PROFILE_DESC_HEIGHT_FRACTION = 0.225f;
		private const float PADDING_FRACTION = 0.05f;
        
        /// <summary>
        /// Null until the first activation; compared with each new activation's user to detect a
        /// change.
        /// </summary>
        private MyStoryHUBUser user;
		
		private ProfileCreationsState profileCreationsState;
		private ProfileFollowingState profileFollowingState;
		private ProfileFollowersState profileFollowersState;

		private ProfileDescriptionController profileDescriptionController;

		private VerticalLayoutGroup verticalList;

		private CubeProfile profile;

		private readonly AssetID profileDescAssetID = new AssetID("Prefabs/UI/HUB/ProfileDesc");

		public MyStoryProfileController(AbstractGameManager gameManager, AbstractController parent) :
			base(gameManager, parent, false) {

			this.user = null;

			GameManager gm = (GameManager)gameManager;
			this.profile = gm.Profile;

			// All four child controllers are created here. GetInitialisationTasks then initialises
			// them in order: header first, then the three states.
			this.CreateController<ProfileCreationsState>(out this.profileCreationsState);
			this.CreateController<ProfileFollowingState>(out this.profileFollowingState);
			this.CreateController<ProfileFollowersState>(out this.profileFollowersState);

			this.CreateController<ProfileDescriptionController>(out this.profileDescriptionController);
		}

		protected override string ScreenElementName {
			get {
				return UICanvasNames.MyStoryProfileCanvas;
			}
		}
        
		public override TaskChain GetInitialisationTasks(object initData = null) {
			TaskChain taskChain = base.GetInitialisationTasks(initData);
            
			taskChain.Add(CreateLoadAssetsTask(new AssetID[] {
				this.profileDescAssetID
			}));

			taskChain.AddFunctionCallTask(InitialiseUI, true);
			
			taskChain.AddTaskDelegate(() => {
				// The header is 22.5% of the shorter screen side, e.g. 225 on a 1000x1600 screen.
				int shortestScreenSide = Mathf.Min(Screen.height, Screen.width);

				float profileDescriptionControllerHeight = shortestScreenSide * PROFILE_DESC_HEIGHT_FRACTION;
				// Fixed width, whatever the screen size; only the height scales.
				float profileDescriptionWidth = 800f;

				return this.profileDescriptionController.GetInitialisationTasks(
					new ProfileDescriptionControllerInitArgs(this.scrollRect.content,
					new Vector2(profileDescriptionWidth, profileDescriptionControllerHeight), false));
            });

			// All three states are initialised on the same scroll rect and share it.
			taskChain.AddTaskDelegate(() => {
				return this.profileCreationsState.GetInitialisationTasks(
					new AbstractProfileScreenStateInitArgs(this.scrollRect));
			});

			taskChain.AddTaskDelegate(() => {
				return this.profileFollowingState.GetInitialisationTasks(
					new AbstractProfileScreenStateInitArgs(this.scrollRect));
			});

			taskChain.AddTaskDelegate(() => {
				return this.profileFollowersState.GetInitialisationTasks(
					new AbstractProfileScreenStateInitArgs(this.scrollRect));
			});

			return taskChain;
		}

		public override TaskChain GetActivationTasks(object activationData = null) {
            // Callers must pass a MyStoryProfileControllerArgs; the cast fails on any other type,
            // and null would fail at castArgs.User.
            MyStoryProfileControllerArgs castArgs = (MyStoryProfileControllerArgs)activationData;

            // For example, reopening the same user with no forced refresh and counts already
            // pulled skips the download.
            bool refreshUser = this.user == null || castArgs.User.ID != this.user.ID
                || castArgs.ForceRefresh || !castArgs.User.HUBInfoPulled;

            // Stored before the chain is built so that every delegate below reads the new user.
            this.user = castArgs.User;
            
			TaskChain taskChain = base.GetActivationTasks(activationData);

			taskChain.AddFunctionCallTask(() => {
				VerticalLayoutGroup layoutGroup = this.scrollRect.GetFirstInChildren<VerticalLayoutGroup>();

				// Top padding is 4% of screen height, e.g. 64 on a 1600 px tall screen.
				layoutGroup.padding.top = (int)(Screen.height * 0.04f);
			}, true);

			taskChain.AddTaskDelegate(() => {
				return this.profileDescriptionController.GetActivationTasks(
					new ProfileDescriptionControllerActivationArgs(this.user, castArgs.Destination));
            });

			if (refreshUser) {
				taskChain.Add(this.PullUserContactsTasks(), false);
			}

			// Creations and any value not listed fall through to the creations state.
			switch(castArgs.Destination) {
			case MyStoryProfileDestination.Followers: {
				taskChain.AddFunctionCallTask(() => {
					this.ToFollowersScreenTasks().Execute();

				}, true);
				break;
			}
			case MyStoryProfileDestination.Following: {
				taskChain.AddFunctionCallTask(() => {
					this.ToFollowingScreenTasks().Execute();

				}, true);
				break;
			}
			case MyStoryProfileDestination.Creations:
			default: {
				taskChain.AddFunctionCallTask(() => {
					this.ToCreationsScreenTasks(castArgs.ForceRefresh).Execute();

				}, true);
				break;
			}
			}

			taskChain.AddFunctionCallTask(GALogScreenLoaded);

            return taskChain;
		}

		private void InitialiseUI() {
			AddEventListener("ToCreationsScreen", () => {
				this.ToCreationsScreenTasks(true).Execute();
			});

			AddEventListener("ToFollowersScreen", () => {
				this.ToFollowersScreenTasks().Execute();
			});

			AddEventListener("ToFollowingScreen", () => {
				this.ToFollowingScreenTasks().Execute();
			});

			AddEventListener(REFRESH_REQUEST, () => {
				this.PullUserContactsTasks().Execute();
			});
		}

        /// <summary>
        /// Builds the refresh chain for the current user. Online, it fetches the user and then
        /// their followers and following in parallel. Offline, if this is the signed-in user,
        /// counts come from local profile data. Offline for anyone else, only the refresh event is
        /// sent.
        /// </summary>
        private TaskChain PullUserContactsTasks() {
			TaskChain taskChain = this.CreateHUBWebServiceTaskChain();

			if(this.isOnline) {
				// Runs before the parallel contact fetches, so the user is fetched first.
				taskChain.AddTaskDelegate(() => {
					return new GetHUBUserTask(this.user);
				}, false);

				ParallelTaskChain parallelChain = new ParallelTaskChain();

				parallelChain.AddTaskDelegate(() => {
					return new GetFollowersTask(this.user.ID, this.user.ContactList);
				}, false);

				parallelChain.AddTaskDelegate(() => {
					return new GetFollowingContactsTask(this.user.ID, this.user.ContactList);
				}, false);

				taskChain.Add(parallelChain);
			} else if(user.ID == AppSession.User.ID) {
				// These counts are taken immediately while the chain is built, not when it runs.
				int creationsNum = this.profile.HUBCreations.Creations.Count;
				int followingNum = this.user.ContactList.Following.Count;
				int followersNum = this.user.ContactList.Followers.Count;

				this.user.SetCounts(creationsNum, followingNum, followersNum);
			}

			taskChain.AddFunctionCallTask(() => {
				// Sent in every branch so children update, even when nothing was downloaded.
				this.BubbleEventDown(USER_REFRESHED);
			});

			return taskChain;
		}

		/// <summary>
		/// When creations is already active the returned chain is empty. Otherwise the creations
		/// activation starts at once, and the other two states are deactivated only when the caller
		/// executes the returned chain.
		/// </summary>
		private TaskChain ToCreationsScreenTasks(bool forceRefresh) {
			TaskChain taskChain = new TaskChain(null, true, true); 

			if(!this.profileCreationsState.IsActive) {
				taskChain.AddFunctionCallTask(this.profileFollowingState.Deactivate);
				taskChain.AddFunctionCallTask(this.profileFollowersState.Deactivate);
 
				AbstractProfileScreenStateActivateArgs activationArgs = 
					new AbstractProfileScreenStateActivateArgs(this.user);

				this.profileCreationsState.GetActivationTasks(activationArgs).Execute();
			}

			return taskChain;
		}

		/// <summary>
		/// Same pattern as ToCreationsScreenTasks, with following as the target state.
		/// </summary>
		private TaskChain ToFollowingScreenTasks() {
			TaskChain taskChain = new TaskChain(null, true, true); 

			if(!this.profileFollowingState.IsActive) {
				taskChain.AddFunctionCallTask(this.profileCreationsState.Deactivate);
				taskChain.AddFunctionCallTask(this.profileFollowersState.Deactivate);
 
				AbstractProfileScreenStateActivateArgs activationArgs = 
					new AbstractProfileScreenStateActivateArgs(this.user);

				this.profileFollowingState.GetActivationTasks(activationArgs).Execute();
			}
			
			return taskChain;
		}

		/// <summary>
		/// Same pattern as ToCreationsScreenTasks, with followers as the target state.
		/// </summary>
		private TaskChain ToFollowersScreenTasks() {
			TaskChain taskChain = new TaskChain(null, true, true); 

			if(!this.profileFollowersState.IsActive) {
				taskChain.AddFunctionCallTask(this.profileCreationsState.Deactivate);
				taskChain.AddFunctionCallTask(this.profileFollowingState.Deactivate);
 
				AbstractProfileScreenStateActivateArgs activationArgs = 
					new AbstractProfileScreenStateActivateArgs(this.user);

				this.profileFollowersState.GetActivationTasks(activationArgs).Execute();
			}
			
			return taskChain;
		}
	}
}
