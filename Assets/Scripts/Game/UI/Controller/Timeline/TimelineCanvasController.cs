/*
 * Builds the scrolling timeline screen: one icon per event along a horizontal strip, grouped by
 * year with labels and dividers, with owned events clickable and the rest dimmed. Initialisation
 * creates the prompt controller, loads the canvas and finds its elements. It then creates the
 * details controller with those elements, and only after that lays out the timeline, so the order
 * of the chain matters. Clicking an icon enlarges it and hands the event to
 * TimelineEventDetailsController, whose CurrentTimelineEvent this class reads to shrink the
 * previous selection. Prompt clicks bubble up from the details panel as PROMPT_CLICKED_EVENT and
 * open the prompt controller. Each late update pins copies of off-screen notification badges to
 * the nearest screen edge.
 */
namespace Assets.Scripts.Game.UI.Controller.Timeline
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using global::Assets.Scripts.Engine.Assets;
    using global::Assets.Scripts.Engine.Events;
    using global::Assets.Scripts.Engine.Game;
    using global::Assets.Scripts.Engine.Task;
    using global::Assets.Scripts.Engine.Utils.Extensions;
    using global::Assets.Scripts.Game.Analytics;
    using global::Assets.Scripts.Game.Profile;
    using global::Assets.Scripts.Game.Profile.Tasks;
    using global::Assets.Scripts.Game.Timeline;
    using global::Assets.Scripts.Game.UI.Controller.NpcInteraction.Elements;
    using global::Assets.Scripts.Game.WorldDefinition;
    using UnityEngine;
    using UnityEngine.UI;
    using TaskChain = Engine.Task.TaskChain;

    internal class TimelineCanvasController : AbstractCanvasController
    {
        // Bubbled events

        public const string PROMPT_CLICKED_EVENT = "PromptClicked";

        // Layout constants
        private const float YEAR_MARGIN_FRACTION = 0.4f; // margin is fraction of event icon height
        /// <summary>
        /// Icon height as a fraction of the icon strip height; AddEventIcon scales the prefab to
        /// reach it.
        /// </summary>
        private const float EVENT_ICON_FRACTIONAL_SIZE = 0.54f;
        /// <summary>
        /// Horizontal step between consecutive icons of one year, as a fraction of the strip
        /// height: with a 200-unit strip each icon sits 120 units right of the one before.
        /// </summary>
        private const float EVENT_ICON_PADDING_FRACTION = 0.6f; // icon is size/(size + padding) of event scroll area, so smaller is more spacing
        /// <summary>
        /// Alpha of the white tint given to icons whose content the user does not own.
        /// </summary>
        private const float EVENT_ICON_LOCKED_ALPHA = 0.3f;
        /// <summary>
        /// How far each icon is moved down from its prefab's anchored y, as a fraction of the strip
        /// height.
        /// </summary>
        private const float EVENT_ICON_LAYER_FRACTIONAL_HEIGHT = 0.52f;
        /// <summary>
        /// Uniform scale of the selected icon; DeactiveCurrentEvent puts it back to 1.
        /// </summary>
        private const float EVENT_SELECTED_SCALE = 1.25f;

        // UI state
        private Dictionary<Vector3, GameObject> overlayedNotifications;
        /// <summary>
        /// Maps each event to its icon, filled in layout order; read to find the icon to scale on
        /// selection and to scan for off-screen badges.
        /// </summary>
        private Dictionary<TimelineEvent, TimelineEventIconElements> timelineIcons;
        /// <summary>
        /// Created during initialisation only after SetupUI, because it needs the canvas elements.
        /// </summary>
        private TimelineEventDetailsController detailsController;
        private CubeProfile profile;
        private GameDefinitions gameDefinitions;
        
        // Prefabs
        private TimelineCanvasElements elements;
        /// <summary>
        /// White with EVENT_ICON_LOCKED_ALPHA, set once in the constructor.
        /// </summary>
        private readonly Color lockedEventIconColor;

        /// <summary>
        /// Opened on PROMPT_CLICKED_EVENT; its Deactivated event refreshes the badge of each
        /// unlocked icon.
        /// </summary>
        private PromptCanvasController promptController;
        /// <summary>
        /// Created only while the timeline tutorial is unfinished, so otherwise it stays null.
        /// </summary>
        private TimelineTutorialCanvasController timelineTutorialCanvas;
        /// <summary>
        /// Rebuilt every late update: counts badges per clamped screen-edge position, and its keys
        /// decide which overlay copies are shown.
        /// </summary>
        private Dictionary<Vector3, int> offscreenIcons;
        /// <summary>
        /// Events whose localised content has been requested by a click, kept so each one is
        /// requested once while the screen is open.
        /// </summary>
        private readonly Stack<TimelineEvent> loadEventsStack; 

        public TimelineCanvasController(GameManager gameManager, AbstractController parent) : base(gameManager, parent, isInChargeOfCanvas: true)
        {
            this.gameDefinitions = gameManager.GameDefinitions;
            this.profile = gameManager.Profile;
            this.timelineIcons = new Dictionary<TimelineEvent, TimelineEventIconElements>();
            this.overlayedNotifications = new Dictionary<Vector3, GameObject>();
            this.lockedEventIconColor = Color.white;
            this.lockedEventIconColor.a = TimelineCanvasController.EVENT_ICON_LOCKED_ALPHA;
            this.offscreenIcons = new Dictionary<Vector3, int>();
            this.loadEventsStack = new Stack<TimelineEvent>();
        }
        
        /// <summary>
        /// Gap before the first and after the last icon of a year; a 200-unit strip gives 80.
        /// </summary>
        float YearMargin => YEAR_MARGIN_FRACTION * elements.eventIconScrollArea.rect.height;

        /// <summary>
        /// SetupUI must run before the details controller is created, so that creation is wrapped
        /// in a delegate run when the chain reaches it rather than now, while elements is still
        /// null. The prompt listener is registered at once, outside the chain. The tutorial
        /// controller is added only while the profile marks the tutorial unfinished, and its
        /// TutorialClose event marks it complete.
        /// </summary>
        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateController<PromptCanvasController>(out this.promptController).GetInitialisationTasks());
            chain.Add(CreateLoadAssetsTask(UICanvasNames.TimelineCanvas));
            chain.AddFunctionCallTask(this.SetupUI);
            chain.AddTaskDelegate(()=>CreateController<TimelineEventDetailsController>(out this.detailsController).GetInitialisationTasks(this.elements));
            AddEventListener(PROMPT_CLICKED_EVENT, this.OpenPrompt);
            chain.AddFunctionCallTask(this.ConstructTimelineUI);
            chain.AddFunctionCallTask(this.GALogScreenLoaded);

            if (!this.profile.TutorialData.TimelineTutorialComplete)
            {
                chain.Add(CreateController<TimelineTutorialCanvasController>(out this.timelineTutorialCanvas).GetInitialisationTasks());
                this.AddEventListener("TutorialClose", () =>
                {
                    this.profile.TutorialData.TimelineTutorialComplete = true;
                });
                chain.AddFunctionCallTask(()=>timelineTutorialCanvas.Activate());
            }

            return chain;
        }

        /// <summary>
        /// Instantiates the loaded canvas and caches its elements component, which all later layout
        /// code depends on. The details panel starts hidden until an event is picked.
        /// </summary>
        private void SetupUI()
        {
            this.InstantiateRootElement(UICanvasNames.TimelineCanvas);
            this.elements = this.RootTransform.GetComponent<TimelineCanvasElements>();
            this.elements.detailsPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// This screen's UI is activated before the details controller, whose activation wires its
        /// audio button.
        /// </summary>
        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain chain = base.GetActivationTasks(activationData);
            chain.AddFunctionCallTask(this.ActivateUI);
            chain.Add(detailsController.GetActivationTasks());

            chain.MixPanelEvent("Timeline opened");
            return chain;
        }

        /// <summary>
        /// Stops all audio and returns to the unselected state. The back button only deselects the
        /// event, while close bubbles CloseState to the parent.
        /// </summary>
        private void ActivateUI()
        {
            Manager.AudioManager.StopAllAudio();
            this.DisplayRootMenu();
            this.AddButtonListener(elements.backButton, () => this.DisplayRootMenu());
            this.AddButtonListener(elements.closeButton, () => BubbleEventUp("CloseState"));
        }

        /// <summary>
        /// When the details controller is active, clears the selection; then hides the back button
        /// and restores the screen title, which ChangeTimelineEvent replaces with the event's
        /// title.
        /// </summary>
        private void DisplayRootMenu()
        {
            if (detailsController.IsActive)
            {
                this.DeactiveCurrentEvent();
            }

            this.elements.backButton.gameObject.SetActive(false);
            elements.titleText.text = "Story of the Saga";
        }
        /// <summary>
        /// Handles PROMPT_CLICKED_EVENT, whose data is the prompt id string; logs the visit, then
        /// opens the prompt controller with that prompt's definition, or does nothing if the lookup
        /// yields null.
        /// </summary>
        private void OpenPrompt(BubbleEvent bubbleEvent)
        {
            string promptId = bubbleEvent.Data as string;
            new LogFaithMetricEventTask("TLP", promptId).Execute();
            PromptsDefinition prompt = this.gameDefinitions.Prompts[promptId];
            if (prompt != null)
            {
                PromptCanvasControllerArgs promptArgs = new PromptCanvasControllerArgs(prompt);
                this.promptController.Activate(activationData: promptArgs);
            }
        }

        /// <summary>
        /// Lays the years out left to right on one x coordinate shared by icons, labels and
        /// dividers. Each year starts with YearMargin, places its icons one padding apart and ends
        /// YearMargin after its last icon. With a 200-unit strip (padding 120, margin 80), three
        /// events sit at 80, 200 and 320, and the year is 440 + 80 - 120 = 400 wide. A year with no
        /// events comes out 40 wide. Each event's BibleStory notification is acknowledged as it is
        /// laid out.
        /// </summary>
        private void ConstructTimelineUI()
        {
            elements.timeline.gameObject.SetActive(true);

            float padding = elements.eventIconScrollArea.rect.height * EVENT_ICON_PADDING_FRACTION;

            float yearXPosition = 0;

            List<TimelineYear> years = gameDefinitions.Timeline;

            for (int i = 0; i < years.Count; i++)
            {
                TimelineYear year = years[i];

                // Event List

                List<TimelineEvent> events = year.Events;

                float eventX = this.YearMargin;

                // Passed as 0, so AddEventIcon computes the icon scale itself.
                float scalar = 0;

                foreach (TimelineEvent evt in events)
                {
                    new AcknowledgeNotificationTask(NotificationType.BibleStory, evt.ContentID).Execute();

                    this.AddEventIcon(evt, yearXPosition, eventX, scalar);
                    eventX += padding;
                }

                // Takes back the padding step added after the final icon, then adds the trailing
                // margin.
                float yearWidth = eventX + YearMargin - padding;

                // Label
                this.AddYearLabel(yearXPosition, yearWidth, year.Year);
                // The next year starts where this one ends.
                yearXPosition += yearWidth;

                // Divider
                if (i < years.Count - 1)
                {
                    // Dividers go only between years; the returned width pushes the next year to
                    // the right.
                    float dividerWidth = this.AddDivider(yearXPosition);
                    yearXPosition += dividerWidth;
                }

                // Content width becomes the laid-out width less one screen width, at the icon
                // strip's height; after the last year this covers every year, divider and margin.
                Vector2 size = elements.eventIconScrollArea.sizeDelta;
                size.x = yearXPosition;
                elements.scrollArea.sizeDelta = size - new Vector2(Screen.width, 0);
            }
        }

        /// <summary>
        /// Waits half a second per event still on loadEventsStack: three entries give 1.5 seconds,
        /// and an empty stack gives a zero wait.
        /// </summary>
        private IEnumerator WaitForLoad()
        {
            yield return new WaitForSeconds((0.5f * loadEventsStack.Count));
        }

        /// <summary>
        /// Pops the most recently pushed event and requests its localised content; an empty stack
        /// does nothing. The popped event leaves the stack, so a later click on it requests its
        /// content again.
        /// </summary>
        private void LoadNextData()
        {
            if (loadEventsStack.Count > 0)
            {
                TimelineEvent evt = loadEventsStack.Pop();

                evt.Definition.GetLocaliseContentTask().Execute();
            }
        }
        
        /// <summary>
        /// Creates one icon under the icon strip at yearXPosition + eventPositionX. A scalar of 0
        /// or less is replaced by strip height × 0.54 / prefab height: with a 200-unit strip and a
        /// 100-unit prefab, the icon grows by 1.08 to 108 units. Only owned content gets a badge
        /// and a click listener; the other icons are dimmed and do nothing when clicked. Adding the
        /// same event twice throws, since timelineIcons uses Dictionary.Add.
        /// </summary>
        private void AddEventIcon(TimelineEvent evt, float yearXPosition, float eventPositionX, float scalar)
        {
            RectTransform iconRectTransform = (RectTransform)InstantiatePrefab(elements.timelineEventObjectPrefab, elements.eventIconScrollArea).transform;

            if (scalar <= 0)
            {
                scalar = elements.eventIconScrollArea.rect.height * EVENT_ICON_FRACTIONAL_SIZE / iconRectTransform.sizeDelta.y;
            }

            iconRectTransform.sizeDelta *= scalar;

            Vector3 pos = iconRectTransform.anchoredPosition;
            pos.x = yearXPosition + eventPositionX;
            // The offset is applied to the prefab's own anchored y, so every icon lands in the
            // same row.
            pos.y -= elements.eventIconScrollArea.rect.height * EVENT_ICON_LAYER_FRACTIONAL_HEIGHT;

            iconRectTransform.anchoredPosition = pos;

            TimelineEventIconElements eventIconElements = iconRectTransform.GetComponent<TimelineEventIconElements>();

            // The audio icon is hidden on every icon, locked or not.
            eventIconElements.audioIcon.gameObject.SetActive(false);

            // Owning an inventory item with the event's ContentID is what unlocks the event.
            bool contentUnlocked = Manager.User.Inventory.GetItemByID(evt.ContentID) != null;

            if (contentUnlocked)
            {
                this.UpdateNotification(evt, eventIconElements);
                // A prompt click removes that prompt's notification, which this badge counts, so
                // the badge is recomputed each time the prompt controller closes; each unlocked
                // icon adds its own handler.
                this.promptController.Deactivated += controller =>
                {
                    this.UpdateNotification(evt, eventIconElements);
                };

                this.AddButtonListener(eventIconElements.button, () =>
                {
                    this.HandleEventIconClicked(evt);
                });
            }
            else
            {
                eventIconElements.notification.gameObject.SetActive(false);
                eventIconElements.audioIcon.gameObject.SetActive(false);
                eventIconElements.image.gameObject.SetActive(false);

                // Removing the material and applying the tint leaves the circle as a faint plain
                // disc.
                eventIconElements.backgroundCircle.material = null;
                eventIconElements.backgroundCircle.color = lockedEventIconColor;
            }

            timelineIcons.Add(evt, eventIconElements);
        }

        /// <summary>
        /// Places a year title over the year's span, sized to its width. It shows the absolute
        /// year, with AD for 0 and above and BC otherwise: -1000 shows 1000 with BC, and 30 shows
        /// 30 AD.
        /// </summary>
        private void AddYearLabel(float yearXPosition, float yearWidth, int yearNumber)
        {
            RectTransform rectTransform = (RectTransform)InstantiatePrefab(elements.yearTitlePrefab, elements.yearScrollArea).transform;

            Vector3 pos = rectTransform.anchoredPosition;
            pos.x = yearXPosition;
            rectTransform.anchoredPosition = pos;

            Vector2 size = rectTransform.sizeDelta;
            size.x = yearWidth;
            rectTransform.sizeDelta = size;

            Text textComp = rectTransform.GetComponent<Text>();
            textComp.text = Math.Abs(yearNumber) + " " + (yearNumber >= 0 ? "AD" : "BC ");
        }

        /// <summary>
        /// Places one divider in the year strip, squeezed to 25%–85% of its height, and a second at
        /// the same x in the icon strip with the prefab's anchors. Returns the width of the
        /// year-strip divider, which the caller adds to the running x.
        /// </summary>
        private float AddDivider(float yearXPosition)
        {
            RectTransform rectTransform = (RectTransform)InstantiatePrefab(elements.dividerPrefab, elements.yearScrollArea).transform;

            Vector3 pos = rectTransform.localPosition;
            pos.x = yearXPosition;
            rectTransform.localPosition = pos;

            rectTransform.anchorMin = new Vector2(rectTransform.anchorMin.x, 0.25f);
            rectTransform.anchorMax = new Vector2(rectTransform.anchorMax.x, 0.85f);

            RectTransform rectTransform2 = (RectTransform)InstantiatePrefab(elements.dividerPrefab, elements.eventIconScrollArea).transform;

            Vector3 pos2 = rectTransform2.localPosition;
            pos2.x = yearXPosition;
            rectTransform2.localPosition = pos2;

            return rectTransform.rect.width;
        }

        /// <summary>
        /// Every click is logged and shows the back button, even on the selected icon. Selecting a
        /// new event must shrink the old icon before ChangeTimelineEvent replaces
        /// CurrentTimelineEvent, since DeactiveCurrentEvent finds the old icon through that
        /// property. Clicking the selected icon again changes nothing else.
        /// </summary>
        private void HandleEventIconClicked(TimelineEvent evt)
        {
            new LogFaithMetricEventTask("TL", evt.ContentID).Execute();
            new SendMixPanelEventTask("Timeline story clicked", Pairing.Of("Story id", evt.ContentID)).Execute();
            elements.backButton.gameObject.SetActive(true);

            RectTransform iconRectTransform = this.timelineIcons[evt].RectTransform;

            if (evt != detailsController.CurrentTimelineEvent)
            {
                // Contains scans the whole stack; Deactivate clears it, so reopening the screen
                // requests content again.
                if (!loadEventsStack.Contains(evt))
                {
                    evt.Definition.GetLocaliseContentTask().Execute();
                    loadEventsStack.Push(evt);
                }

                this.DeactiveCurrentEvent();
                this.UpdateNotification(evt, timelineIcons[evt]);

                iconRectTransform.localScale = Vector3.one * EVENT_SELECTED_SCALE;
                // Clears the event's own BibleStory notification once it is viewed.
                new RemoveNotificationTask(NotificationType.BibleStory, evt.ContentID).Execute();

                detailsController.ChangeTimelineEvent(evt);
            }
        }

        /// <summary>
        /// Shows the badge when the event has its own BibleStory notification or any of its prompts
        /// has a Prompt notification; an empty prompt list adds nothing.
        /// </summary>
        private void UpdateNotification(TimelineEvent evt, TimelineEventIconElements evtIconElements)
        {
            NotificationData notificationData = this.profile.NotificationData;

            bool notification = notificationData.Get(NotificationType.BibleStory, evt.ContentID) != null;

            if (!notification)
            {
                notification = evt.Definition.PromptContentList.Any(promptID => notificationData.Get(NotificationType.Prompt, promptID) != null);
            }

            evtIconElements.notification.gameObject.SetActive(notification);
        }

        /// <summary>
        /// Shrinks the selected icon back to scale 1 and clears the details panel; with no
        /// selection nothing happens. The selected event must be a key of timelineIcons, or the
        /// lookup throws.
        /// </summary>
        public void DeactiveCurrentEvent()
        {
            if (this.detailsController.CurrentTimelineEvent != null)
            {
                RectTransform iconRectTransform = this.timelineIcons[this.detailsController.CurrentTimelineEvent].RectTransform;
                iconRectTransform.localScale = Vector3.one;

                this.detailsController.ClearCurrentEvent();
            }
        }

        /// <summary>
        /// Unloads the localised content of every bible story and empties the stack, so each
        /// event's content is requested afresh on the next visit.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
            this.gameDefinitions.BibleStories.Values.ForEach(bs => bs.UnloadLocaliseContent());
            this.loadEventsStack.Clear();
            
        }

        /// <summary>
        /// Keeps a marker on screen for badges scrolled out of view. Badge x positions are compared
        /// with Screen.width as pixels; an off-screen badge is clamped to the nearest edge and
        /// counted under that clamped position. Badges that clamp to the same position share one
        /// overlay copy, made the first time that position appears. For example, badges at x -300
        /// and -900 with equal y and z both become x 0.
        /// </summary>
        public override void GameLateUpdate(float dt)
        {
            base.GameLateUpdate(dt);

            offscreenIcons.Clear();

            foreach(TimelineEventIconElements element in timelineIcons.Values)
            {
                if(element.notification.gameObject.activeSelf)
                {
                    Vector3 pos = element.notification.position;

                    if(pos.x < 0 || pos.x > Screen.width)
                    {
                        float newX = Mathf.Clamp(pos.x, 0, Screen.width);
                        pos.x = newX;

                        if(! offscreenIcons.ContainsKey(pos))
                        {
                            offscreenIcons[pos] = 0;
                        }

                        offscreenIcons[pos]++;

                        // Overlays are created once per position and kept; later frames only show
                        // or hide them.
                        if(!overlayedNotifications.ContainsKey(pos))
                        {
                            GameObject notification = UnityEngine.Object.Instantiate(element.notification.gameObject);

                            //Conversion
                            {
                                Transform trans = notification.transform;

                                // Parenting to the badge's parent without keeping world values
                                // gives the copy the badge's local layout; it is then moved under
                                // timeline with its world size kept.
                                trans.SetParent(element.notification.parent, false);
                                trans.SetParent(elements.timeline, true);

                                trans.position = pos;
                            }

                            overlayedNotifications.Add(pos, notification);
                        }
                    }
                }
            }

            // Shows only the overlays whose position had an off-screen badge this frame; the
            // others are hidden but not destroyed.
            foreach(Vector3 overlayedPos in overlayedNotifications.Keys)
            {
                GameObject overlayedIcon = overlayedNotifications[overlayedPos];

                overlayedIcon.gameObject.SetActive(offscreenIcons.ContainsKey(overlayedPos));
            }
        }
    }
}
