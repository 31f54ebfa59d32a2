/*
 * Drives the details panel for the selected timeline event: its text sized to the screen, its
 * title, an audio button shown only when online, and up to twelve prompts. It works on the
 * TimelineCanvasElements passed in as initialisation data rather than loading its own canvas. The
 * timeline controller calls ChangeTimelineEvent and ClearCurrentEvent, and reads
 * CurrentTimelineEvent to know which icon is selected. Starting audio also starts a text scroller
 * that GameLateUpdate advances each frame. Prompt clicks bubble PROMPT_CLICKED_EVENT with the
 * prompt id to the parent.
 */
namespace Assets.Scripts.Game.UI.Controller.Timeline
{
    using System;
    using System.Collections.Generic;
    using global::Assets.Scripts.Engine.Assets;
    using global::Assets.Scripts.Engine.Commerce;
    using global::Assets.Scripts.Engine.Events;
    using global::Assets.Scripts.Engine.Game;
    using global::Assets.Scripts.Engine.Utils.Extensions;
    using global::Assets.Scripts.Engine.Web;
    using global::Assets.Scripts.Game.Analytics;
    using global::Assets.Scripts.Game.Profile;
    using global::Assets.Scripts.Game.Profile.Tasks;
    using global::Assets.Scripts.Game.UI.Controller.NpcInteraction.Elements;
    using global::Assets.Scripts.Game.Timeline;
    using TaskChain = Engine.Task.TaskChain;
    using UnityEngine;
    using UnityEngine.UI;

    public class TimelineEventDetailsController : AbstractCanvasController
    {
        /// <summary>
        /// Caps how many prompts are built per event: with 15 prompt ids, the loop creates the
        /// first 12 and stops.
        /// </summary>
        private const int MAX_PROMPT_AMOUNT = 12;
        /// <summary>
        /// Font size is this fraction of screen height, truncated: 1080 pixels gives 59.
        /// </summary>
        private const float DESCRIPTION_TEXT_RESIZE_SCALAR = 0.055f;

        /// <summary>
        /// Null when no event is selected; set by ChangeTimelineEvent and cleared by
        /// ClearCurrentEvent.
        /// </summary>
        public TimelineEvent CurrentTimelineEvent { get; private set; }

        /// <summary>
        /// Read when prompts are built: ownership decides whether a prompt is usable, and a
        /// notification decides whether it is highlighted.
        /// </summary>
        private readonly NotificationData notificationData;
        private readonly Inventory inventory;

        private TimelineCanvasElements elements;
        /// <summary>
        /// Prompt prefab, loaded during initialisation before any prompt is instantiated.
        /// </summary>
        readonly AssetID PROMPT_ASSET_ID = new AssetID("Prefabs/UI/Timeline/TimelinePrompt");
        private StoryAudioPlayer audioPlayer;
        /// <summary>
        /// Advanced only through GameLateUpdate.
        /// </summary>
        private StoryTextScroller textScroller;

        /// <summary>
        /// Prompt containers keyed by event ContentID; each is built on its event's first selection
        /// and reactivated rather than rebuilt later.
        /// </summary>
        private Dictionary<string, GameObject> promptsDictionary;
        /// <summary>
        /// The container currently shown; ClearPrompts hides it before another event's container
        /// appears.
        /// </summary>
        private GameObject currentPromptGameObject;

        /// <summary>
        /// Captures the profile's notification data and the user's inventory once, at construction.
        /// </summary>
        public TimelineEventDetailsController(GameManager gameManager, AbstractController parent) : base(gameManager, parent, isInChargeOfCanvas: true)
        {
            this.audioPlayer = new StoryAudioPlayer(gameManager.AudioManager);
            this.textScroller = new StoryTextScroller();
            this.promptsDictionary = new Dictionary<string, GameObject>();
            this.notificationData = gameManager.Profile.NotificationData;
            this.inventory = gameManager.User.Inventory;
        }

        /// <summary>
        /// Expects the canvas's TimelineCanvasElements as initData; the as cast leaves elements
        /// null for anything else, and SetupUI then fails.
        /// </summary>
        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            this.elements = initData as TimelineCanvasElements;
            TaskChain chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateLoadAssetsTask(PROMPT_ASSET_ID));
            chain.AddFunctionCallTask(this.SetupUI);
            return chain;
        }

        private void SetupUI()
        {
            this.elements.detailsPanel.gameObject.SetActive(false);
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain chain = base.GetActivationTasks(activationData);
            chain.AddFunctionCallTask(this.ActivateUI);
            return chain;
        }

        /// <summary>
        /// The audio button listener is added on each activation.
        /// </summary>
        private void ActivateUI()
        {
            this.AddButtonListener(elements.audioButton, this.HandlePlayAudioButtonClicked);
        }

        /// <summary>
        /// Stops audio and scrolling from the previous event before filling the panel, so switching
        /// events does not leave the old story playing. The previous event's prompts are hidden
        /// before this event's are shown.
        /// </summary>
        public void ChangeTimelineEvent(TimelineEvent evt)
        {
            this.CurrentTimelineEvent = evt;

            this.elements.SetAudioIconPlaying(value: false);
            this.elements.streamingText.enabled = false;
            this.audioPlayer.Stop();
            this.textScroller.Stop();

            this.elements.detailsPanel.gameObject.SetActive(true);
            this.elements.backButton.gameObject.SetActive(true);

            Text desc = elements.detailsText;
            RectTransform textRect = desc.rectTransform;

            // Font size is set before preferredHeight is read, because the preferred height
            // depends on both the font size and the text.
            desc.fontSize = (int)(Screen.height * DESCRIPTION_TEXT_RESIZE_SCALAR);
            desc.text = $"{this.CurrentTimelineEvent.StoryText}";

            // The text rect is made tall enough for the whole story so the scroll bar can move
            // through it.
            Vector2 size = textRect.sizeDelta;
            size.y = desc.preferredHeight;
            textRect.sizeDelta = size;

            elements.scrollBar.value = 1;
            elements.titleText.text = this.CurrentTimelineEvent.Title;

            elements.streamingText.enabled = false;

            // The audio button appears only on Wi-Fi or LAN and when the event has audio.
            bool isOnline = WebConnectivityUtility.Instance.IsOnlineViaWiFiOrLAN();

            this.elements.audioButton.gameObject.SetActive(isOnline && this.CurrentTimelineEvent.HasAudio);

            // The last sibling is drawn over its siblings, which keeps the title bar above the
            // panel content.
            elements.titleBar.SetAsLastSibling();

            this.ClearPrompts();

            // An event with no prompts gets no container, and currentPromptGameObject stays null
            // from ClearPrompts.
            if (this.CurrentTimelineEvent.Definition.PromptContentList.Count > 0)
            {
                if (!this.promptsDictionary.ContainsKey(this.CurrentTimelineEvent.ContentID))
                {
                    // Copies the prompts template, names it after the event and parents it to the
                    // details panel, keeping its local layout.
                    GameObject parentContainer = UnityEngine.Object.Instantiate(elements.prompts);
                    parentContainer.name = this.CurrentTimelineEvent.ContentID;
                    parentContainer.transform.SetParent(elements.detailsPanel, worldPositionStays: false);

                    int promptIndex = 0;

                    foreach (string id in this.CurrentTimelineEvent.Definition.PromptContentList)
                    {
                        // Counting before the check lets the twelfth prompt be created before the
                        // loop breaks.
                        promptIndex++;

                        this.CreatePrompt(id, parentContainer);

                        if (promptIndex >= MAX_PROMPT_AMOUNT)
                        {
                            break;
                        }
                    }

                    this.promptsDictionary.Add(this.CurrentTimelineEvent.ContentID, parentContainer);
                    this.currentPromptGameObject = parentContainer;
                }
                else
                {
                    this.currentPromptGameObject = this.promptsDictionary[this.CurrentTimelineEvent.ContentID];
                    this.currentPromptGameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// An owned prompt shows paper and can be clicked. It is blue with a badge while its Prompt
        /// notification exists, and green otherwise. A prompt not owned shows a question mark,
        /// loses its background material and cannot be clicked.
        /// </summary>
        private void CreatePrompt(string promptID, GameObject promptParent)
        {
            GameObject createdPrompt = InstantiatePrefab(this.PROMPT_ASSET_ID, promptParent.transform);
            TimelinePromptElements promptElements = createdPrompt.GetComponent<TimelinePromptElements>();

            if (this.inventory.GetItemByID(promptID) != null)
            {
                promptElements.PaperImage.gameObject.SetActive(true);
                promptElements.QuestionMark.gameObject.SetActive(false);

                if (this.notificationData.Get(NotificationType.Prompt, promptID) != null)
                {
                    promptElements.BackgroundImage.material = promptElements.BlueMaterial;
                    promptElements.CircleImage.material = promptElements.BlueMaterial;
                    promptElements.NotificationIcon.gameObject.SetActive(true);
                }
                else
                {
                    promptElements.NotificationIcon.gameObject.SetActive(false);
                    promptElements.BackgroundImage.material = promptElements.GreenMaterial;
                    promptElements.CircleImage.material = promptElements.GreenMaterial;
                }

                promptElements.Button.onClick.AddListener(() => this.PromptClicked(promptID, promptElements));
            }
            else
            {
                promptElements.PaperImage.gameObject.SetActive(false);
                promptElements.QuestionMark.gameObject.SetActive(true);
                promptElements.NotificationIcon.gameObject.SetActive(false);
                promptElements.Button.interactable = false;
                promptElements.BackgroundImage.material = null;
            }
        }

        /// <summary>
        /// Removes the prompt's notification and restyles it as seen, then bubbles the id up.
        /// TimelineCanvasController.OpenPrompt opens the prompt, and the timeline badge is
        /// refreshed when that prompt closes.
        /// </summary>
        private void PromptClicked(string promptID, TimelinePromptElements promptElements)
        {
            TaskChain chain = new TaskChain();
            chain.Add(new RemoveNotificationTask(NotificationType.Prompt, promptID));
            chain.Execute();

            promptElements.NotificationIcon.gameObject.SetActive(false);
            promptElements.BackgroundImage.material = promptElements.GreenMaterial;
            promptElements.CircleImage.material = promptElements.GreenMaterial;

            this.BubbleEventUp(TimelineCanvasController.PROMPT_CLICKED_EVENT, promptID);
        }

        /// <summary>
        /// Hides rather than destroys, so the container stays cached in promptsDictionary.
        /// </summary>
        private void ClearPrompts()
        {
            if (this.currentPromptGameObject != null)
            {
                this.currentPromptGameObject.SetActive(false);
                this.currentPromptGameObject = null;
            }
        }

        /// <summary>
        /// Toggles playback: if audio plays or text scrolls, everything stops. Otherwise it logs
        /// analytics, buffers the event's audio and plays it. The callback given to Play scrolls
        /// the text over the clip's length, and the scroller's own completion callback switches the
        /// icon back.
        /// </summary>
        private void HandlePlayAudioButtonClicked()
        {
            if (this.audioPlayer.IsPlaying || this.textScroller.IsScrolling)
            {
                this.audioPlayer.Stop();
                this.elements.streamingText.enabled = false;
                this.elements.SetAudioIconPlaying(value: false);
                this.textScroller.Stop();
                return;
            }

            GoogleAnalytics.LogEvent("Timeline", "TimelineStoryPlayed", this.CurrentTimelineEvent.ContentID);
            new LogFaithMetricEventTask("TLA", this.CurrentTimelineEvent.ContentID).Execute();

            this.audioPlayer.BufferAudio(this.CurrentTimelineEvent.AudioFilename);

            this.elements.streamingText.enabled = true;
            this.elements.SetAudioIconPlaying(value: true);

            audioPlayer.Play(() =>
                this.textScroller.Scroll(
                    this.elements.detailsText,
                    this.elements.textArea,
                    this.elements.scrollBar,
                    this.audioPlayer.AudioClipLength,
                    () => elements.SetAudioIconPlaying(value: false)));
        }

        /// <summary>
        /// Feeds the frame delta to the text scroller, which drives the scrolling started by
        /// HandlePlayAudioButtonClicked.
        /// </summary>
        public override void GameLateUpdate(float dt)
        {
            base.GameLateUpdate(dt);
            this.textScroller.Update(dt);
        }

        /// <summary>
        /// Hides the panel and back button, stops audio and scrolling and drops the selection; the
        /// prompt container, a child of the panel, is hidden along with it.
        /// </summary>
        public void ClearCurrentEvent()
        {
            this.elements.detailsBackground.gameObject.SetActive(false);
            this.elements.backButton.gameObject.SetActive(false);
            this.elements.detailsPanel.gameObject.SetActive(false);

            this.elements.SetAudioIconPlaying(false);
            this.elements.streamingText.enabled = false;
            this.audioPlayer.Stop();
            this.textScroller.Stop();

            this.CurrentTimelineEvent = null;
        }

        /// <summary>
        /// Repeats the panel and audio cleanup of ClearCurrentEvent before the base deactivation.
        /// </summary>
        public override void Deactivate()
        {
            this.elements.detailsBackground.gameObject.SetActive(false);
            this.elements.backButton.gameObject.SetActive(false);
            this.elements.detailsPanel.gameObject.SetActive(false);

            this.elements.SetAudioIconPlaying(false);
            this.elements.streamingText.enabled = false;
            this.audioPlayer.Stop();
            this.textScroller.Stop();

            base.Deactivate();
        }
    }
}
