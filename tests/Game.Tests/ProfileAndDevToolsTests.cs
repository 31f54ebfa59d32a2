using System.IO;
using System.Linq;
using Assets.Scripts.Game.States.Profile;
using Assets.Scripts.Game.States.ValtevoMap;
using GameServer;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class ProfileAndDevToolsTests : GameTest
    {
        private readonly ServerState server;
        private readonly ITestOutputHelper output;

        public ProfileAndDevToolsTests(ServerFixture fixture, ITestOutputHelper output)
        {
            server = fixture.Server.Services.GetRequiredService<ServerState>();
            this.output = output;
        }

        private bool In<T>() => GameManager.CurrentGameState is T && Player.Find("LoadingCanvas(Clone)") == null;

        [Fact]
        public void Explore()
        {
            CreatePlayer();
            GameManager.Profile.DailyQuestionData.AddAnsweredQuestion("daily_question_1");
            GameManager.Profile.TutorialData.Skip();
            GameManager.Save();
            Restart();
            RunUntil(() => In<ValtevoMapState>(), "map");
            Player.Click("profileButton");
            RunUntil(() => In<ProfileState>(), "profile");
            Player.Run(1);
            Player.Click("CharacterCustomizeButton");
            Player.Run(1);
            Player.Click("HairBodyPartScrollContent/LoadedBodyPartElement(Clone)");
            Player.Click("OutfitColourScrollContent/LoadedColourElement(Clone)");
            Player.Click("Save");
            Player.Run(1);
            output.WriteLine(Player.Screen());
            output.WriteLine(File.ReadAllText(Path.Combine(DataPath, GameManager.User.ID + ".json")));
            output.WriteLine(server.User(GameManager.User.ID).Clothes?.ToJsonString());
            Player.Click("CloseButton");
            Player.Run(2);
            output.WriteLine(Player.Screen());
            output.WriteLine(string.Join("\n", Player.Errors));
        }
    }
}
