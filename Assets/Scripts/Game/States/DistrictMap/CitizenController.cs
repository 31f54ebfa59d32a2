/*
 * Keeps a district populated with walking citizens and shows one speech bubble at a time above one
 * of them. Initialisation loads the name tag and speech bubble prefabs, runs Init with the
 * district name, then loads every citizen character package. Activation hooks the click event,
 * finds or creates the container and fills the district up to its citizen cap. Each update,
 * GameUpdate tops the population back up from free spawn points and runs a timer that alternates
 * between showing a bubble and pausing. citizenCount rises when a spawn starts and falls when a
 * citizen leaves, so it includes spawns still in flight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Components;
using Assets.Scripts.Engine.Contact;
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Assets;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.States.DistrictMap.Task;
using Assets.Scripts.Game.WorldDefinition;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.States.DistrictMap
{
    internal class CitizenController : AbstractWorldController
    {
        /// <summary>
        /// Seconds a bubble stays up before RemoveSpeechBubble runs; the pause before the next
        /// bubble is drawn between the two interval values below.
        /// </summary>
        private const float SPEECH_BUBBLE_DURATION = 10;
        private const float MIN_SPEECH_BUBBLE_INTERVAL = 5;
        private const float MAX_SPEECH_BUBBLE_INTERVAL = 15;
        /// <summary>
        /// SetCitizenContainer reuses an existing child of World with this name instead of creating
        /// another one.
        /// </summary>
        private const string CITIZEN_CONTAINER_NAME = "Citizens";
        private const float BILLBOARD_OFFSET = 2.3f;
        private const float BILLBOARD_CAM_SIZE_RATIO = 0.1f;
        private const float SPEECH_BUBBLE_DISTANCE_FROM_CAMERA = 2f;
        private const float NAMETAG_DISTANCE_FROM_CAMERA = 4f;
        /// <summary>
        /// The cap is read from the district definition, so it is only usable after Init has set
        /// districtInfo.
        /// </summary>
        private int MaxActiveCitizens { get { return DistrictDefinition.MaxActiveCitizens; } }

        private readonly AssetID SPEECH_BUBBLE_ASSET_ID = new AssetID("Prefabs/Districts/Citizens/SpeechBubble");
        private readonly AssetID NAME_TAG_ASSET_ID = new AssetID("Prefabs/Districts/Citizens/NameTag");

        private const string PATH = "Prefabs/Districts/Citizens/";

        /// <summary>
        /// Null means the timer is counting toward a new bubble; non-null means it is counting
        /// toward removing the current one.
        /// </summary>
        private Citizen currentSpeechBubbleCitizen;
        private GameObject currentSpeechBubble;
        private List<Citizen> citizens;
        /// <summary>
        /// Spawns that have started but whose citizen has not arrived yet; GetEmptySpawnPoint skips
        /// their spawn points so GameUpdate does not send two spawns to one point.
        /// </summary>
        private List<SpawnCitizenTask> citizenSpawnTasks;
        private int citizenCount = 0;
        /// <summary>
        /// Only ever incremented, so each spawn task gets a distinct number.
        /// </summary>
        private int totalCitizensSpawned = 0;
        private float speechTimer;
        private Transform citizenContainer;

        private SpireLightData spireLightData;
        private DistrictData districtData;
        private DistrictInfo districtInfo;

        /// <summary>
        /// Per-type counts used as weights in ChooseCitizen; only Regular and Avatar are seeded.
        /// </summary>
        private Dictionary<Citizen.CitizenType, int> citizenCounts;

        private WorldDefinition.DistrictDefinition DistrictDefinition { get { return districtInfo.Definition; } }

        public CitizenController(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
            spireLightData = gameManager.Profile.SpireLightData;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var citizensTask = base.GetInitialisationTasks(initData);
            // Prefabs load before Init runs, since SetupFriend and NewSpeechBubbble instantiate
            // them through GetLoadedObject.
            citizensTask.Add(CreateLoadAssetsTask(NAME_TAG_ASSET_ID, SPEECH_BUBBLE_ASSET_ID), true);
            citizensTask.AddFunctionCallTask(() => Init(initData));

            for (int i = 0; i < CharacterDefines.CITIZENS.Length; ++i)
            {
                citizensTask.Add(GameManager.CharacterPackages.LoadCharacters(CharacterDefines.CITIZENS[i]), true);
            }

            return citizensTask;
        }

        private void Init(object initData)
        {
            var profile = GameManager.Profile;

            // initData must be the district name; a non-string value makes this cast throw.
            string district = (string)initData;

            citizens = new List<Citizen>();
            citizenSpawnTasks = new List<SpawnCitizenTask>();

            districtData = profile.DistrictData;
            districtInfo = districtData.Districts[district];

            speechTimer = Random.Range(MIN_SPEECH_BUBBLE_INTERVAL, MAX_SPEECH_BUBBLE_INTERVAL);

            // Both types start at zero so ChooseCitizen can read them before any citizen has been
            // set up.
            citizenCounts = new Dictionary<Citizen.CitizenType, int>();
            citizenCounts[Citizen.CitizenType.Regular] = 0;
            citizenCounts[Citizen.CitizenType.Avatar] = 0;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var activationTasks = base.GetActivationTasks(activationData);
            // Clicks reach this listener because SpawnCitizen gives every citizen an
            // InteractiveObject raising this event.
            activationTasks.AddFunctionCallTask(() => World.AddEventListener("CitizenClicked", HandleCitizenClicked));
            // The container must exist before SpawnCitizens runs, because each spawn task is
            // handed it.
            activationTasks.AddFunctionCallTask(SetCitizenContainer);
            activationTasks.AddFunctionCallTask(SpawnCitizens);
            return activationTasks;
        }

        private void SetCitizenContainer()
        {
            citizenContainer = World.transform.FindChild(CITIZEN_CONTAINER_NAME);
            if (citizenContainer == null)
            {
                citizenContainer = new GameObject().transform;
                citizenContainer.parent = World.transform;
                citizenContainer.name = CITIZEN_CONTAINER_NAME;
            }
        }

        private void SpawnCitizens()
        {
            // The first fill may use any non-building node, not just spawn points, and the same
            // node can be drawn more than once.
            var spawnPoints = World.GetComponentsInChildren<NavigationNode>();
            var pathableNodes = spawnPoints.Where(n => n.NodeType != NodeType.Building).ToList();
            // The loop ends because SpawnCitizen raises citizenCount immediately; with a cap of
            // 10, this one call queues ten spawns.
            while (citizenCount < MaxActiveCitizens)
            {
                var point = pathableNodes[Random.Range(0, pathableNodes.Count)];
                SpawnCitizen(point, citizen => {
                            ChooseCitizen(citizen);
                            citizen.ChooseNextNode(citizen.CurrentNode);
                    });

            }
        }

        public override void GameUpdate(float dt)
        {
            base.GameUpdate(dt);

            NavigationNode spawnPoint;
            // Each spawn raises citizenCount and records a pending task, so the loop stops at the
            // cap or when no unoccupied, untargeted spawn point remains.
            while (citizenCount < MaxActiveCitizens && GetEmptySpawnPoint(out spawnPoint))
            {
                if (spawnPoint != null)
                {
                    SpawnCitizen(spawnPoint,citizen => {
                            ChooseCitizen(citizen);
                            citizen.ChooseNextNode(citizen.CurrentNode);
                    });
                }
            }

            if (speechTimer > 0)
            {
                speechTimer -= dt;
            }
            else
            {
                if (currentSpeechBubbleCitizen == null)
                {
                    // If no citizen qualifies, the timer stays at or below zero, so a new bubble
                    // is tried again on the next update.
                    NewSpeechBubbble();
                }
                else
                {
                    RemoveSpeechBubble();
                }
            }
        }
                                  
        /// <summary>
        /// Returns true with a random spawn-point node that no citizen stands on and no pending
        /// spawn targets; otherwise returns false with null.
        /// </summary>
        private bool GetEmptySpawnPoint(out NavigationNode spawnPoint)
        {
            var spawnPoints = World.GetComponentsInChildren<NavigationNode>();
            var validSpawnPoints = spawnPoints.Where(
                n => n.NodeType == NodeType.SpawnPoint &&
                citizens.All(c => c.CurrentNode != n) &&
                citizenSpawnTasks.All(t => t.SpawnPoint != n)).ToList();

            if (validSpawnPoints.Count > 0)
            {
                spawnPoint = validSpawnPoints[Random.Range(0, validSpawnPoints.Count)];
                return true;
            }
            spawnPoint = null;
            return false;
        }

        private void SpawnCitizen(NavigationNode spawnPoint, Action<Citizen> completCallback = null)
        {
            // Both counters rise before the task runs, so loops that test citizenCount see the new
            // spawn at once.
            totalCitizensSpawned++;
            citizenCount++;
            string charName = CharacterDefines.CITIZENS[Random.Range(0, CharacterDefines.CITIZENS.Length)];

            var citizenTask = new SpawnCitizenTask(charName, spawnPoint, citizenContainer, "" + totalCitizensSpawned + " ");
            // Stays pending until the callback below removes it, which keeps its spawn point
            // excluded in the meantime.
            citizenSpawnTasks.Add(citizenTask);
            citizenTask.Execute(citizen => {
                citizen.CitizenLeftDistrict += HandleCitizenLeftDistrict;

                var interactiveObject = citizen.gameObject.AddComponent<InteractiveObject>();
                interactiveObject.eventName = "CitizenClicked";
                citizen.AddChild(interactiveObject);

                // The citizen joins the list before the callback, so ChooseCitizen and SetupFriend
                // already include it when checking which followed contacts are taken.
                citizens.Add(citizen);
                World.AddChild(citizen);
                citizenSpawnTasks.Remove(citizenTask);
                if (completCallback != null)
                {
                    completCallback(citizen);
                }
            }, null, null);
        }

        /// <summary>
        /// Picks the type by a weighted random choice between a regular citizen and a friend; each
        /// weight is how many more of that type the district allows.
        /// </summary>
        private void ChooseCitizen(Citizen citizen)
        {
            // Weights for the random pick: with 10 allowed and 4 regulars already, the regular
            // branch weighs 6. These counts are decremented when a citizen leaves.
            int regularCitizensWanted = DistrictDefinition.MaxActiveCitizens - citizenCounts[Citizen.CitizenType.Regular];
            var followings = GameManager.User.ContactList.Following;
            // Counts followed contacts whose name is not yet any citizen's ID; the friend option
            // is offered only if at least one remains.
            int friendsAvailable = followings.Count(f => citizens.All(c => c.ID != f.Value.Name));
            int friendCitizensWanted = DistrictDefinition.Friends - citizenCounts[Citizen.CitizenType.Avatar];
            
            var actionRandomizer = new ActionRandomizer();
            actionRandomizer.Add(() => SetupRegularCitizen(citizen), regularCitizensWanted);
            if( friendsAvailable > 0)
            {
                actionRandomizer.Add(() => SetupFriend(citizen), friendCitizensWanted);
            }
            actionRandomizer.Randomize();
        }


        private void SetupRegularCitizen(Citizen citizen)
        {
            citizenCounts[Citizen.CitizenType.Regular]++;
            citizen.Type = Citizen.CitizenType.Regular;
            citizen.name += "Regular Citizen";
        }

        private void SetupFriend(Citizen citizen)
        {
            var followings = GameManager.User.ContactList.Following;
            var validFollowings = followings.Where(f => citizens.All(c => c.ID != f.Value.Name)).ToList();
            int index = Random.Range(0, validFollowings.Count);
            var pair = validFollowings[index];

            // The contact's name becomes the ID that HandleCitizenClicked and the availability
            // filters match against.
            citizen.ID = pair.Value.Name;
            citizenCounts[Citizen.CitizenType.Avatar]++;
            citizen.Type = Citizen.CitizenType.Avatar;
            citizen.name += "Friend: " + pair.Value.Name;

            // The name tag is billboarded 2.3 units above the citizen, with the same size ratio as
            // the bubble but at camera distance 4 instead of 2.
            var nameTag = Instantiate(GetLoadedObject(NAME_TAG_ASSET_ID)) as GameObject;
            Vector3 billboardOffset = new Vector3(0f, BILLBOARD_OFFSET);
            var billboardDef = new BillboardedObjectDefinition(billboardOffset, World.MainCamera,
                BILLBOARD_CAM_SIZE_RATIO, NAMETAG_DISTANCE_FROM_CAMERA);
            citizen.transform.CreateBillboardedObject(nameTag.transform, billboardDef);
            var textElement = nameTag.GetComponentInChildren<Text>();
            if (textElement != null)
            {
                textElement.text = pair.Value.Name;
            }
        }

        private void HandleCitizenClicked(BubbleEvent evt)
        {
            var gameEntity = (GameEntity)evt.Data;
            var citizen = gameEntity.GetComponent<Citizen>();

            if (citizen != null)
            {
                string citizenID = citizen.ID;
                // When nothing matches, FirstOrDefault returns a default pair whose Value is null,
                // so clicking a citizen that matches no followed contact raises nothing.
                var contact = GameManager.User.ContactList.Following.FirstOrDefault(f => f.Value.Name == citizenID).Value;

                if( contact != null )
                {
	            	BubbleEventUp("ContactClicked", contact);
            	}
            }
        }

        /// <summary>
        /// Billboards are removed first, and the counts drop at once so GameUpdate can spawn a
        /// replacement, while the citizen stays in the list until World finishes removing it.
        /// </summary>
        private void HandleCitizenLeftDistrict(Citizen citizen)
        {
            RemoveAnyBillboardedObject(citizen);
            citizenCount--;
            if (citizenCounts.ContainsKey(citizen.Type))
            {
                citizenCounts[citizen.Type]--;
            }
            World.RemoveChild(citizen, citizenz =>
            {
                // Until this callback runs, the citizen still counts as occupying its node in
                // GetEmptySpawnPoint.
                citizens.Remove(citizen);
                Destroy(citizen.gameObject);
            });
        }

        private void NewSpeechBubbble()
        {
            // Only citizens that are off building nodes and not heading to a building or a spawn
            // point can get a bubble.
            var validCitizens = citizens.Where(c => c.CurrentNode.NodeType != NodeType.Building && c.TargetNode.NodeType != NodeType.Building && c.TargetNode.NodeType != NodeType.SpawnPoint).ToList();
            // On an empty list, Random.Range(0, 0) gives 0 and ElementAtOrDefault returns null, so
            // no bubble is created.
            currentSpeechBubbleCitizen = validCitizens.ElementAtOrDefault(Random.Range(0, validCitizens.Count));
            if (currentSpeechBubbleCitizen != null)
            {
                var speechBubble = Instantiate(GetLoadedObject(SPEECH_BUBBLE_ASSET_ID)) as GameObject;
                currentSpeechBubble = speechBubble;
                var speechBillboardOffset = new Vector3(0f, BILLBOARD_OFFSET);
                var speechBillboardDef = new BillboardedObjectDefinition(speechBillboardOffset, World.MainCamera, BILLBOARD_CAM_SIZE_RATIO, SPEECH_BUBBLE_DISTANCE_FROM_CAMERA);
                currentSpeechBubbleCitizen.transform.CreateBillboardedObject(speechBubble.transform, speechBillboardDef);
                var textElement = speechBubble.GetComponentInChildren<Text>();
                if (textElement != null)
                {
                    // The phrase pool depends on the current spire darkness, and one phrase is
                    // picked at random.
                    var phrases = DistrictDefinition.GetSpeechPhrases(spireLightData.SpireDarkness);
                    textElement.text = phrases[Random.Range(0, phrases.Count)];
                }
                speechTimer = SPEECH_BUBBLE_DURATION;
            }
        }

        private void RemoveSpeechBubble()
        {
            if (currentSpeechBubbleCitizen != null)
            {
                // Only the billboard holding the speech bubble is cleared, so a friend's name tag
                // stays in place.
                if (currentSpeechBubble != null)
                {
                    // Detaching first takes the bubble out of the citizen's hierarchy at once,
                    // because Destroy only takes effect later in the frame.
                    currentSpeechBubble.transform.parent = null;
                    Destroy(currentSpeechBubble);
                }
                currentSpeechBubble = null;
                speechTimer = Random.Range(MIN_SPEECH_BUBBLE_INTERVAL, MAX_SPEECH_BUBBLE_INTERVAL);
                currentSpeechBubbleCitizen = null;
            }
        }

        /// <summary>
        /// Removes each object under the citizen that carries an OrthographicBillboarder, which
        /// takes the name tag with it; each is detached before Destroy, as in RemoveSpeechBubble.
        /// </summary>
        private void RemoveAnyBillboardedObject(Citizen citizen)
        {
            var billboardedObjects = citizen.GetAllComponentsInChildren<OrthographicBillboarder>();
            foreach (var billboardedObject in billboardedObjects)
            {
                billboardedObject.transform.parent = null;
                Destroy(billboardedObject.gameObject);
            }
        }
    }
}
