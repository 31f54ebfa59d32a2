using System.IO;
using System.Linq;
using GameServer;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SignInTests : GameTest
    {
        private readonly ServerState server;

        public SignInTests(ServerFixture fixture)
        {
            server = fixture.Server.Services.GetRequiredService<ServerState>();
        }

        /// <summary>J02 then J01: a new player picks an avatar, gets the starting wallet and inventory, and is registered as a guest and logged in.</summary>
        [Fact]
        public void NewPlayerPicksAvatarAndIsRegisteredAsGuest()
        {
            CreatePlayer("Buttons/Female/button");

            var user = GameManager.User;
            Assert.Equal(1000, user.Wallet.Currency);
            Assert.Contains(user.Inventory.Items, item => item.ID == "jesus_and_the_fishermen_bpm");
            Assert.Equal("f", server.User(user.ID).Gender);
            RunUntil(() => server.Sessions.ContainsValue(user.ID), "the login");
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void ReturningPlayerPastTutorialOpensOnDailyQuestionOrMap()
        {
            StartPastTutorial();
            string state = GameManager.CurrentGameState.GetType().Name;
            Assert.Contains(state, new[] { "DailyQuestionState", "ValtevoMapState" });
            Assert.Empty(Player.Errors);
        }
    }
}
