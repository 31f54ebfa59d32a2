/*
 * Builds and runs the profile header panel in the HUB: the picture, the name, a follow or edit
 * button and three count tabs for creations, following and followers. Initialisation loads the
 * prefab and four tint materials, then instantiates and fades in the root, waits one frame, and
 * lays out the children from the Dimensions passed in. Each activation then binds a User and sets
 * the widgets up for either the local user or someone else. Follow and unfollow requests run as
 * web-service tasks, and their results come back as global events that every listening instance
 * checks against its own User. Unfollowing needs a second tap within three seconds, timed in
 * GameLateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Contact.Tasks;
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.UI.Elements;
using Assets.Scripts.Game.UI.Controller.ProfilePictureSelection;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Engine.Game;

namespace Assets.Scripts.Game.UI.Controller.HUB.ProfileStates
{
	public class ProfileDescriptionController : AbstractHUBController
	{
		// --- CONSTS --- //

		private const string USER_FOLLOWED = "UserFollowed";
		private const string USER_UNFOLLOWED = "UserUnfollowed";

		private const string EDIT_TEXT_ID = "interface.HUB.EDIT";
		private const string FOLLOW_TEXT_ID = "interface.HUB.FOLLOW";
		private const string UNFOLLOW_TEXT_ID = "interface.HUB.UNFOLLOW";
		private const string FOLLOWS_YOU_TEXT_ID = "interface.HUB.FOLLOWS_YOU";
		private const string FOLLOWING_TEXT_ID = "interface.HUB.FOLLOWING";

		public const string TO_CREATIONS_SCREEN = "ToCreationsScreen";
		public const string TO_FOLLOWING_SCREEN = "ToFollowingScreen";
		public const string TO_FOLLOWERS_SCREEN = "ToFollowersScreen";

		/// <summary>
		/// The info box covers 90% of the panel height and is centred, so 5% is left above and 5%
		/// below.
		/// </summary>
		private const float INFO_BOX_HEIGHT_FRACTION = 0.9f;
		/// <summary>
		/// Padding is this fraction of the smaller panel side; a 800x200 panel gives 200 * 0.05 =
		/// 10.
		/// </summary>
		private const float PADDING_FRACTION = 0.05f;
		/// <summary>
		/// Seconds the red UNFOLLOW state waits for a confirming second tap before it goes back to
		/// green FOLLOWING.
		/// </summary>
		private const float TAP_TO_UNFOLLOW_DURATION = 3f;
		private const float FADE_IN_DURATION = 1f;

		// --- PRIVATE MEMBERS --- //

		private readonly AssetID profileDescAssetID = new AssetID("Prefabs/UI/HUB/ProfileDesc");
		private readonly AssetID blueMaterialID = new AssetID("Materials/UI/Tint/Blue");
		private readonly AssetID redMaterialID = new AssetID("Materials/UI/Tint/Red");
		private readonly AssetID greenMaterialID = new AssetID("Materials/UI/Tint/Green");
		private readonly AssetID lightOrangeMaterialID = new AssetID("Materials/UI/Tint/LightOrange");
		/// <summary>
		/// Read once in the constructor and used for the new-follower badge and the orange paper
		/// highlight.
		/// </summary>
		private readonly NotificationData notificationData;

		// --- PUBLIC MEMBERS --- //
		public MyStoryHUBUser User = null;

		// --- PRIVATE MEMBERS --- //
		private bool compactView;
		private Vector2 dimensions;
		private RectTransform parentTransform;
		private RectTransform infoPanel;
		private Image userProfilePic;
		private LocalisedText username;
		private Button selectProfileButton;
		private LocalisedText extraInfoText;
		private LocalisedText followOrEditButtonText;
		private Button followOrEditButton;
		private Button chooseProfilePicButton;
		private Image editProfileImage;
		/// <summary>
		/// True between the first and second tap on FOLLOWING. SetFollowed, SetUnfollowed and the
		/// timeout clear it.
		/// </summary>
		private bool tappingToUnfollow;
		private float tapToUnfollowTimer;

		/// <summary>
		/// Created only when the local user's profile is activated, and only once.
		/// </summary>
		private ProfilePictureSelectionController profilePicController;
		private UserInfoContainer creations;
		private UserInfoContainer following;
		private UserInfoContainer followers;

		private AnimationSequence fadeInSequence;

		public ProfileDescriptionController(GameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
		{
			notificationData = gameManager.Profile.NotificationData;
		}

		/// <summary>
		/// Casts initData to ProfileDescriptionControllerInitArgs, so null or any other type
		/// throws. The layout values are stored before the chain runs because InitialiseUI reads
		/// them later. The end-of-frame wait makes InitialiseUI run one frame after the root is
		/// instantiated and parented.
		/// </summary>
		public override TaskChain GetInitialisationTasks(object initData = null)
		{
			ProfileDescriptionControllerInitArgs args = (ProfileDescriptionControllerInitArgs)initData;
			parentTransform = args.Parent;
			dimensions = args.Dimensions;
			compactView = args.CompactView;

			TaskChain tc = base.GetInitialisationTasks(initData);
			tc.Add(CreateLoadAssetsTask(profileDescAssetID,
										blueMaterialID,
										redMaterialID,
										greenMaterialID,
										lightOrangeMaterialID), true);
			tc.AddFunctionCallTask(InstantiateUI, true);
			tc.Add(new WaitTillEndOfFrameTask(), true);
			tc.AddFunctionCallTask(InitialiseUI, true);

			return tc;
		}

		/// <summary>
		/// Casts activationData to ProfileDescriptionControllerActivationArgs. The
		/// picture-selection controller is initialised first, with this controller as its init
		/// data, when the profile is the local user's. ActivateUI is queued last and receives the
		/// requested destination tab.
		/// </summary>
		public override TaskChain GetActivationTasks(object activationData = null)
		{
			ProfileDescriptionControllerActivationArgs args = (ProfileDescriptionControllerActivationArgs)activationData;
			User = args.User;

			TaskChain tc = base.GetActivationTasks(activationData);
			if (User.ID == GameManager.User.ID && profilePicController == null)
			{
				// The out parameter assigns the field at once, so the null check above stops a
				// second controller from being built on later activations.
				tc.Add(this.CreateController(out profilePicController).GetInitialisationTasks(this), true);
			}
			tc.AddFunctionCallTask(() => ActivateUI(args.Destination), true, 0, "Activate User Description - " + User.Displayname);
			return tc;
		}

		// --- PRIVATE --- //

		private void InstantiateUI()
		{
			InstantiateRootElement(profileDescAssetID);
			RootTransform.SetParent(parentTransform);
			// The fade goes from 0 up to 1 over one second. Deactivate ends this sequence, so it
			// has to exist before any deactivation.
			fadeInSequence = CreateAnimationSequence(true);
			fadeInSequence.Fade(RootTransform, FADE_IN_DURATION, 0f, 1f).Play();
		}

		/// <summary>
		/// Sizes every child from the stored dimensions and the screen size, caches the component
		/// references, and registers the event listeners.
		/// </summary>
		private void InitialiseUI()
		{
			int minDimension = Mathf.Min(Screen.width, Screen.height);
			LayoutElement layoutElement = RootTransform.GetComponent<LayoutElement>();
			float minDim = Mathf.Min(dimensions.x, dimensions.y);
			float padding = minDim * PADDING_FRACTION;

			layoutElement.preferredHeight = dimensions.y;

			// Profile Pic
			RectTransform profilePicTransform = RootTransform.GetComponentNamed<RectTransform>("ProfilePic");
			// The picture is square, with its side equal to the full panel height, and it is inset
			// by padding from the left and bottom edges.
			float facewidth = dimensions.y;
			profilePicTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, padding, facewidth);
			profilePicTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, padding, facewidth);

			// Info Panel - anchored to right of face
			RectTransform infoBoxTransform = RootTransform.GetComponentNamed<RectTransform>("InfoBox");
			infoBoxTransform.offsetMin = Vector2.zero;
			infoBoxTransform.offsetMax = Vector2.zero;
			// The offsets are zeroed first, so these anchors alone make the box fill the full
			// width and the middle 90% of the height.
			infoBoxTransform.anchorMin = new Vector2(0f, (1f - INFO_BOX_HEIGHT_FRACTION) * 0.5f);
			infoBoxTransform.anchorMax = new Vector2(1f, 1f - (1f - INFO_BOX_HEIGHT_FRACTION) * 0.5f);

			// Worked case with an 800x200 panel: padding 10, so the panel starts at 20 + 200 =
			// 220. infoWidth is 800 because anchorMin.x is 0, and infoPanelWidth is 800 - 230 =
			// 570.
			float infoBoxX = padding * 2f + facewidth;
			float infoWidth = dimensions.x * (1f - infoBoxTransform.anchorMin.x);
			float infoPanelWidth = infoWidth - (infoBoxX + padding);

			// Info Panel
			infoPanel = infoBoxTransform.GetComponentNamed<RectTransform>("InfoPanel");
			infoPanel.offsetMin = new Vector2(infoBoxX, 0f);
			infoPanel.offsetMax = new Vector2(0f, 0f);
			infoPanel.anchorMin = Vector2.zero;
			infoPanel.anchorMax = Vector2.one;

			// Height is capped at 10% of the smaller screen side and at 30% of the panel height
			// (40% when compact). A 1080-wide screen and a 200-high panel give min(108, 60) = 60,
			// and the width is 4x that, 240 (3.5x when compact).
			float followButtonHeight = Mathf.Min(minDimension * 0.1f, dimensions.y * (compactView ? 0.4f : 0.3f));
			float followButtonWidth = followButtonHeight * (compactView ? 3.5f : 4f);

			// Follow/Edit button
			RectTransform followOrEditBtnTransform = infoPanel.GetComponentNamed<RectTransform>("FollowOrEditButton");
			// The compact view pins the button to the bottom edge; the full view pins it to the
			// top.
			followOrEditBtnTransform.SetInsetAndSizeFromParentEdge(compactView ? RectTransform.Edge.Bottom : RectTransform.Edge.Top, padding, followButtonHeight);
			followOrEditBtnTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, padding, followButtonWidth);
		
			// Select Profile Button
			selectProfileButton = RootTransform.GetComponentNamed<Button>("SelectProfileButton");
			selectProfileButton.gameObject.SetActive(compactView);
			RectTransform selectProfileBtnTransform = selectProfileButton.GetComponent<RectTransform>();
			// The select button fills the width to the left of the follow button and its two
			// paddings.
			float selectProfileWidth = infoWidth - (followButtonWidth + (padding * 2f));
			// In compact view it spans the full height; otherwise it covers only the upper half.
			selectProfileBtnTransform.anchorMin = new Vector2(0f, compactView ? 0f : 0.5f);
			selectProfileBtnTransform.anchorMax = new Vector2(0f, 1f);
			selectProfileBtnTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, selectProfileWidth);

			// Profile Name
			float topBarHeight = Mathf.Min(minDimension * 0.1f, dimensions.y * 0.45f);
			float profileNameWidth = infoPanelWidth - padding;

			RectTransform profileNameTrans = infoBoxTransform.GetComponentNamed<RectTransform>("ProfileName");
			profileNameTrans.anchorMin = Vector2.zero;
			// The full view limits the name's anchors to about 65% of the box width; the compact
			// view lets it span the whole box.
			if (!compactView)
				profileNameTrans.anchorMax = new Vector2(0.649f, 0);
			else
				profileNameTrans.anchorMax = Vector2.one;
			profileNameTrans.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, topBarHeight);

			// Profile Description
			RectTransform descTransform = infoBoxTransform.GetComponentNamed<RectTransform>("ExtraInfoText");
			// The description sits under the top bar and is narrowed to leave room for the follow
			// button and three paddings.
			descTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, padding, infoWidth - (followButtonWidth + (padding * 3f)));
			descTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, padding + topBarHeight, topBarHeight * 0.65f);

			// Count tabs
			creations = new UserInfoContainer(infoPanel.GetComponentNamed<RectTransform>("Creations"));
			following = new UserInfoContainer(infoPanel.GetComponentNamed<RectTransform>("Following"));
			followers = new UserInfoContainer(infoPanel.GetComponentNamed<RectTransform>("Followers"));

			// Messages
			RectTransform notificationTransform = infoPanel.GetComponentNamed<RectTransform>("Notification");
			// The badge shows when any NewFollower notification exists, whichever user is
			// displayed.
			bool hasMessages = notificationData.GetNotificationsOfType(NotificationType.NewFollower).Count > 0;
			notificationTransform.gameObject.SetActive(hasMessages);


			// References to components
			userProfilePic = RootTransform.GetComponentNamed<Image>("Pic");
			editProfileImage = userProfilePic.GetComponentNamed<Image>("EditImage");
			username = infoPanel.GetComponentNamed<LocalisedText>("ProfileName");
			extraInfoText = infoPanel.GetComponentNamed<LocalisedText>("ExtraInfoText");
			// Kept hidden here; ActivateUI decides per user whether to show it.
			extraInfoText.gameObject.SetActive(false);
			followOrEditButton = followOrEditBtnTransform.GetComponent<Button>();
			followOrEditButtonText = followOrEditButton.GetComponentNamed<LocalisedText>("Text");
			chooseProfilePicButton = profilePicTransform.GetComponent<Button>();


			(RootTransform as RectTransform).localScale = Vector3.one;

			// Registered once at initialisation. Destroy removes the two global listeners.
			AddEventListener("UserRefreshed", RefreshUserText);
			GlobalEventSystem.Get().AddEventListener(USER_FOLLOWED, SetFollowedCallback);
			GlobalEventSystem.Get().AddEventListener(USER_UNFOLLOWED, SetUnfollowedCallback);
		}

		/// <summary>
		/// Always shows the local user's sticker, read from GameManager.User and not from User, so
		/// ActivateUI calls it only for the local user.
		/// </summary>
		public void UpdateProfilePic()
		{
			userProfilePic.sprite = GameManager.ProfileStickers.GetSticker(GameManager.User.ProfilePictureID);
		}

		/// <summary>
		/// The IsActive check stops a second open while the selector is showing. The button stays
		/// disabled until the selector's Deactivated event re-enables it.
		/// </summary>
		private void ActivateProfilePictureSelectionCanvas()
		{
			if (profilePicController.IsActive == false)
			{
				chooseProfilePicButton.enabled = false;
				profilePicController.Activate();
				profilePicController.Deactivated += EnableChooseProfileButton;
			}
		}

		private void EnableChooseProfileButton(AbstractController controller)
		{
			chooseProfilePicButton.enabled = true;
		}

		/// <summary>
		/// Configures the panel for the bound User. The own-profile check runs first, and the
		/// compact-view block that follows overrides its picture-editing choices.
		/// </summary>
		public void ActivateUI(MyStoryProfileDestination destination)
		{
			int userID = User.ID;

			if (userID != GameManager.User.ID)
			{
				chooseProfilePicButton.enabled = false;

				editProfileImage.enabled = false;
				userProfilePic.sprite = GameManager.ProfileStickers.GetSticker(User.ProfileStickerID);
			}
			else
			{
				chooseProfilePicButton.enabled = true;

				editProfileImage.enabled = true;
				chooseProfilePicButton.onClick.AddListener(ActivateProfilePictureSelectionCanvas);
				UpdateProfilePic();
			}

			// Compact view never allows picture editing, even on the local user's profile.
			if (compactView)
			{
				editProfileImage.enabled = false;
				chooseProfilePicButton.enabled = false;
			}


			// Notifications are keyed by the user ID as a string, and the concatenation with an
			// empty string gives that conversion.
			bool hasNotification = notificationData.Get(NotificationType.NewFollower, "" + userID) != null;
			// Orange
			var paper = RootTransform.GetComponentNamed<Image>("Paper");
			if (hasNotification)
			{
				paper.material = GetLoadedObject(lightOrangeMaterialID) as Material;
			}

			RefreshUserText();
			// Profile Select Button
			AddButtonListener(selectProfileButton, () => BubbleEventUp("ToProfile", new MyStoryProfileControllerArgs(User, true, MyStoryProfileDestination.Default)));

			// Offline mode
			if (!isOnline && userID != GameManager.User.ID)
			{
				// Another user's profile shown offline hides all three tabs.
				creations.rectTransform.gameObject.SetActive(false);
				following.rectTransform.gameObject.SetActive(false);
				followers.rectTransform.gameObject.SetActive(false);
			}
			else
			{
				// In every other case the tabs show only outside compact view.
				creations.rectTransform.gameObject.SetActive(!compactView);
				following.rectTransform.gameObject.SetActive(!compactView);
				followers.rectTransform.gameObject.SetActive(!compactView);
			}


			// Reset on every activation so that a previous user's "follows you" line does not
			// carry over.
			extraInfoText.gameObject.SetActive(false);

			if (compactView)
			{
				// Only the compact view shows "follows you", formatted with the user's display
				// name.
				if (User.OriginalContact.FollowingUser)
				{
					extraInfoText.gameObject.SetActive(true);
					extraInfoText.SetLocalisedTextID(FOLLOWS_YOU_TEXT_ID, User.Displayname);
				}
			}
			else
			{
				AddButtonListener(creations.button, ToCreationsScreen);
				AddButtonListener(following.button, ToFollowingScreen);
				AddButtonListener(followers.button, ToFollowersScreen);

				// Default and Creations both highlight the creations tab; the other two
				// destinations each highlight their own tab.
				creations.SetActive(destination == MyStoryProfileDestination.Default || destination == MyStoryProfileDestination.Creations);
				following.SetActive(destination == MyStoryProfileDestination.Following);
				followers.SetActive(destination == MyStoryProfileDestination.Followers);
			}


			// Clears the handlers from the previous activation so the button ends up with exactly
			// one handler.
			followOrEditButton.onClick.RemoveAllListeners();
			followOrEditButton.interactable = true;
			if (userID == GameManager.User.ID)  // Display 'EDIT' button
			{
				followOrEditButtonText.SetLocalisedTextID(EDIT_TEXT_ID);
				followOrEditButton.onClick.AddListener(EditProfile);
				// For the local user the edit button is given its text and handler but then
				// hidden.
				followOrEditButton.gameObject.SetActive(false);
			}
			else  // Display 'FOLLOW' or 'UNFOLLOW'
			{
				followOrEditButton.gameObject.SetActive(true);
				// The button starts in the follow state when the local user does not follow this
				// user, and in the following state when they do.
				if (!User.OriginalContact.FollowedByUser)
				{
					SetUnfollowed();
				}
				else
				{
					SetFollowed();
				}
			}
		}

		private void EditProfile()
		{
		}

		/// <summary>
		/// The button does not change when the request is sent. Success broadcasts USER_FOLLOWED,
		/// so this panel and any other panel showing the same user switch to the following state
		/// through SetFollowedCallback. Failure puts the button back in the follow state.
		/// </summary>
		private void FollowProfile()
		{
			FollowUserTask followTask = new FollowUserTask(User.OriginalContact);
			followTask.OnResult += contact =>
			{
				GlobalEventSystem.Get().HandleEvent(new GlobalEvent(USER_FOLLOWED, contact.ID));
			};
			followTask.OnFault += o => SetUnfollowed();

			TaskChain tc = CreateHUBWebServiceTaskChain();
			tc.Add(followTask, true);
			tc.Execute();
		}

		/// <summary>
		/// ev.Data must be a boxed int, since any other type makes the cast throw. Instances that
		/// are not yet bound, whose User is null, ignore the event.
		/// </summary>
		public void SetUnfollowedCallback(GlobalEvent ev)
		{
			if (User != null && User.ID == (int)ev.Data)
			{
				SetUnfollowed();
			}
		}

		/// <summary>
		/// Puts the button in the blue FOLLOW state with FollowProfile as its only handler, and
		/// cancels any pending unfollow confirmation.
		/// </summary>
		public void SetUnfollowed()
		{
			followOrEditButton.onClick.RemoveAllListeners();
			followOrEditButtonText.SetLocalisedTextID(FOLLOW_TEXT_ID);
			followOrEditButton.onClick.AddListener(FollowProfile);
			followOrEditButton.image.material = GetLoadedObject(blueMaterialID) as Material;
			tappingToUnfollow = false;
		}

		public void SetFollowedCallback(GlobalEvent ev)
		{
			if (User != null && User.ID == (int)ev.Data)
			{
				SetFollowed();
			}
		}

		/// <summary>
		/// Puts the button in the green FOLLOWING state, where a click starts the tap-to-unfollow
		/// confirmation.
		/// </summary>
		public void SetFollowed()
		{
			followOrEditButton.onClick.RemoveAllListeners();
			followOrEditButtonText.SetLocalisedTextID(FOLLOWING_TEXT_ID);
			followOrEditButton.onClick.AddListener(TapToUnfollow);
			followOrEditButton.image.material = GetLoadedObject(greenMaterialID) as Material;
			tappingToUnfollow = false;
		}

		/// <summary>
		/// The first tap turns the button red with UNFOLLOW and starts the timer. A second tap
		/// before GameLateUpdate's three-second timeout sends the unfollow request, and a
		/// successful result reaches SetUnfollowed through the USER_UNFOLLOWED event.
		/// </summary>
		private void TapToUnfollow()
		{
			if (!tappingToUnfollow)
			{
				tappingToUnfollow = true;
				tapToUnfollowTimer = 0f;
				followOrEditButtonText.SetLocalisedTextID(UNFOLLOW_TEXT_ID);
				followOrEditButton.image.material = GetLoadedObject(redMaterialID) as Material;
			}
			else
			{
				tapToUnfollowTimer = 0f;

				TaskChain tc = CreateHUBWebServiceTaskChain();

				UnfollowUserTask followTask = new UnfollowUserTask(User.OriginalContact);
				followTask.OnResult += contact =>
				{
					GlobalEventSystem.Get().HandleEvent(new GlobalEvent(USER_UNFOLLOWED, contact.ID));
				};
				// A failed request puts the button back in the green following state.
				followTask.OnFault += o => SetFollowed();

				tc.Add(followTask, true);
				tc.Execute();
			}
		}

		/// <summary>
		/// Each tab handler highlights its own tab, dims the other two, and bubbles the matching
		/// event name up to the parent.
		/// </summary>
		private void ToCreationsScreen()
		{
			creations.SetActive(true);
			followers.SetActive(false);
			following.SetActive(false);
			BubbleEventUp(TO_CREATIONS_SCREEN);
		}

		private void ToFollowingScreen()
		{
			creations.SetActive(false);
			following.SetActive(true);
			followers.SetActive(false);
			BubbleEventUp(TO_FOLLOWING_SCREEN);
		}

		private void ToFollowersScreen()
		{
			creations.SetActive(false);
			following.SetActive(false);
			followers.SetActive(true);
			BubbleEventUp(TO_FOLLOWERS_SCREEN);
		}

		/// <summary>
		/// Reverts the red confirmation state once TAP_TO_UNFOLLOW_DURATION has passed. The
		/// RootTransform check skips this before the UI exists.
		/// </summary>
		public override void GameLateUpdate(float dt)
		{
			base.GameLateUpdate(dt);

			// If waiting for a confirming tap to unfollow, time it out
			if (RootTransform != null && tappingToUnfollow)
			{
				// At about 0.016 s per frame, roughly 188 frames reach 3 s, and the button then
				// goes back to FOLLOWING without sending any request.
				tapToUnfollowTimer += dt;
				if (tapToUnfollowTimer >= TAP_TO_UNFOLLOW_DURATION)
				{
					followOrEditButtonText.SetLocalisedTextID(FOLLOWING_TEXT_ID);
					followOrEditButton.image.material = GetLoadedObject(greenMaterialID) as Material;
					tappingToUnfollow = false;
					tapToUnfollowTimer = 0f;
				}
			}
		}

		/// <summary>
		/// Wraps one count tab, which needs children named Title and Count. SetActive only
		/// recolours the tab's text; it never hides the tab's GameObject.
		/// </summary>
		private class UserInfoContainer
		{
			public RectTransform rectTransform;
			public Button button;
			public LocalisedText title;
			public LocalisedText count;
			/// <summary>
			/// A bright colour marks the selected tab's text and a dimmer one the unselected tabs.
			/// </summary>
			readonly Color ACTIVE_TEXT_COL = new Color(0.99f, 0.965f, 0.92f, 1f);
			readonly Color INACTIVE_TEXT_COL = new Color(0.73f, 0.71f, 0.66f, 1f);

			public UserInfoContainer(RectTransform rectTransform)
			{
				this.rectTransform = rectTransform;
				button = rectTransform.GetComponent<Button>();
				title = rectTransform.GetComponentNamed<LocalisedText>("Title");
				count = rectTransform.GetComponentNamed<LocalisedText>("Count");
			}

			public void SetActive(bool active)
			{
				title.color = active ? ACTIVE_TEXT_COL : INACTIVE_TEXT_COL;
				count.color = active ? ACTIVE_TEXT_COL : INACTIVE_TEXT_COL;
			}
		}

		/// <summary>
		/// Fills the name and the three counts as format values. It needs both User and
		/// InitialiseUI's references, and it runs on activation and on the "UserRefreshed" event.
		/// </summary>
		public void RefreshUserText()
		{
			username.SetFormatValues(User.Displayname);
			creations.count.SetFormatValues(User.NumCreations);
			following.count.SetFormatValues(User.NumFollowing);
			followers.count.SetFormatValues(User.NumFollowers);
		}

		/// <summary>
		/// Removes the global listeners before base teardown, so the global event system stops
		/// calling back into this controller.
		/// </summary>
		public override void Destroy()
		{
			GlobalEventSystem.Get().RemoveEventListener(USER_FOLLOWED, SetFollowedCallback);
			GlobalEventSystem.Get().RemoveEventListener(USER_UNFOLLOWED, SetUnfollowedCallback);

			base.Destroy();
		}

		public override void Deactivate()
		{
			fadeInSequence.End();

			base.Deactivate();
		}
	}
}
