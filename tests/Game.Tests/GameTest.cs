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

        /// <summary>
        /// Runs frames until the condition holds, failing the test after the game-time limit. District
        /// scenes are blank placeholders, so each World that appears gets the two navigation nodes its
        /// scene would hold (a spawn point and a street node), which the citizens need to walk.
        /// </summary>
        protected void RunUntil(Func<bool> condition, string what, float seconds = 60f)
        {
            Assert.True(Player.RunUntil(() =>
            {
                foreach (var world in UnityEngine.Object.FindObjectsOfType<World>().Where(w => w.GetComponentsInChildren<NavigationNode>().Length == 0))
                {
                    NavigationNode spawn = AddNode(world, NodeType.SpawnPoint);
                    spawn.AddNeighbor(AddNode(world, NodeType.Regular));
                }
                return condition();
            }, seconds), "timed out waiting for " + what + "\n" + Player.Screen());
        }

        private static NavigationNode AddNode(World world, NodeType type)
        {
            var node = new GameObject(type.ToString()).AddComponent<NavigationNode>();
            node.transform.SetParent(world.transform);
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
