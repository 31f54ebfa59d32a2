using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Game.States.DistrictMap;
using GameServer;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game server stand-in once for all tests, on the address Properties.json names.</summary>
    public sealed class ServerFixture : IDisposable
    {
        public WebApplication Server { get; } = ServerHost.Start();

        public void Dispose()
        {
            Server.StopAsync().Wait();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// Each test gets a fresh world and an empty data folder, and boots the game through the
    /// host's own set-up.
    /// </summary>
    [Collection("Game")]
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;
        protected Assets.Scripts.Game.GameManager GameManager;

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            Player.Start();
            GameManager = Host.Boot.CreateScene();
        }

        /// <summary>J02: picks an avatar on the new-player screen and waits until the guest is registered and saved.</summary>
        protected void CreatePlayer(string avatarButton = "Buttons/Female/button")
        {
            RunUntil(() => Player.Find("nextButton") != null, "the avatar screen");
            Player.Run(0.5f);
            Player.Click(avatarButton);
            Player.Click("nextButton");
            RunUntil(() => GameManager.User != null && GameManager.User.IsGuestUser
                && File.Exists(Path.Combine(DataPath, GameManager.User.ID + ".json")) && GameManager.IsInitialised, "the registered and saved player");
        }

        /// <summary>Starts the game again on the same data folder, as a player reopening the app.</summary>
        protected void Restart()
        {
            Player.Start();
            GameManager = Host.Boot.CreateScene();
        }

        /// <summary>
        /// A player who has finished the tutorial: creates the player, marks the tutorial done in the
        /// saved profile and restarts, so the game opens on the daily question or the map.
        /// </summary>
        protected void StartPastTutorial()
        {
            CreatePlayer();
            GameManager.Profile.TutorialData.Skip();
            GameManager.Save();
            Restart();
            RunUntil(() => GameManager.CurrentGameState != null && GameManager.User != null, "the first state after the restart");
        }

        /// <summary>The named state is current and the loading screen has gone (it takes no taps while it shows).</summary>
        protected bool In(string state) => GameManager.CurrentGameState?.GetType().Name == state && Player.Find("LoadingCanvas(Clone)") == null;

        /// <summary>
        /// Runs frames until the condition holds, failing the test after the game-time limit. District
        /// scenes are blank placeholders (scenes are not written), so each World that appears is furnished
        /// with what its scene would hold and the code needs: there is no other way to give it.
        /// </summary>
        protected void RunUntil(Func<bool> condition, string what, float seconds = 60f)
        {
            Assert.True(Player.RunUntil(() =>
            {
                foreach (var world in UnityEngine.Object.FindObjectsOfType<World>())
                    Furnish(world);
                return condition();
            }, seconds), "timed out waiting for " + what + "\n" + Player.Screen());
        }

        protected static readonly Type Spawner = typeof(World).Assembly.GetType("Assets.Scripts.Game.States.DistrictMap.SpireAnimation.FirebugSwirlSpawner");

        /// <summary>
        /// A spawn point and a street for the citizens to walk; in the Spire, for its light sequence, the camera on a rig
        /// with its target, light beams, and a firebug template that can be tapped.
        /// </summary>
        private static void Furnish(World world)
        {
            if (world.GetComponentsInChildren<NavigationNode>().Length == 0)
                Node(world, NodeType.SpawnPoint, 0).AddNeighbor(Node(world, NodeType.Regular, 10));
            if (Application.loadedLevelName != "District_TheSpire" || world.MainCamera == null || world.MainCamera.transform.parent != null)
                return;
            var rig = new GameObject("CameraRig").transform;
            rig.SetParent(world.transform);
            new GameObject("CameraTarget").transform.SetParent(rig);
            var camera = new GameObject("Camera").AddComponent<Camera>();
            camera.transform.SetParent(rig);
            camera.orthographic = true;
            typeof(World).GetProperty("MainCamera").SetValue(world, camera);
            world.transform.Find("CameraAnimationEnd").position = new Vector3(0, 0, -50);
            for (var i = 0; i < 3; i++)
                new GameObject("Beam").transform.SetParent(world.transform.Find("LightBeams"));
            var spawner = world.GetComponent(Spawner);
            var capsule = spawner.GetComponent<CapsuleCollider>();
            capsule.radius = 10;
            capsule.height = 4;
            var template = (GameObject)Spawner.GetField("template").GetValue(spawner);
            template.AddComponent<SphereCollider>();
            template.layer = LayerMask.NameToLayer("Firebug");
        }

        /// <summary>Taps each firebug orbiting the Spire where the camera shows it.</summary>
        protected static void CollectFirebugs()
        {
            var world = UnityEngine.Object.FindObjectsOfType<World>().Single();
            var bugs = (List<GameObject>)Spawner.GetProperty("SpawnedFirebugs").GetValue(world.GetComponent(Spawner));
            for (var taps = 0; bugs.Count > 0 && taps < 500; taps++)
            {
                Player.Touch(world.MainCamera.WorldToScreenPoint(bugs[0].transform.position));
                Player.Step();
            }
        }

        private static NavigationNode Node(World world, NodeType type, float x)
        {
            var node = new GameObject(type.ToString()).AddComponent<NavigationNode>();
            node.transform.SetParent(world.transform);
            node.transform.position = new Vector3(x, 0, 0);
            typeof(NavigationNode).GetField("nodeType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(node, type);
            typeof(NavigationNode).GetField("neighbors", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(node, new List<NavigationNode>());
            return node;
        }

        public void Dispose()
        {
            Player.Start();
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
