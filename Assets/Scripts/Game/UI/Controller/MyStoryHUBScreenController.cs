/*
 * Runs the MyStory hub screen, a tab bar whose tabs each show one of five sub-controllers, plus a
 * small narrative intro screen controller. The constructor builds every sub-controller up front.
 * Initialisation loads the hub canvas, wires the tab buttons and event listeners, then runs each
 * sub-controller's own init tasks. Activation picks the first tab from MyStoryHUBArgs.Destination.
 * Every tab change goes through TriggerStateSwitch, then UpdateHUBTabs to swap the highlight
 * images, then SwitchSubState to deactivate the current sub-controller and activate the next. A
 * Loading flag blocks further switches until the new one reports it has loaded.
 */
namespace Assets.Scripts.Game.UI.Controller
{
    using System;
    using System.Collections.Generic;
    using global::Assets.Scripts.Engine.Assets;
    using global::Assets.Scripts.Engine.Game;
    using global::Assets.Scripts.Engine.Task;
    using global::Assets.Scripts.Engine.Utils.Extensions;
    using global::Assets.Scripts.Game.States.ValtevoMap;
    using global::Assets.Scripts.Game.States.MyStoryHUB;
    using global::Assets.Scripts.Game.States.MyStoryHUB.Posts;
    using global::Assets.Scripts.Game.States.MyStoryHUB.Tasks;
    using global::Assets.Scripts.Game.UI.Controller.HUB;
    using global::Assets.Scripts.Game.UI.Elements;
    using UnityEngine;
    using UnityEngine.UI;

    public class MyStoryHUBScreenController : AbstractCanvasController
    {
        /// <summary>
        /// Event names registered in InitialiseUI. TO_PROFILE forwards its payload to the profile
        /// sub-controller, and TO_STORY_RESPONSE reads a HubPrompt payload if there is one.
        /// </summary>
        public const string TO_PROFILE = "ToProfile";
        public const string TO_COMMUNITY_FEED = "ToCommunityFeed";
        public const string TO_STORY_RESPONSE = "ToStoryResponse";

        private HUBButton newsButton;
        private HUBButton profileButton;
        private HUBButton findUsersButton;
        private HUBButton creationsButton;

        /// <summary>
        /// The tab shown as selected, so UpdateHUBTabs can turn its highlight off again; null until
        /// the first switch.
        /// </summary>
        private HUBButton previousSelectedButton = null;

        /// <summary>
        /// The sub-controller currently shown; null before the first switch and between Deactivate
        /// and the next lookup in SwitchSubState.
        /// </summary>
        private AbstractCanvasController activeSubController;
        /// <summary>
        /// Holds one instance per type. SwitchSubState looks entries up by typeof(T), so any type a
        /// To* method switches to must be registered here or the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<Type, AbstractController> subControllers;

        /// <summary>
        /// Set just before a sub-controller is activated and cleared by SubstateLoaded; while it is
        /// true, SwitchSubState ignores requests.
        /// </summary>
        private bool Loading { get; set; }

        public MyStoryHUBScreenController(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
        {
            this.subControllers = new Dictionary<Type, AbstractController>();

            // Covers every type that ToCommunityFeed, ToProfile, ToFindUsers and both ToCreation
            // overloads switch to.
            System.Type[] controllerTypes = new Type[] 
            {
                typeof(CommunityFeedController),
                typeof(MyStoryProfileController),
                typeof(FindUsersScreenController),
                typeof(NewPrayerController),
                typeof(PrayerCreationToolController)
            };

            foreach (var type in controllerTypes)
            {
                var controller = this.CreateController(type);
                this.subControllers.Add(type, controller);
            }
        }

        /// <summary>
        /// Order matters: the canvas asset must be loaded before InitialiseUI instantiates it. The
        /// sub-controller chain is passed as a delegate, not built at this point.
        /// </summary>
        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var chain = base.GetInitialisationTasks(initData);
            chain.Add(this.CreateLoadAssetsTask(new AssetID[] { UICanvasNames.MyStoryHUB }), true);
            chain.AddFunctionCallTask(this.InitialiseUI, true);

            chain.AddTaskDelegate(this.GetSubControllerInitTasks, true);
            return chain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var chain = base.GetActivationTasks(activationData);

            // Precondition: activationData must be a MyStoryHUBArgs; any other type makes this
            // cast throw.
            MyStoryHUBArgs args = (MyStoryHUBArgs)activationData;

            // Each case queues exactly one switch. Any destination not listed here, including the
            // default value, opens the community feed.
            switch (args.Destination)
            {
                case (StoryHUBDestination.Followers):
                    {
                        // Opens the signed-in user's own profile with the flag true and the
                        // Followers destination. ToProfile() passes false and Default instead.
                        chain.AddFunctionCallTask(() => this.TriggerStateSwitch(() => this.ToProfile(new MyStoryProfileControllerArgs(new MyStoryHUBUser(Manager.User), true, MyStoryProfileDestination.Followers))), true);
                        break;
                    }
                case (StoryHUBDestination.CreatePrayer):
                    {
                        chain.AddFunctionCallTask(() => this.TriggerStateSwitch(() => this.ToCreation()), true);
                        break;
                    }
                case (StoryHUBDestination.ResponsePrayer):
                    {
                        // Waits for the end of the frame, then opens the creation tool as a
                        // private post, with args.Data as the inspiration text and -1 as the
                        // prompt ID. The outer chain only calls wrapupTask.Execute.
                        var wrapupTask = new TaskChain();
                        wrapupTask.Add(new WaitTillEndOfFrameTask(), true);
                        wrapupTask.AddFunctionCallTask(() =>
                        {
                            this.TriggerStateSwitch(() => this.ToCreation(new PrayerCreationToolControllerArgs(PrayerVisibilityType.Private, args.Data.ToString(), -1)));
                        }, true);
                        chain.AddFunctionCallTask(wrapupTask.Execute, true);
                        break;
                    }
                case (StoryHUBDestination.UserProfile):
                    {
                        chain.AddFunctionCallTask(() => this.TriggerStateSwitch(() => this.ToProfile()), true);
                        break;
                    }
                default:
                    {
                        chain.AddFunctionCallTask(()=> this.TriggerStateSwitch(()=> this.ToCommunityFeed()), true);
                        break;
                    }
            }
            // Queued after the switch task, so it is logged once the first tab's switch has been
            // requested.
            chain.AddFunctionCallTask(()=> this.GALogScreenLoaded(), true);
            return chain;
        }

        /// <summary>
        /// Runs only after the MyStoryHUB canvas asset has loaded. The four tabs are found by the
        /// child names News, Profile, FindUsers and Creations under the root.
        /// </summary>
        private void InitialiseUI()
        {
            this.InstantiateRootElement(UICanvasNames.MyStoryHUB, false);

            this.newsButton = new HUBButton(this.RootTransform.GetComponentNamed<RectTransform>("News"));
            this.profileButton = new HUBButton(this.RootTransform.GetComponentNamed<RectTransform>("Profile"));
            this.findUsersButton = new HUBButton(this.RootTransform.GetComponentNamed<RectTransform>("FindUsers"));
            this.creationsButton = new HUBButton(this.RootTransform.GetComponentNamed<RectTransform>("Creations"));

            this.AddButtonListener(this.newsButton.button, () => this.TriggerStateSwitch(() => this.ToCommunityFeed()));

            this.AddButtonListener(this.profileButton.button, () => this.TriggerStateSwitch(() => this.ToProfile()));
            this.AddButtonListener(this.findUsersButton.button, () => this.TriggerStateSwitch(() => this.ToFindUsers()));
            this.AddButtonListener(this.creationsButton.button, () => this.TriggerStateSwitch(() => this.ToCreation()));

            // Exit is not routed through TriggerStateSwitch, so it moves to the map state even
            // while a sub-controller is inactive or loading.
            this.AddButtonListener(this.RootTransform, "ExitButton", this.ToMap);

            this.AddEventListener(MyStoryHUBScreenController.TO_PROFILE, (obj) => this.TriggerStateSwitch(() => this.ToProfile(obj)));
            this.AddEventListener(MyStoryHUBScreenController.TO_COMMUNITY_FEED, (obj) => {
                // Waits three frames before switching to the community feed tab.
                var wrapupTask = new TaskChain();
                wrapupTask.Add(new WaitTillEndOfFrameTask(),true);
                wrapupTask.Add(new WaitTillEndOfFrameTask(),true);
                wrapupTask.Add(new WaitTillEndOfFrameTask(),true);
                wrapupTask.AddFunctionCallTask(() =>
                       this.TriggerStateSwitch(() => this.ToCommunityFeed()), true);
                wrapupTask.Execute();
            });
            // With a HubPrompt payload, the prompt's Description becomes the inspiration text and
            // its ID is passed on. Any other payload, including null, gives an empty string and
            // -1.
            this.AddEventListener(MyStoryHUBScreenController.TO_STORY_RESPONSE, (obj) =>
            {
                string inspriationID = String.Empty;
                int id = -1;

                HubPrompt prompt = obj as HubPrompt;
                if (prompt != null)
                {
                    inspriationID = prompt.Description;
                    id = prompt.ID;
                }

                this.TriggerStateSwitch(() => this.ToCreation(new PrayerCreationToolControllerArgs(PrayerVisibilityType.Private, inspriationID, id)));
            });

            // Passes the payload unchanged to PrayerCreationToolController. The Creations tab
            // button opens NewPrayerController instead.
            this.AddEventListener("CreatePost", (obj) => this.TriggerStateSwitch(() => this.ToCreation(obj)));
        }

        /// <summary>
        /// Adds each sub-controller's initialisation tasks, with no init data, in the dictionary's
        /// enumeration order.
        /// </summary>
        private ITask GetSubControllerInitTasks()
        {
            var chain = new TaskChain();

            foreach (var controller in this.subControllers.Values)
            {
                chain.Add(controller.GetInitialisationTasks(), true);
            }
            return chain;
        }

        #region Transition Functions

        /// <summary>
        /// Pairs a tab's Button with its "ImageOn" and "ImageOff" child images, found by name under
        /// the given transform.
        /// </summary>
        private class HUBButton
        {
            public Button button;
            public Image imageOff;
            public Image imageOn;

            public HUBButton(RectTransform parent)
            {
                button = parent.GetComponent<Button>();
                imageOn = parent.GetComponentNamed<Image>("ImageOn");
                imageOff = parent.GetComponentNamed<Image>("ImageOff");
            }
        }

        /// <summary>
        /// Calls SwitchFunc only when no sub-controller has been shown yet or the current one
        /// reports IsActive; otherwise the request is dropped.
        /// </summary>
        private void TriggerStateSwitch(Action SwitchFunc)
        {
            if (this.activeSubController == null || activeSubController.IsActive)
            {
                SwitchFunc.Invoke();
            }
        }

        private void ToCommunityFeed()
        {
            this.UpdateHUBTabs(this.newsButton);
            this.SwitchSubState<CommunityFeedController>();
        }

        /// <summary>
        /// Opens the blank creation screen, NewPrayerController. The overload that takes a payload
        /// opens PrayerCreationToolController; both highlight the Creations tab.
        /// </summary>
        private void ToCreation()
        {
            this.UpdateHUBTabs(this.creationsButton);
            this.SwitchSubState<NewPrayerController>();
        }

        private void ToCreation(object obj)
        {
            this.UpdateHUBTabs(this.creationsButton);
            this.SwitchSubState<PrayerCreationToolController>(obj);
        }

        private void ToProfile(object obj)
        {
            this.UpdateHUBTabs(this.profileButton);
            this.SwitchSubState<MyStoryProfileController>(obj);
        }

        /// <summary>
        /// Opens the signed-in user's profile with the flag false and the Default destination.
        /// </summary>
        private void ToProfile()
        {
            this.UpdateHUBTabs(this.profileButton);
            this.SwitchSubState<MyStoryProfileController>(new MyStoryProfileControllerArgs(new MyStoryHUBUser(Manager.User),false,MyStoryProfileDestination.Default));
        }

        private void ToFindUsers()
        {
            this.UpdateHUBTabs(this.findUsersButton);
            this.SwitchSubState<FindUsersScreenController>();
        }

        /// <summary>
        /// Example: switching from News to Profile shows News's ImageOff and hides its ImageOn,
        /// then does the reverse for Profile. Passing the already-selected button turns it off and
        /// straight back on, so it stays highlighted.
        /// </summary>
        private void UpdateHUBTabs(HUBButton button)
        {
            if (this.previousSelectedButton != null)
            {
                this.previousSelectedButton.imageOn.gameObject.SetActive(false);
                this.previousSelectedButton.imageOff.gameObject.SetActive(true);
            }
            button.imageOn.gameObject.SetActive(true);
            button.imageOff.gameObject.SetActive(false);

            this.previousSelectedButton = button;
        }

        private void ToMap()
        {
            Manager.SetNextState<ValtevoMapState>();
        }

        /// <summary>
        /// The current sub-controller is deactivated before the next one is looked up and
        /// activated. Loading is set before Activate, so a completion callback that fires right
        /// away still leaves the flag cleared.
        /// </summary>
        private void SwitchSubState<T>(object obj = null) where T : AbstractCanvasController
        {
            if (this.Loading == false)
            {
                if (this.activeSubController != null)
                {
                    this.activeSubController.Deactivate();
                    this.activeSubController = null;
                }
                this.Loading = true;
                this.activeSubController = (AbstractCanvasController)this.subControllers[typeof(T)];
                this.activeSubController.Activate(this.SubstateLoaded, obj);
            }
        }

        /// <summary>
        /// The completion callback passed to Activate; it reopens SwitchSubState for the next
        /// request.
        /// </summary>
        private void SubstateLoaded()
        {
            this.Loading = false;
        }
        #endregion
    }

    /// <summary>
    /// Shows the narrative intro canvas. Once the game state raises "LoadingScreenComplete", it
    /// plays the animated text and deactivates itself when the animation finishes.
    /// </summary>
    public class NarrativeIntroController : AbstractCanvasController
    {
        public NarrativeIntroController(GameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var chain = base.GetInitialisationTasks(initData);
            chain.Add(this.CreateLoadAssetsTask(new AssetID[]{ UICanvasNames.NarrativeIntroScreen }), true);
            chain.AddFunctionCallTask(this.InitialiseUI, true);
            return chain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var chain = base.GetActivationTasks(activationData);
            chain.AddFunctionCallTask(this.ActivateUI, true);
            return chain;
        }

        private void InitialiseUI()
        {
            this.InstantiateRootElement(UICanvasNames.NarrativeIntroScreen, false);
        }

        private void ActivateUI()
        {
            // A new listener is added on every activation. The root must carry an
            // AnimatedNarrativeTextController, and Deactivate is passed to it as the completion
            // callback.
            Manager.CurrentGameState.AddEventListener("LoadingScreenComplete", ()=>this.RootTransform.GetComponent<AnimatedNarrativeTextController>().Animate(this.Deactivate, this.Manager.AudioManager));
        }
    }
}
