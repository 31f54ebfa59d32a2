using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Engine.Game.Entities;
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

        /// <summary>Runs frames until the condition holds, failing the test after the game-time limit.</summary>
        protected void RunUntil(Func<bool> condition, string what, float seconds = 60f)
        {
            Assert.True(Player.RunUntil(condition, seconds), "timed out waiting for " + what + "\n" + Player.Screen());
        }

        protected static readonly Type Spawner = typeof(World).Assembly.GetType("Assets.Scripts.Game.States.DistrictMap.SpireAnimation.FirebugSwirlSpawner");

        /// <summary>Taps each firebug orbiting the Spire where the camera shows it.</summary>
        protected static void CollectFirebugs()
        {
            var world = UnityEngine.Object.FindObjectsOfType<World>().Single();
            var bugs = (List<GameObject>)Spawner.GetProperty("SpawnedFirebugs").GetValue(world.gameObject.GetComponentInChildren(Spawner));
            for (var taps = 0; bugs.Count > 0 && taps < 500; taps++)
            {
                Player.Touch(world.MainCamera.WorldToScreenPoint(bugs[0].transform.position));
                Player.Step();
            }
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
