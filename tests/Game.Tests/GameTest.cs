using System;
using System.IO;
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

        /// <summary>Runs frames until the condition holds, failing the test after the game-time limit.</summary>
        protected void RunUntil(Func<bool> condition, string what, float seconds = 60f)
        {
            Assert.True(Player.RunUntil(condition, seconds), "timed out waiting for " + what + "\n" + Player.Screen());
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
