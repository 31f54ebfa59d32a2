/*
 * Collects the asset paths of the game's canvas prefabs in one place as static readonly AssetIDs.
 * Each is built once, when the class is first used. Most are the shared canvas folder followed by
 * a prefab name. A few come from separate folders such as "BPM/UI/" or "Prefabs/UI/HUB/", or from
 * subfolders for quizzes and the play module. The last entries are bare name strings rather than
 * AssetIDs. Several member names differ from the prefab names they point to, so search for a
 * prefab by the string in its path, not by the member name.
 */
using Assets.Scripts.Engine.Assets;
using UnityEngine;

namespace Assets.Scripts.Game.UI
{

    /// <summary>
    /// A collection of AssetIDs for most of the Canvases in the main game
    /// </summary>
    public static class UICanvasNames
    {
        /// <summary>
        /// Names are appended with no separator, so the trailing slash is needed to give paths such
        /// as "Prefabs/UI/Canvas/LoadingCanvas".
        /// </summary>
        private const string CANVAS_PREFAB_FOLDER = "Prefabs/UI/Canvas/";
        /// <summary>
        /// A subfolder of the canvas folder. Within this class only CutsceneCanvas is built from
        /// it.
        /// </summary>
        private const string PLAY_MODULE_CANVAS_PREFAB_FOLDER = "Prefabs/UI/Canvas/PlayModule/";

        /// Loading Screens
        /// -------------------------------

        public static readonly AssetID ValtevoTooltipsScreen = new AssetID(CANVAS_PREFAB_FOLDER + "ValtevoTooltipsCanvas");
        /// <summary>
        /// Resolves to "Prefabs/UI/Canvas/LoadingCanvas".
        /// </summary>
        public static readonly AssetID LoadingScreen = new AssetID(CANVAS_PREFAB_FOLDER + "LoadingCanvas");
        /// <summary>
        /// The prefab name is spelled "BpmLoadingCanvas", with a different capitalisation from the
        /// member name.
        /// </summary>
        public static readonly AssetID BPMLoadingScreen = new AssetID(CANVAS_PREFAB_FOLDER + "BpmLoadingCanvas");


        /// Play Module
        /// -------------------------------

        public static readonly AssetID PlayHud = new AssetID("BPM/UI/BPMGameHUD");
        /// <summary>
        /// These three, like PlayHud above, use literal paths under "BPM/UI/" and are not built
        /// from the folder constants.
        /// </summary>
        public static readonly AssetID BPMPauseCanvas = new AssetID("BPM/UI/BPMPauseMenuCanvas");
        public static readonly AssetID BPMCompleteCanvas = new AssetID("BPM/UI/BPMCompleteCanvas");
        /// <summary>
        /// The prefab is "BpmProgressPopup", which has no "Canvas" suffix, unlike the member name.
        /// </summary>
        public static readonly AssetID BPMProgressPopupCanvas = new AssetID("BPM/UI/BpmProgressPopup");

        /// Main Menus
        /// -------------------------------

        public static readonly AssetID TestScreen = new AssetID(CANVAS_PREFAB_FOLDER + "TestCanvas");
        public static readonly AssetID NpcInteraction = new AssetID(CANVAS_PREFAB_FOLDER + "NpcInteractionCanvas");
        /// <summary>
        /// Members ending in "Screen" here still point to prefabs ending in "Canvas", such as
        /// "UserSelectionScreenCanvas" and "RegistrationScreenCanvas".
        /// </summary>
        public static readonly AssetID UserSelectionScreen = new AssetID(CANVAS_PREFAB_FOLDER + "UserSelectionScreenCanvas");
        public static readonly AssetID RegistrationScreen = new AssetID(CANVAS_PREFAB_FOLDER + "RegistrationScreenCanvas");
        public static readonly AssetID ValtevoHudCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "ValtevoHudCanvas");

        /// <summary>
        /// The member drops the "Canvas" suffix, but the prefab is "NotificationPanelCanvas".
        /// </summary>
        public static readonly AssetID NotificationPanel = new AssetID(CANVAS_PREFAB_FOLDER + "NotificationPanelCanvas");

        public static readonly AssetID MyStoryHUB = new AssetID(CANVAS_PREFAB_FOLDER + "MyStoryHUBCanvas");
        /// <summary>
        /// The member CurrencyBar loads the prefab named "BlueCurrencyBar".
        /// </summary>
        public static readonly AssetID CurrencyBar = new AssetID(CANVAS_PREFAB_FOLDER + "BlueCurrencyBar");
        
        public static readonly AssetID RecordAudioCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "RecordAudioCanvas");
        public static readonly AssetID PrayerViewCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "PrayerViewCanvas");

        public static readonly AssetID QuizCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "QuizCanvas");

        public static readonly AssetID SettingsCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "SettingsCanvas");

        public static readonly AssetID VideoControlCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "VideoControlCanvas");
        public static readonly AssetID SyncUserCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "SyncUserCanvas");

        public static readonly AssetID DebugMenuCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "DebugMenuCanvas");

        public static readonly AssetID GenericPopup = new AssetID(CANVAS_PREFAB_FOLDER + "GenericPopupCanvas");

        public static readonly AssetID PrayerPreviewCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "PrayerPreviewCanvas");

        public static readonly AssetID PopupNotificationCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "PopupNotificationCanvas");

        public static readonly AssetID ReleaseInfoCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "ReleaseInfoCanvas");
        public static readonly AssetID RewardsCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "RewardsCanvas");

        /// <summary>
        /// The quiz assets add a "Quiz/" subfolder, giving paths such as
        /// "Prefabs/UI/Canvas/Quiz/QuizTypeSelectorCanvas".
        /// </summary>
        public static readonly AssetID QuizTypeSelectorCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "Quiz/QuizTypeSelectorCanvas");
        public static readonly AssetID QuizSelectorCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "Quiz/QuizSelectorCanvas");
        
        /// <summary>
        /// These four are named with a "Prefab" suffix instead of "Canvas", but they use the same
        /// AssetID type and Quiz subfolder.
        /// </summary>
        public static readonly AssetID AvailableQuizInfoPrefab = new AssetID(CANVAS_PREFAB_FOLDER + "Quiz/AvailableQuizInfoPrefab");
        public static readonly AssetID NewQuizInfoPrefab = new AssetID(CANVAS_PREFAB_FOLDER + "Quiz/NewQuizInfoPrefab");
        public static readonly AssetID UnavailableQuizInfoPrefab = new AssetID(CANVAS_PREFAB_FOLDER + "Quiz/UnavailableQuizInfoPrefab");
        public static readonly AssetID QuizPagePrefab = new AssetID(CANVAS_PREFAB_FOLDER + "Quiz/QuizPagePrefab");
        public static readonly AssetID QuizSelectedCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "Quiz/QuizSelectedCanvas");

        /// <summary>
        /// The member StoryResponseStandaloneCanvas loads the prefab "StoryResponseCanvas".
        /// </summary>
        public static readonly AssetID StoryResponseStandaloneCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "StoryResponseCanvas");
        /// <summary>
        /// A literal path under "Prefabs/UI/HUB/" that ends in "StoryResponseBox", outside the
        /// canvas folder.
        /// </summary>
        public static readonly AssetID StoryResponseFeedCanvas = new AssetID("Prefabs/UI/HUB/StoryResponseBox");

        public static readonly AssetID CameraFeedbackCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "CameraFeedbackCanvas");

        public static readonly AssetID QuitPopupCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "QuitPopupCanvas");

        public static readonly AssetID ContentSelectorIconsCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "ContentSelectorIconsCanvas");

        public static readonly AssetID DimmerCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "DimmerCanvas");
        public static readonly AssetID PointyArrowCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "PointyArrowCanvas");

		/// <summary>
		/// This prefab sits directly in the canvas folder, not in the PlayModule subfolder.
		/// </summary>
		public static readonly AssetID BiblePlayModuleLauncher = new AssetID(CANVAS_PREFAB_FOLDER + "BiblePlayModuleLauncher");
        public static readonly AssetID FactualQuizLauncherCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "FactualQuizLauncherCanvas");
        public static readonly AssetID ProfileQuizLauncherCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "ProfileQuizLauncherCanvas");
        public static readonly AssetID QuestCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "QuestCanvas");

        public static readonly AssetID EmptyCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "EmptyCanvas");

        public static readonly AssetID ValtevoMapCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "ValtevoMapCanvas");

        public static readonly AssetID SelectProfilePictureCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "SelectProfilePictureCanvas");
        /// <summary>
        /// SelectProfilePictureCanvas here and ProfilePicSelectionCanvas further down are separate
        /// prefab paths, not two names for one asset.
        /// </summary>
        public static readonly AssetID SelectAvatarCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "SelectAvatarCanvas");

        public static readonly AssetID TimelineCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "TimelineCanvas");

        public static readonly AssetID VideoSelectorCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "VideoSelectorCanvas");

        public static readonly AssetID FirebugCollectionTutorialCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "FirebugCollectionTutorialCanvas");

		public static readonly AssetID QuestTimerCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "QuestTimerCanvas");

        /// <summary>
        /// The member TimelinePromptsCanvas loads the prefab "PromptCanvas".
        /// </summary>
        public static readonly AssetID TimelinePromptsCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "PromptCanvas");

        public static readonly AssetID DarknessOverlayCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "DarknessOverlayCanvas");

        public static readonly AssetID DailyQuestionCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "DailyQuestionCanvas");

        public static readonly AssetID CheatMenuAccessorCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "CheatMenuAccessorCanvas");

        public static readonly AssetID ProfileCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "ProfileCanvas");

        public static readonly AssetID CharacterCustomizationCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "CharacterCustomizationCanvas");

        public static readonly AssetID ProfileSummaryCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "ProfileSummaryCanvas");

        public static readonly AssetID RankedUpCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "RankedUpCanvas");

        /// <summary>
        /// Resolves to "Prefabs/UI/Canvas/PlayModule/CutsceneCanvas".
        /// </summary>
        public static readonly AssetID CutsceneCanvas = new AssetID(PLAY_MODULE_CANVAS_PREFAB_FOLDER + "CutsceneCanvas");

        public static readonly AssetID HorizontalContentSelectorCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "HorizontalContentSelectorCanvas");

        public static readonly AssetID ProfilePicSelectionCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "ProfilePicSelectionCanvas");

        /// <summary>
        /// The prefab is "NarrativeIntroScreen", with no "Canvas" suffix.
        /// </summary>
        public static readonly AssetID NarrativeIntroScreen = new AssetID(CANVAS_PREFAB_FOLDER + "NarrativeIntroScreen");

        public static readonly AssetID HudTutorialCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "HudTutorialCanvas");

        public static readonly AssetID TimelineTutorialCanvas = new AssetID(CANVAS_PREFAB_FOLDER + "TimelineTutorialCanvas");

        /// <summary>
        /// This and the four below are plain strings holding a bare name with no folder. They
        /// cannot be passed where an AssetID is expected.
        /// </summary>
        public static readonly string CommunityFeedCanvas = "CommunityFeedCanvas";
        public static readonly string MyStoryProfileCanvas = "MyStoryProfileCanvas";
        /// <summary>
        /// The member FindUserScreen holds the string "FindUserCanvas".
        /// </summary>
        public static readonly string FindUserScreen = "FindUserCanvas";
        public static readonly string PrayerCreationToolCanvas = "PrayerCreationToolCanvas";
        public static readonly string NewPostCanvas = "NewPostCanvas";
    }
}
