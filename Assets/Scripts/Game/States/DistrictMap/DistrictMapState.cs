/*
 * Runs the district map game state. Initialisation reads DistrictMapStateChangeArgs, starts the
 * looping theme, and creates the UI canvas controllers, the flying-firebug controller and the
 * district world controller. It subscribes to world events only after all of them have
 * initialised. Activation runs HUD and world activation in sequence, adds quest timers when the
 * district has quests, and logs analytics. A generous-citizen click sends a stream of firebugs
 * from the clicked spot to the currency icon, showing one unit per arrival and committing a
 * transaction per full batch; Deactivate commits a batch still in flight. Quest-point clicks open
 * the quest canvas and hide the HUD until that canvas is deactivated.
 */
using UnityEngine;

using System.Linq;

using AudioClip = UnityEngine.AudioClip;

using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Audio;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.Quests;
using Assets.Scripts.Game.States.PlayModule;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Game.UI.Controller.HUD;
using Assets.Scripts.Game.UI.Controller.NpcInteraction;

using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.States.DistrictMap
{
    public class DistrictMapState : AbstractGameState
    {
        protected DistictWorldController districtWorldController;
        protected CameraFeedbackCanvasController cameraFeedbackController;
        protected ValtevoHudController hudController;
        protected CurrencyIndicatorController currencyIndicatorController;
        protected NotificationPanelController notificationsController;
        protected NpcInteractionScreenController npcInteractionScreenController;
        protected QuestCanvasController questCanvasController;
        protected DistrictDarknessOverlayCanvasController darknessOverlayCanvasController;

        private FlyingFirebugController flyingFirebugController;

        private QuestTimerCanvasController questTimerCanvasController;

        /// <summary>
        /// Running total of arrived firebugs in this state. Every multiple of
        /// GENEROUS_CITIZEN_WORTH marks a finished batch; for example, with a worth of 5, the 5th
        /// and 10th arrivals each trigger a transaction.
        /// </summary>
        private int firebugsArrivedCount;

        private string districtID;
        private DistrictMapStateChangeArgs args;
        private DistrictInfo districtInfo;

        /// <summary>
        /// Read from GameConfig in the constructor. It is the number of firebugs spawned per click,
        /// the amount credited per transaction and the modulo divisor, so it must be nonzero.
        /// </summary>
        private readonly int GENEROUS_CITIZEN_WORTH;

        /// <summary>
        /// Set to the batch size on a click and decremented per arrival. A positive value at
        /// Deactivate means arrivals were still pending.
        /// </summary>
        private float firebugCurrencyLeftToAdd;

        public DistrictMapState(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
            // Default delay; overridden in initialisation when args.Delay has a value.
            LoadingScreenDelay = 2.0f;

            GENEROUS_CITIZEN_WORTH = GameConfig.RewardValues.GenerousCitizen.Firebugs;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain tasks = base.GetInitialisationTasks(initData);
            // initData must be DistrictMapStateChangeArgs. It is kept so activation can read
            // ShowHud.
            args = (DistrictMapStateChangeArgs)initData;

            districtID = args.District;
            districtInfo = ((CubeProfile)GM.User.Profile).DistrictData.Districts[districtID];

            if (args.Delay != null)
            {
                LoadingScreenDelay = args.Delay.Value;
            }

            if (args.FadeTime != null)
            {
                LoadingScreenFadeTime = args.FadeTime.Value;
            }

            //Assets setup
            tasks.Add(CreateLoadAssetsTask(AudioDefines.Music.ValtevoTheme), true);
            // The clip is looked up inside the delegate, so GetLoadedObject runs when this step is
            // reached rather than while the chain is built.
            tasks.AddTaskDelegate(() => new PlayLoopingAudioTask(GetLoadedObject(AudioDefines.Music.ValtevoTheme) as AudioClip, AudioChannelType.Music), true);

            //Ui channel setup
            CreateController(out darknessOverlayCanvasController);
            // Controllers are created immediately rather than as tasks, so the event hooks below
            // can be attached right away.
            CreateController(out cameraFeedbackController);
            CreateController(out hudController);
            CreateController(out currencyIndicatorController);
            CreateController(out notificationsController);
            CreateController(out npcInteractionScreenController);
            CreateController(out questCanvasController);

            CreateController(out flyingFirebugController);

            // Closing the quest canvas restores the HUD that HandleQuestPointClicked hid.
            questCanvasController.Deactivated += (abstractController) =>
            {
                EnableHud();
            };

            questCanvasController.UpdateWorldQuestPoints = () =>
            {
                // Sends the request down the controller tree, where DistrictQuestPointController
                // listens under UPDATE_QUEST_POINTS_EVENT, which has the same string.
                BubbleEventDown("UpdateWorldQuestPoints");
            };

            //World channel setup
            CreateController(out districtWorldController);

            tasks.Add(darknessOverlayCanvasController.GetInitialisationTasks(), true);
            tasks.Add(cameraFeedbackController.GetInitialisationTasks(districtID), true);
            tasks.Add(hudController.GetInitialisationTasks(new ValtevoHudControllerArgs(districtID)), true);
            tasks.Add(npcInteractionScreenController.GetInitialisationTasks(), true);
            tasks.Add(currencyIndicatorController.GetInitialisationTasks(), true);
            tasks.Add(notificationsController.GetInitialisationTasks(), true);
            tasks.Add(districtWorldController.GetInitialisationTasks(districtID), true);
            tasks.Add(questCanvasController.GetInitialisationTasks(), true);
            tasks.Add(flyingFirebugController.GetInitialisationTasks(), true);

            //Controller events setup
            tasks.AddFunctionCallTask(SetupFlyingFirebugsController);
            // Listeners are attached in a task queued after every initialisation task, once the
            // world controller's own setup has run.
            tasks.AddFunctionCallTask(() =>
            {
                districtWorldController.AddEventListener("QuestPointClicked", HandleQuestPointClicked);
                districtWorldController.AddEventListener("ContactClicked", HandleContactClicked);
                districtWorldController.AddEventListener("GenerousCitizenClicked", HandleGenerousCitizenClicked);
            });

            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain tasks = base.GetActivationTasks(activationData);

            tasks.Add(GetHudControllerActivationTasks(), true);

            // Activated immediately, outside the chain, with start and end at Vector2.zero.
            // HandleGenerousCitizenClicked sets real positions before queuing any spawns.
            var flyingFirebugArgs = new FlyingFirebugControllerArgs(null, Vector2.zero, Vector2.zero, 1.0f, 1.0f);
            flyingFirebugController.Activate(activationData: flyingFirebugArgs);

            //hud links
            tasks.AddFunctionCallTask(()=>
            {
                // The HUD's map button leaves this state for ValtevoMapState.
                hudController.OnMapClicked += ToValtevoMap;
            });

            //quests setup

            if (districtInfo.QuestCount > 0)
            {
                // Created only when the district has at least one quest; otherwise
                // questTimerCanvasController stays null.
                CreateController(out questTimerCanvasController);
                tasks.Add(questTimerCanvasController.GetInitialiseAndActivateTasks(districtInfo, districtInfo));
            }

            //tracking
            tasks.Add(new LogFaithMetricEventTask(FaithMetricDefines.DistrictEvents[districtID]));
            tasks.Add(new SendMixPanelEventTask("District visited", Pairing.Of("District", districtInfo.Definition.Name)));

            return tasks;
        }

        public override void Deactivate()
        {
            base.Deactivate();

            // When the state is left mid-flight, the full batch worth is credited at once. The
            // counter is zeroed so a second Deactivate does not credit it again.
            if (firebugCurrencyLeftToAdd > 0)
            {
                firebugCurrencyLeftToAdd = 0;

                new ReceiveFirebugsTransactionTask("GenerousCitizen", GENEROUS_CITIZEN_WORTH).Execute();
            }
        }

        /// <summary>
        /// The world controller activates after the darkness overlay and camera feedback. The HUD
        /// is skipped entirely when args.ShowHud is false.
        /// </summary>
        protected virtual TaskChain GetHudControllerActivationTasks()
        {
            // HUD panels activate one after another, in the order added here.
            var tasks = new TaskChain();

            tasks.Add(darknessOverlayCanvasController.GetActivationTasks());
            tasks.Add(cameraFeedbackController.GetActivationTasks());
            tasks.Add(districtWorldController.GetActivationTasks());

            if (args.ShowHud)
            {
                tasks.Add(hudController.GetActivationTasks());
            }

            tasks.Add(currencyIndicatorController.GetActivationTasks());
            tasks.Add(notificationsController.GetActivationTasks());

            return tasks;
        }

        private void SetupFlyingFirebugsController()
        {
            flyingFirebugController.OnFirebugArrived += () =>
            {
                ++firebugsArrivedCount;

                // The displayed currency rises by one on each arrival, while the profile itself is
                // credited in whole batches below.
                currencyIndicatorController.AdjustCurrencyAmount(1);
                --firebugCurrencyLeftToAdd;

                // With a worth of 10, the 10th and 20th arrivals each execute one transaction of
                // 10.
                if (firebugsArrivedCount % GENEROUS_CITIZEN_WORTH == 0)
                {
                    new ReceiveFirebugsTransactionTask("GenerousCitizen", GENEROUS_CITIZEN_WORTH).Execute();
                }
            };

            flyingFirebugController.OnSpawnQueueDepleted += () =>
            {
                // Camera control, switched off when the burst started, returns once every queued
                // firebug has spawned.
                districtWorldController.SetCamerControllerEnabled(true);
            };
        }

        private void HandleGenerousCitizenClicked(BubbleEvent bubbleEvent)
        {
            // Data must be a Vector3 world position. The district camera converts it to a screen
            // point to use as the start, matching the screen-space currency icon used as the end.
            var worldPos = (Vector3)bubbleEvent.Data;
            var screenPoint = districtWorldController.GetWorldCamera().WorldToScreenPoint(worldPos);

            // Stays off until OnSpawnQueueDepleted re-enables it.
            districtWorldController.SetCamerControllerEnabled(false);

            flyingFirebugController.SetEndPosition(currencyIndicatorController.FirebugIconPosition);
            flyingFirebugController.SetStartPosition(screenPoint);

            firebugCurrencyLeftToAdd = GENEROUS_CITIZEN_WORTH;

            // Queues one firebug per currency unit in the batch.
            flyingFirebugController.QueueFirebugsToSpawn(GENEROUS_CITIZEN_WORTH, 0.1f);
        }

        private void HandleQuestPointClicked(BubbleEvent bubbleEvent)
        {
            // The `as` cast yields null if Data is not a QuestCanvasArgs; the value is passed to
            // the canvas as is.
            var questCanvasArgs = bubbleEvent.Data as QuestCanvasArgs;
            questCanvasController.Activate(activationData: questCanvasArgs);

            DisableHud();
        }

        private void HandleContactClicked(BubbleEvent evt)
        {
        }

        private void ToValtevoMap()
        {
            GM.SetNextState<ValtevoMap.ValtevoMapState>();
        }

        protected virtual void EnableHud()
        {
            ActivateControllers(hudController, currencyIndicatorController, notificationsController);
        }

        protected virtual void DisableHud()
        {
            DeactivateControllers(hudController, currencyIndicatorController, notificationsController);
        }

        protected static void DeactivateControllers(params AbstractCanvasController[] controllers)
        {
            // Only controllers that are currently active are deactivated, so repeated calls leave
            // already-inactive ones alone.
            foreach (var controller in controllers.Where(controller => controller.IsActive))
            {
                controller.Deactivate();
            }
        }

        protected static void ActivateControllers(params AbstractCanvasController[] controllers)
        {
            // Mirrors DeactivateControllers: only inactive controllers are activated.
            foreach (var controller in controllers.Where(controller => !controller.IsActive))
            {
                controller.Activate();
            }
        }
    }
}
