/*
 * Drives a slide-out HUD panel that shows one summary row per notification type, built from the
 * player's unacknowledged notifications. Initialisation loads the canvas, sounds, colour materials
 * and icons, and then SetupUI instantiates the panel and pushes its container off-screen.
 * Activation merges the stored notifications per type through the mergers, builds the rows, and
 * subscribes to added and removed events so that only the affected type's row is rebuilt when its
 * notifications change. The mergedNotifications and notificationElements dictionaries are shared
 * state kept in step: one merged notification per type, and one instantiated row per merged
 * notification. Clicking the expand button toggles the slide and marks every notification as seen
 * in the panel, while clicking a row moves the game to a state chosen by the notification's type.
 */
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.UI.Controller.HUD.Utils;
using Assets.Scripts.Game.Audio;
using Assets.Scripts.Game.States.Register;
using Assets.Scripts.Game.States.Spire;
using Assets.Scripts.Game.States.MyStoryHUB;
using Assets.Scripts.Game.States.Video;
using Assets.Scripts.Game.WorldDefinition;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Game.UI.Controller.Rewards;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;
using Assets.Scripts.Game.States.DistrictMap;

namespace Assets.Scripts.Game.UI.Controller.HUD
{
    public class NotificationPanelController : AbstractCanvasController
    {
        /// <summary>
        /// The canvas sort order of this panel when it is opened.
        /// </summary>
        private const int NOTIFICATION_PANEL_CANVAS_SORT_ORDER = 1;

        /// <summary>
        /// The amount of time that it takes for the panel to expand or contract.
        /// </summary>
        private const float NOTIFICATION_PANEL_EXPAND_TIME = 0.2f;

        /// <summary>
        /// The maximum number of notifications that can be visible at once.
        /// </summary>
        private const int MAX_TOTAL_NOTIFICATIONS = 6;

        /// <summary>
        /// The amount of time that it takes for the background blocker to fade in and out
        /// </summary>
        private const float BACKGROUND_FADE_DURATION = 0.25f;

        /// <summary>
        /// Inspector references to the panel's parts, read from the root object in SetupUI; it is
        /// null until SetupUI has run, so every method that uses it must run after initialisation.
        /// </summary>
        private NotificationPanelElements elements;

        /// <summary>
        /// The amount the slider will move to open/close
        /// </summary>
        private float notifcationPanelWidth;

        /// <summary>
        /// Whether the panel is open or closed
        /// </summary>
        private bool notificationsOut;

        /// <summary>
        /// Instantiated row for each merged notification currently shown, keyed by the merged
        /// object rather than by the stored notifications it summarises.
        /// </summary>
        Dictionary<Notification, GameObject> notificationElements;
        /// <summary>
        /// Stored notifications from the profile: the source that merges are rebuilt from, and the
        /// sender of the added and removed events.
        /// </summary>
        NotificationData notificationData;
        /// <summary>
        /// Used only when donation rewards are claimed, to mark each donation transaction as
        /// claimed.
        /// </summary>
        WalletTransactions walletTransactions;
        /// <summary>
        /// At most one merged notification per type; GetNotifications rebuilds it wholesale and
        /// RefreshNotification rebuilds it one type at a time.
        /// </summary>
        Dictionary<NotificationType, Notification> mergedNotifications;

        /// <summary>
        /// Merger per type; every type in notificationOrder gets an entry in the constructor, so
        /// lookups for those types cannot miss.
        /// </summary>
        Dictionary<NotificationType, AbstractNotificationMerger> notificationMergers;

        /// <summary>
        /// The order of notification types for display in the UI.
        /// </summary>
        private readonly NotificationType[] notificationOrder = new NotificationType[] 
        {
            NotificationType.Register,
            NotificationType.Bpm,
            NotificationType.Donation,
            NotificationType.NewFollower,
            NotificationType.Quiz,
            NotificationType.BibleStory,
            NotificationType.Video,
            NotificationType.Prompt
        };

        /// <summary>
        /// Game definitions, used to resolve a prompt notification's content to its parent content
        /// when the row is clicked.
        /// </summary>
        readonly GameDefinitions cubeWorld;

        public NotificationPanelController(GameManager gameManager, AbstractController parent)
            : base(gameManager, parent, true)
        {
            // Starts true so that SetupUI's first run moves the container off-screen by the panel
            // width and records the panel as closed.
            notificationsOut = true;

            notificationElements = new Dictionary<Notification, GameObject>();
            mergedNotifications = new Dictionary<NotificationType, Notification>();
            // Requires the user's profile to be a CubeProfile; any other profile type throws
            // InvalidCastException here.
            var cubeProfile = (CubeProfile)gameManager.User.Profile;
            notificationData = cubeProfile.NotificationData;
            walletTransactions = cubeProfile.WalletTransactions;

            cubeWorld = gameManager.GameDefinitions;

            notificationMergers = new Dictionary<NotificationType, AbstractNotificationMerger>();
            // Parses the notification's ContentID as an integer follower ID and returns the name
            // of the follower with that ID; a non-numeric ContentID throws FormatException.
            Func<Notification, string> getFollowerName =
                (n) => gameManager.User.ContactList.Followers.Values.FirstOrDefault(f => f.ID == int.Parse(n.ContentID)).Name;
            // Register uses SingularNotificationMerger, while the other seven types use mergers
            // given a singular and a plural title; the new-follower merger also names one follower
            // through getFollowerName.
            notificationMergers.Add(NotificationType.Register, new SingularNotificationMerger());
            notificationMergers.Add(NotificationType.Bpm, new DefaultNotificationMerger("Playable Story", "Playable Stories"));
            notificationMergers.Add(NotificationType.BibleStory, new DefaultNotificationMerger("Story", "Stories"));
            notificationMergers.Add(NotificationType.Video, new DefaultNotificationMerger("Video", "Videos"));
            notificationMergers.Add(NotificationType.Quiz, new DefaultNotificationMerger("Quiz", "Quizes"));
            notificationMergers.Add(NotificationType.NewFollower, new NamedNotificationMerger("New Follower", "New Followers", getFollowerName));
            notificationMergers.Add(NotificationType.Donation, new DefaultNotificationMerger("Donation", "Donations"));
            notificationMergers.Add(NotificationType.Prompt, new DefaultNotificationMerger("Prompt", "Prompts"));
        }

        public override TaskChain GetInitialisationTasks (object initData = null)
        {
            // The added tasks follow the base chain, and SetupUI is added last so that it runs
            // after the canvas, both panel sounds, the product colour materials and the
            // notification icons are loaded; BuildNotification and
            // HandleExpandNotificationsClicked read these through GetLoadedObject.
            var chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateLoadAssetsTask(UICanvasNames.NotificationPanel));
            chain.Add(CreateLoadAssetsTask(AudioDefines.SoundFX.NotificationPanelClose));
            chain.Add(CreateLoadAssetsTask(AudioDefines.SoundFX.NotificationPanelOpen));
            chain.Add(CreateLoadAssetsTask(UIDefines.PRODUCT_ICONS_COLOURS.Values.ToArray()));
            chain.Add(CreateLoadAssetsTask(UIDefines.NOTIFICATION_ICONS.Values.Cast<AssetID>().ToList()));
            chain.AddFunctionCallTask(SetupUI);
            return chain;
        }

        void GetNotifications()
        {
            // Rebuilt from scratch on each activation; a type with no unacknowledged notifications
            // gets no entry, so Count equals the number of types that have something to show.
            mergedNotifications.Clear();
            foreach (NotificationType type in notificationOrder)
            {
                Notification notification = MergeNotifications(type);
                if (notification != null)
                {
                    mergedNotifications.Add(notification.Type, notification);
                }
            }
        }

        /// <summary>
        /// Summarises one type's unacknowledged notifications into a single notification, or
        /// returns null when there are none, which callers treat as "no row for this type"; for
        /// example, three unacknowledged Video notifications reach the Video merger as one list of
        /// three.
        /// </summary>
        Notification MergeNotifications(NotificationType type)
        {
            Notification mergedNotification = null;
            // The merger is looked up before the count check, so the type must have a merger even
            // when no notifications match.
            AbstractNotificationMerger merger = notificationMergers[type];
            var typedNotifications = notificationData.Notifications.Where(n => (n.Type == type && !n.Acknowledged)).ToList();
            int count = typedNotifications.Count;
            if (count > 0)
            {
                mergedNotification = merger.Merge(typedNotifications);
            }
            return mergedNotification;
        }

        /// <summary>
        /// Instantiates and sets up the notification panel.
        /// </summary>
        public void SetupUI()
        {
            InstantiateRootElement(UICanvasNames.NotificationPanel, false);
            elements = RootTransform.GetComponent<NotificationPanelElements>();
            //Don't want to see the background initially as player doesn't want to be blocked initially
            elements.background.gameObject.SetActive(false);

            // Slide distance is the share of the container's width that lies right of the panel's
            // left anchor; for example, anchorMin.x 0.7 and a container 1000 units wide give (1 -
            // 0.7) * 1000 = 300.
            notifcationPanelWidth = (1 - elements.notificationsPanel.anchorMin.x) * elements.notificationContainer.rect.width;

            //if the notifications should be out, move them in
            if (notificationsOut)
            {
                // Set to false so the recorded state matches the off-screen position; the first
                // expand click then toggles it back to true and slides the container left into
                // view.
                notificationsOut = false;
                RectTransform notificationContainer = elements.notificationContainer;
                notificationContainer.localPosition += Vector3.right * notifcationPanelWidth;
            }

            // Display the "new notifications" icon if we have notifications.
            elements.notificationIcon.gameObject.SetActive(mergedNotifications.Count > 0);
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var chain = base.GetActivationTasks(activationData);
            // GetNotifications must run before ActivateUI because FillNotificationsContent builds
            // rows only from mergedNotifications.
            chain.AddFunctionCallTask(GetNotifications);
            chain.AddFunctionCallTask(ActivateUI);
            return chain;
        }

        void ActivateUI()
        {
            // Builds all rows first and then subscribes, so later additions or removals rebuild
            // only the affected type's row.
            FillNotificationsContent();

            RefreshSliderNotificationIcon();
            // These subscriptions are paired with the unsubscriptions in Deactivate; without that
            // pairing, each re-activation would add another copy of the handler and rebuild the
            // row more than once per change.
            notificationData.OnNotificationAdded += HandleNotificationsListChanged;
            notificationData.OnNotificationRemoved += HandleNotificationsListChanged;
            AddButtonListener(elements.expandNotificationsButton, HandleExpandNotificationsClicked);
        }

        /// <summary>
        /// Displays the NewNotificationIcon if any of the notifications haven't been displayed yet.
        /// </summary>
        void RefreshSliderNotificationIcon()
        {
            // Checks AcknowledgedInPanel rather than Acknowledged, so the marker clears once
            // HandleExpandNotificationsClicked has marked everything as seen, even while rows for
            // unacknowledged content remain.
            bool shouldDisplaySign = notificationData.Notifications.Any(n => !n.AcknowledgedInPanel);
            elements.notificationIcon.gameObject.SetActive(shouldDisplaySign);
        }

        /// <summary>
        /// Runs for both added and removed events, since either one can change a type's merged row
        /// and the seen-in-panel marker.
        /// </summary>
        void HandleNotificationsListChanged(Notification notification)
        {
            RefreshSliderNotificationIcon();
            RefreshNotification(notification);
        }

        /// <summary>
        /// Rebuilds only the row for the changed notification's type: the old row is destroyed and
        /// the type is merged again, so the new row shows the current count, or no row is built
        /// when nothing unacknowledged remains. Types outside notificationOrder are ignored.
        /// </summary>
        void RefreshNotification(Notification notification)
        {
            NotificationType type = notification.Type;
            if(notificationOrder.Contains(type))
            {
                Notification existingNotification = null;
                if (mergedNotifications.ContainsKey(type))
                {
                    existingNotification = mergedNotifications[notification.Type];
                    var existingNotificationElement = notificationElements[existingNotification];
                    UnityEngine.Object.Destroy(existingNotificationElement);
                    //not to loose the data between the clicks
                    notificationElements.Remove(notification);
                    mergedNotifications.Remove(type);
                }

                // Runs whether or not a row existed, so a type's first notification creates its
                // row.
                Notification mergedNotification = MergeNotifications(type);
                if (mergedNotification != null)
                {
                    mergedNotifications.Add(type, mergedNotification);
                    // BuildNotification places the row at its type's index in notificationOrder,
                    // so a rebuilt row keeps its position among the others.
                    BuildNotification(mergedNotification);                     
                }
            }
        }

        /// <summary>
        /// Fills the notification container with the content based on acknowledged and recurring notifications objects.
        /// </summary>
        private void FillNotificationsContent()
        {
            // Counts the types shown, not the stored notifications.
            int totalNotifications = 0;
            // Destroys every existing row before rebuilding, so activating again does not
            // duplicate rows.
            notificationElements.ForEach(n => UnityEngine.Object.Destroy(n.Value));
            notificationElements.Clear();
            foreach (NotificationType type in notificationOrder)
            {
                if (mergedNotifications.ContainsKey(type))
                {
                    Notification notification = mergedNotifications[type];
                    if(!notificationElements.ContainsKey(notification))
                        BuildNotification(notification);
                    totalNotifications++;
                }
                // Stops after MAX_TOTAL_NOTIFICATIONS shown types, which matches the row height
                // computed in BuildNotification.
                if (totalNotifications >= MAX_TOTAL_NOTIFICATIONS)
                    break;
            }
        }

        /// <summary>
        /// Instantiates a notification prefab, adds it to the list, and populates it with the notification data
        /// </summary>
        private void BuildNotification(Notification notification)
        {
            // Row height divides the layout's free height evenly among MAX_TOTAL_NOTIFICATIONS
            // rows, so each row keeps the same size however many are shown.
            GameObject notificationElement = InstantiatePrefab(elements.notificationPrefab);
            Transform transform = notificationElement.transform;

            VerticalLayoutGroup layoutGroup = elements.layoutGroup;
            int verticalPaddingTotal = layoutGroup.padding.top + layoutGroup.padding.bottom;
            float layoutPanelHeight = ((RectTransform)layoutGroup.transform.parent).rect.height;
            // For example, a parent 600 high with padding 10 at the top and 10 at the bottom and
            // spacing 4 gives 600 - 20 - 4 * 5 = 560, so each of the six rows is 560 / 6 ≈ 93.3
            // high.
            float layoutAvailableHeight = layoutPanelHeight - verticalPaddingTotal - (layoutGroup.spacing * (MAX_TOTAL_NOTIFICATIONS - 1));

            LayoutElement layoutElement = notificationElement.GetComponent<LayoutElement>();
            layoutElement.preferredHeight = (layoutAvailableHeight / MAX_TOTAL_NOTIFICATIONS);

            transform.SetParent(layoutGroup.transform);
            // The sibling index is the type's position in notificationOrder (Register 0, Quiz 4,
            // Prompt 7), which keeps rows in display order even when RefreshNotification rebuilds
            // them one at a time.
            transform.SetSiblingIndex(notificationOrder.ToList().IndexOf(notification.Type));
            // SetParent keeps the world transform by default, which can change the local scale, so
            // the scale is reset to draw the row at its prefab size under the layout group.
            transform.localScale = Vector3.one;

            var backgroundImage = notificationElement.GetComponentNamed<Image>("ImageBkg");
            // The background material comes from NotificationUtility by type and must be one of
            // the materials loaded during initialisation.
            var iconMaterial = GetLoadedObject<Material>(NotificationUtility.GetNotificationBackgroundColour(notification.Type));
            backgroundImage.material = iconMaterial;

            notificationElement.GetComponentNamed<Text>("NotificationNameText").text = notification.NotificationName;
            notificationElement.GetComponentNamed<Text>("NotificationDescriptionText").text = notification.NotificationDescription;

            Image iconImage = notificationElement.GetComponentNamed<Image>("Image");
            // The icon is looked up by type in NOTIFICATION_ICONS, so every type that is shown
            // needs an entry there.
            Sprite icon = GetLoadedObject(UIDefines.NOTIFICATION_ICONS[notification.Type]) as Sprite;
            iconImage.sprite = icon;
            // The listener captures this merged notification, so a click acts on the ContentID
            // copied from the first notification in its group.
            notificationElement.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => HandleNotificationClicked(notification));

            notificationElements.Add(notification, notificationElement);
        }

        void HandleNotificationClicked(Notification notification)
        {
            // Logs the click before acting; Video, NewFollower and Register ignore the ContentID,
            // while BibleStory, Prompt, Quiz and Bpm use the merged notification or its content.
            GoogleAnalytics.LogEvent("Notification", "NotificationType", notification.Type, "NotificationID", notification.ContentID);
            switch (notification.Type)
            {
                case NotificationType.BibleStory:
                    //set up the next state
                    SpireStateArgs spireStateArgs = new SpireStateArgs(notification.ContentID);
                    GameManager.SetNextState<SpireState>(spireStateArgs);
                    break;
                case NotificationType.Video:
                    //set up the next state
                    GameManager.SetNextState<VideoSelectorState>(null);                    
                    break;
                case NotificationType.NewFollower:
                    //set up the next state
                    GameManager.SetNextState<MyStoryHUBState>(new MyStoryHUBArgs(StoryHUBDestination.Followers, null));
                    break;
                case NotificationType.Quiz:
                    //set up the next state
                    GameManager.SetNextState<SpireDistrictMapState>(new SpireDistrictMapStateChangeArgs(notification));
                    break;
                case NotificationType.Register:
                    GameManager.SetNextState<RegisterState>(null);
                    break;
                case NotificationType.Donation :
                    // Donation does not change the state: it shows reward popups in place and then
                    // toggles the panel.
                    DisplayRewardsForDonations();
                    break;
                case NotificationType.Prompt:
                    // A prompt's ContentID is a key into cubeWorld.Prompts, and the Spire opens
                    // that prompt's parent content rather than the prompt's own ID.
                    SpireStateArgs promptStateArgs = new SpireStateArgs(cubeWorld.Prompts[notification.ContentID].ParentContentID);
                    GameManager.SetNextState<SpireState>(promptStateArgs);
                    break;
                case NotificationType.Bpm:
                    GameManager.SetNextState<SpireDistrictMapState>(new SpireDistrictMapStateChangeArgs(notification));
                    break;
                default:
                    break;
            }
        }

        private void DisplayRewardsForDonations()
        {
            // Collects every stored donation notification, acknowledged or not, and shows one
            // rewards popup for each.
            NotificationData notifications = ((CubeProfile)GameManager.User.Profile).NotificationData;
            IEnumerable<Notification> donations = notifications.Notifications.Where(x => x.Type == NotificationType.Donation);

            foreach (Notification donation in donations)
            {
                List<int> transactionIDs;
                int donationAmount;
                // Unpacks a donation notification into its total amount and the wallet transaction
                // IDs it stands for.
                CreateNewDonationNotificationsTask.ConvertNotificationToDonations(donation, out donationAmount, out transactionIDs);
                // The callback claims each of this donation's transactions and then calls
                // RemoveNotificationsOfType for the whole Donation type, not only for this
                // donation.
                new CreateRewardsPopupTask(Parent, donation.NotificationDescription, donationAmount, () =>
                {
                    foreach (int transactionID in transactionIDs)
                    {
                        walletTransactions.DonationClaimed(transactionID);
                    }
                    notifications.RemoveNotificationsOfType(NotificationType.Donation);
                }).Execute();
            }
            // Toggles the panel through the same path as the expand button, so the slide, the
            // sound and the seen-in-panel marking all run.
            HandleExpandNotificationsClicked();
        }

        /// <summary>
        /// Triggers the slide in/out.
        /// </summary>
        private void HandleExpandNotificationsClicked()
        {
            var background = elements.background;
            var notificationContainer = elements.notificationContainer;
            var expandNotificationsButton = elements.expandNotificationsButton;
            var expandNotificationsIcon = elements.expandNotificationsIcon;

            // Toggled first, and everything below reads the new value, so true here means the
            // panel is now opening.
            notificationsOut = !notificationsOut;

            //Flip X
            Vector3 scale = expandNotificationsIcon.transform.localScale;
            // Mirrors the arrow icon horizontally so that it points the other way after each
            // toggle.
            scale.x = -scale.x;
            expandNotificationsIcon.transform.localScale = scale;
            AssetID audioClipID = AudioDefines.SoundFX.NotificationPanelOpen;
            // The slide starts from wherever the container is now and moves by the panel width,
            // left to open and right to close; for example, 300 units each way with the width
            // traced in SetupUI.
            Vector3 startPosition = notificationContainer.localPosition;
            Vector3 endPosition = startPosition + Vector3.left * notifcationPanelWidth;

            // The defaults describe opening (alpha 0, raycast flag 1), and the branch below swaps
            // in the closing values (alpha 1, flag 0) for the background fade.
            float finalBackgroundAlpha = 0f;
            int blocksRaycastsNumber = 1;
            if (!notificationsOut)
            {
                endPosition = startPosition + Vector3.right * notifcationPanelWidth;
                audioClipID = AudioDefines.SoundFX.NotificationPanelClose;
                RootTransform.GetComponent<Canvas>().sortingOrder = 0;
                finalBackgroundAlpha = 1f;
                blocksRaycastsNumber = 0;
            }
            var audioClip = (AudioClip)GetLoadedObject (audioClipID);
            GameManager.AudioManager.PlayOneOffAudio (AudioChannelType.SFX, audioClip);

            //Display this panel above everything else that might be open currently (eg. if Sandbox map is open, this panel needs to be displayed in front of that map)
            RootTransform.GetComponent<Canvas>().sortingOrder = NOTIFICATION_PANEL_CANVAS_SORT_ORDER;

            AnimationSequence contractSequence = CreateAnimationSequence(true)
                .Move(notificationContainer, NOTIFICATION_PANEL_EXPAND_TIME, startPosition, endPosition);
            AnimationSequence fadeSequence = CreateAnimationSequence(true)
                .Activate(background.transform)
                .Add(background.rectTransform.Fade(BACKGROUND_FADE_DURATION, finalBackgroundAlpha, blocksRaycastsNumber))
                .Activate(background.transform, notificationsOut);

            // The button stays disabled until the slide completes; because the start position is
            // read from the current position, a click mid-slide would otherwise start another
            // width-sized move from a midway point and leave the container between its two rest
            // positions.
            expandNotificationsButton.interactable = false;
            fadeSequence.Play();
            contractSequence.Play(() =>
            {
                expandNotificationsButton.interactable = true;
            });

            // Every stored notification is marked as seen in the panel on each toggle, whether
            // opening or closing, so the new-notification marker hides after the first click.
            notificationData.Notifications.ForEach(n => n.AcknowledgeInPanel());
            RefreshSliderNotificationIcon();
        }

        public override void Deactivate()
        {
            // Removes the handlers that ActivateUI added, so events raised while the panel is
            // inactive do not rebuild rows.
            base.Deactivate();
            notificationData.OnNotificationAdded -= HandleNotificationsListChanged;
            notificationData.OnNotificationRemoved -= HandleNotificationsListChanged;
        }
    }

    /// <summary>
    /// Component on the root of the panel prefab that holds its inspector-assigned parts; SetupUI
    /// fetches it from RootTransform.
    /// </summary>
    internal class NotificationPanelElements : MonoBehaviour
    {
        /// <summary>
        /// Its left anchor sets the slide distance computed in SetupUI.
        /// </summary>
        public RectTransform notificationsPanel;

        /// <summary>
        /// Parent of all rows; its padding, its spacing and its parent's height set each row's
        /// height.
        /// </summary>
        public VerticalLayoutGroup layoutGroup;

        /// <summary>
        /// New-notification marker, shown while any notification is unseen in the panel.
        /// </summary>
        public RectTransform notificationIcon;

        public RectTransform notificationContainer;

        /// <summary>
        /// Blocker that is faded on each toggle and hidden in SetupUI.
        /// </summary>
        public Image background;

        public Button expandNotificationsButton;

        public RectTransform expandNotificationsIcon;

        /// <summary>
        /// Row prefab, instantiated once per merged notification.
        /// </summary>
        public UnityEngine.Object notificationPrefab;
    }
}
