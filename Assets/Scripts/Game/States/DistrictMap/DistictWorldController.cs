/*
 * Builds the world for one district and wires up its child controllers. Initialisation loads the
 * background asset and the district scene, finds the World and instantiates the background, then
 * creates the quest, quest-point, camera, citizen, tooltip and reward controllers in that order.
 * Activation activates those children and passes the World to the quest-point and tooltip
 * controllers, so SetupWorld must have run first. A quest-point click can arrive as a
 * "QuestPointClicked" event from the World or through the callback handed to the quest-point
 * controller. Both paths end in HandleQuestPointClicked, which bubbles a QuestCanvasArgs up to the
 * parent state.
 */
using UnityEngine;

using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Quests;
using Assets.Scripts.Game.States.PlayModule;
using Assets.Scripts.Game.States.ValtevoMap;
using Assets.Scripts.Game.UI.Controller;

using Ray2D = UnityEngine.Ray2D;

using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Components;
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.States.DistrictMap
{
    public class DistictWorldController : AbstractWorldController
    {
        /// <summary>
        /// Loaded during initialisation and instantiated in SetupWorld; Destroy removes that
        /// instance.
        /// </summary>
        private readonly AssetID BACKGROUND_ASSET = new AssetID("Valtevo/Background");

        private DistrictInfo district;

        private string districtScenePath;

        private DistrictCameraController districtCameraController;
        private CitizenController citizenController;

        private NotificationTooltipController notificationTooltipController;
        private CitizenRewardsController citizenRewardsController;

        private ParticleSystem beaconParticleSystem;

        private GameObject background;

        private QuestController questController;
        private DistrictQuestPointController questPointController;

        public DistictWorldController(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            // initData must be the district ID string. The same value is passed on unchanged to
            // the camera and citizen controllers.
            var districtID = (string)initData;
            var profile = (CubeProfile)GM.User.Profile;
            district = profile.DistrictData.Districts[districtID];

            var tasks = base.GetInitialisationTasks(initData);

            //assests setup
            tasks.Add(CreateLoadAssetsTask(BACKGROUND_ASSET));
            // The scene path is always taken from the city named "Valtevo"; throws if the district
            // is not defined there.
            districtScenePath = ((GameManager)GM).GameDefinitions.Cities["Valtevo"].Districts[district.DistrictID].ScenePath;
            // Queued ahead of SetupWorld so the chain loads the scene before FindObjectOfType
            // looks for its World.
            tasks.Add(new LoadSceneTask(districtScenePath));

            //setup
            tasks.AddFunctionCallTask(SetupWorld);

            //controllers
            tasks.Add(CreateController(out questController).GetInitialisationTasks());
            // questController is created just above because its reference goes into these args,
            // along with HandleQuestPointClicked as the click callback.
            tasks.Add(CreateController(out questPointController).GetInitialisationTasks(
                new DistrictQuestPointControllerArgs(district, questController, HandleQuestPointClicked)));
            tasks.Add(CreateController(out districtCameraController).GetInitialisationTasks(initData));
            tasks.Add(CreateController(out citizenController).GetInitialisationTasks(initData));

            tasks.Add(CreateController(out notificationTooltipController).GetInitialisationTasks());
            var citizenRewardsArgs = new CitizenRewardsArgs(district);
            tasks.Add(CreateController(out citizenRewardsController).GetInitialisationTasks(citizenRewardsArgs));

            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var tasks = base.GetActivationTasks(activationData);

            tasks.Add(districtCameraController.GetActivationTasks());
            tasks.Add(citizenController.GetActivationTasks());
            tasks.Add(citizenRewardsController.GetActivationTasks());

            tasks.Add(questController.GetActivationTasks());
            
            // World is the instance found in SetupWorld; DistrictQuestPointController casts its
            // activation data back to World.
            tasks.Add(questPointController.GetActivationTasks(World));

            // The lambda reads World.gameObject only when it is invoked, not while the chain is
            // assembled.
            tasks.AddTaskDelegate(() => notificationTooltipController.GetActivationTasks(World.gameObject));
            
            return tasks;
        }

        private void SetupWorld()
        {
            SetWorld(UnityEngine.Object.FindObjectOfType<World>());

            background = UnityEngine.Object.Instantiate(GetLoadedObject(BACKGROUND_ASSET)) as GameObject;

            // evt.Data must be an InteractiveObject. Its GameObject name is the quest point name
            // used with this district's ID to look up the quest.
            World.AddEventListener("QuestPointClicked", (BubbleEvent evt) =>
            {
                var clickedObject = (InteractiveObject) evt.Data;
                var quest = questController.GetQuestAtPoint(clickedObject.gameObject.name, district.DistrictID);
                HandleQuestPointClicked(clickedObject.GetComponent<QuestPoint>(), quest);
            });
        }

        private void HandleQuestPointClicked(QuestPoint questPoint, Quest quest)
        {
            // A null or completed quest is ignored, so clicking an empty or finished point does
            // nothing.
            if (quest != null && !quest.Complete)
           {
                var questCanvasArgs = new QuestCanvasArgs(quest)
                {
                    NPCSprite = questPoint.NPC,
                    backgroudSprite = questPoint.Background,
                    QuestInfo = quest.QuestInfo
                };

                // DistrictMapState listens for this event on this controller and opens the quest
                // canvas with these args.
                BubbleEventUp("QuestPointClicked", questCanvasArgs);
            }
        }

        public override void Destroy()
        {
            base.Destroy();

            // The background is instantiated by this class rather than by a child controller, so
            // it is destroyed here explicitly.
            UnityEngine.Object.Destroy(background);
        }

        public void SetCamerControllerEnabled(bool value)
        {
            // State changes only when the requested value differs from the current one, so
            // repeated calls with the same value do nothing.
            if (value && !districtCameraController.IsActive)
            {
                districtCameraController.Activate();
            }
            else if (!value && districtCameraController.IsActive)
            {
                districtCameraController.Deactivate();
            }
        }

        public Camera GetWorldCamera()
        {
            // DistrictMapState uses this camera to turn a clicked world position into a screen
            // point.
            return districtCameraController.Camera;
        }
    }
}
