// The scenes that the game loads after the boot scene, outside Unity. They are not written, so each loads as a blank
// placeholder scene (it answers the game's look-ups with blank objects); this gives it, as the scene would hold them,
// the objects whose number, names or values matter, in their plainest form and with the values the data names.
// It lives in the boot scene, which survives loads, and hears of each load as Unity's OnLevelWasLoaded.
using System.Linq;
using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Game;
using Assets.Scripts.Game.States.DistrictMap;
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using Assets.Scripts.Game.States.PlayModule.System;
using Assets.Scripts.Game.States.PlayModule.Tilemap;
using Assets.Scripts.Game.States.ValtevoMap;
using Assets.Scripts.Game.WorldDefinition;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public class Scenes : MonoBehaviour
    {
        private static readonly System.Type FirebugSwirlSpawner = typeof(GameManager).Assembly.GetType("Assets.Scripts.Game.States.DistrictMap.SpireAnimation.FirebugSwirlSpawner");

        private void OnLevelWasLoaded(int level)
        {
            var gameManager = FindObjectOfType<GameManager>();
            DistrictDefinition district = gameManager.GameDefinitions.Cities.Values.SelectMany(city => city.Districts.Values)
                .FirstOrDefault(d => d.ScenePath == Application.loadedLevelName);
            if (district != null)
            {
                CreateDistrict(district);
            }
            else
            {
                CreateBpmLevel();
            }
        }

        /// <summary>
        /// A district's World: the camera rig inside its bounds, a spawn point and a street for the citizens to walk,
        /// a quest point for each of the district's NPCs and quest types, and its generous citizens with their buttons.
        /// The Spire also holds its light beams, the end of its camera sweep and the firebug spawner.
        /// </summary>
        private static void CreateDistrict(DistrictDefinition district)
        {
            var world = FindObjectOfType<World>();

            // The bounds and the spawner's capsule only give sizes: no tap is to hit them.
            int ignoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
            GameObject rig = Boot.CreateChild(world.gameObject, "DistrictCamera");
            rig.layer = ignoreRaycast;
            rig.AddComponent<BoxCollider>();
            Boot.CreateChild(rig, "CameraTarget");
            GameObject camera = Boot.CreateChild(rig, "Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>().orthographic = true;

            CreateNode(world, NodeType.SpawnPoint, 0).AddNeighbor(CreateNode(world, NodeType.Regular, 10));

            GameObject holderObject = Boot.CreateChild(world.gameObject, "QuestPoints");
            holderObject.SetActive(false);
            QuestPointsHolder holder = holderObject.AddComponent<QuestPointsHolder>();
            holder.mainPoints = district.QuestInfo.Keys.Select(npc => CreateQuestPoint(holderObject, npc, "Main")).ToArray();
            holder.sidePoints = district.QuestInfo.Keys.Select(npc => CreateQuestPoint(holderObject, npc, "Side")).ToArray();
            holderObject.SetActive(true);

            GameObject citizens = Boot.CreateChild(world.gameObject, "GenerousCitizens");
            for (int i = 0; i < district.GenerousCitizensAmount; i++)
            {
                GenerousCitizen citizen = Boot.CreateChild(citizens, "Citizen" + i).AddComponent<GenerousCitizen>();
                citizen.ButtonHolder = Boot.CreateChild(citizen.gameObject, "ButtonHolder");
                citizen.ButtonHolder.AddComponent<Canvas>();
                citizen.Button = citizen.ButtonHolder.AddComponent<Button>();
            }

            if (district.ID == "TheSpire")
            {
                GameObject beams = Boot.CreateChild(world.gameObject, "LightBeams");
                for (int i = 0; i < 3; i++)
                {
                    Boot.CreateChild(beams, "Beam");
                }
                // The sweep ends in front of the Spire, so the camera shows the firebugs that orbit it.
                Boot.CreateChild(world.gameObject, "CameraAnimationEnd").transform.position = new Vector3(0, 0, -50);
                GameObject spawner = Boot.CreateChild(world.gameObject, "FirebugSwirlSpawner");
                spawner.layer = ignoreRaycast;
                var capsule = spawner.AddComponent<CapsuleCollider>();
                // The orbit (this radius, give or take the spawner's 5) stays in the camera's view on a portrait screen.
                capsule.radius = 6;
                capsule.height = 4;
                GameObject template = Boot.CreateChild(spawner, "Firebug");
                template.AddComponent<SphereCollider>();
                template.layer = LayerMask.NameToLayer("Firebug");
                Boot.SetField(spawner.AddComponent(FirebugSwirlSpawner), "template", template);
            }
        }

        /// <summary>
        /// A BPM level's systems: its start and main cameras, the player (tagged Player) with the sensor, particles,
        /// camera focus and hand its controller looks up, standing on one floor tile (the tile map needs one), and the BPMManager,
        /// which finds them in its Awake. The avatar the player creates, the debug buttons, on-screen input and captions
        /// are prefabs: blank placeholders that answer the code's look-ups (the debug buttons' data file makes them a canvas).
        /// The level's content (tiles, scrolls, triggers, NPCs, cutscenes) is not written.
        /// </summary>
        private static void CreateBpmLevel()
        {
            BPMCamera startCamera = new GameObject("StartCamera").AddComponent<BPMCamera>();
            BPMMainCamera mainCamera = new GameObject("MainCamera") { tag = "MainCamera" }.AddComponent<BPMMainCamera>();

            // The floor tile at the player's grid cell, with the waypoints at its two edges.
            var tileObject = new GameObject("Tile") { tag = "Tile" };
            tileObject.SetActive(false);
            Tile tile = tileObject.AddComponent<Tile>();
            tile.TileData = ScriptableObject.CreateInstance<TileData>();
            tile.TileData.TileType = tile.TileType = TileData.TileTypes.Floor;
            GameObject wayPoints = Boot.CreateChild(tileObject, "WayPoints");
            wayPoints.tag = "WayPoint";
            CreateWayPoint(wayPoints, WayPoint.WayPointTypes.EdgeLeft, -1);
            CreateWayPoint(wayPoints, WayPoint.WayPointTypes.EdgeRight, 1);
            tileObject.transform.position = Grid.GetPosition(Grid.Zero);
            tileObject.SetActive(true);

            var player = new GameObject("Player") { tag = "Player" };
            player.transform.position = Grid.GetPosition(Grid.Zero);
            player.AddComponent<CharacterController>();
            Boot.CreateChild(player, "BottomSensor").AddComponent<DynamicSensor>();
            foreach (string particle in new[] { "FootstepParticle", "ImpactLandingParticle", "DeathParticle" })
            {
                Boot.CreateChild(player, particle).AddComponent<ParticleSystem>();
            }
            Boot.CreateChild(player, "CameraFocusPoint");
            Boot.CreateChild(player, "ZiplineSwingHand");
            player.AddComponent<PlayerController>();

            var managerObject = new GameObject("BPMManager");
            managerObject.SetActive(false);
            BPMManager manager = managerObject.AddComponent<BPMManager>();
            Boot.SetField(manager, "startCamera", startCamera);
            Boot.SetField(manager, "mainCamera", mainCamera);
            managerObject.SetActive(true);
        }

        private static void CreateWayPoint(GameObject wayPoints, WayPoint.WayPointTypes type, float x)
        {
            GameObject wayPointObject = Boot.CreateChild(wayPoints, type.ToString());
            wayPointObject.transform.localPosition = new Vector3(x, 0, 0);
            wayPointObject.AddComponent<MeshRenderer>();
            wayPointObject.AddComponent<WayPoint>().WayPointType = type;
        }

        private static NavigationNode CreateNode(World world, NodeType type, float x)
        {
            GameObject nodeObject = Boot.CreateChild(world.gameObject, type.ToString());
            nodeObject.transform.position = new Vector3(x, 0, 0);
            NavigationNode node = nodeObject.AddComponent<NavigationNode>();
            Boot.SetField(node, "nodeType", type);
            return node;
        }

        /// <summary>A quest point of the NPC, with its quest marker: a button over the NPC.</summary>
        private static QuestPoint CreateQuestPoint(GameObject holder, string npc, string questType)
        {
            QuestPoint point = Boot.CreateChild(holder, npc + questType).AddComponent<QuestPoint>();
            point.NPCName = npc;
            GameObject marker = Boot.CreateChild(point.gameObject, "QuestMarker");
            marker.AddComponent<Canvas>();
            point.QuestMarker = marker.AddComponent<Button>();
            return point;
        }
    }
}
