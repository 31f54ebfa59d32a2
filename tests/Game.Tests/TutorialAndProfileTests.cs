using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Game.States.DistrictMap;
using Assets.Scripts.Game.States.PlayModule;
using Assets.Scripts.Game.Tutorial;
using GameServer;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialAndProfileTests : GameTest
    {
        private readonly ServerState server;

        public TutorialAndProfileTests(ServerFixture fixture)
        {
            server = fixture.Server.Services.GetRequiredService<ServerState>();
        }

        private Assets.Scripts.Game.Profile.TutorialData Tutorial => GameManager.Profile.TutorialData;

        /// <summary>J35 as a new player plays it: the welcome dialogue, the focused BPM button, the story dialogue, Play.</summary>
        private void PlayPhase1()
        {
            CreatePlayer();
            RunUntil(() => Player.Find("NpcInteractionCanvas(Clone)/nextButton") != null, "the welcome dialogue");
            Player.Run(2);
            Player.Click("NpcInteractionCanvas(Clone)/nextButton");
            RunUntil(() => Player.Find("PointyArrowCanvas(Clone)") != null, "the arrow on the BPM button");
            Player.Click("BPMButton");
            RunUntil(() => Player.Find("BiblePlayModuleLauncher(Clone)") != null && Player.Find("NpcInteractionCanvas(Clone)/nextButton") != null, "the story dialogue");
            Player.Run(2);
            Player.Click("NpcInteractionCanvas(Clone)/nextButton");
            RunUntil(() => Player.Find("PointyArrowCanvas(Clone)") != null, "the arrow on Play");
            Player.Click("PlayButton");
            RunUntil(() => GameManager.CurrentGameState is PlayModuleState && Player.Find("BPMGameHUD(Clone)/Pause") != null, "the first BPM");
        }

        /// <summary>J35: from a fresh start the tutorial opens the Spire with the intro and leads the player into the first BPM.</summary>
        [Fact]
        public void Phase1LeadsANewPlayerFromTheSpireIntoTheFirstBpm()
        {
            PlayPhase1();
            Assert.Equal(1, Tutorial.PhasesComplete);
            Assert.True(Tutorial.IsTutorialActive);
            Assert.Equal(1, GameManager.Profile.BPMData.Get(TutorialManager.FIRST_PLAY_MODULE_ID).PlayedCount);
            Assert.Empty(Player.Errors);
        }

        /// <summary>J36: the first BPM finished, the completion screen's Continue ends phase 2 and leaves the level for the Spire.</summary>
        [Fact]
        public void Phase2EndsWithContinueOnTheFirstBpmsCompletionScreen()
        {
            PlayPhase1();
            Player.Run(5);
            // MissionOver ends by turning off the on-screen input of the scene's BPMManager, which the placeholder level lacks (J14).
            Assert.Throws<System.NullReferenceException>(() => PlayModuleAccessor.Get.MissionOver());
            RunUntil(() => Player.Find("ContinueButton") != null, "the completion screen");
            Player.Run(4);
            Assert.Empty(Player.Errors);
            Player.Click("ContinueButton");
            RunUntil(() => Tutorial.PhasesComplete == 2, "the end of phase 2");
            RunUntil(() => !(GameManager.CurrentGameState is PlayModuleState), "leaving the level");
            Assert.True(GameManager.Profile.BPMData.Get(TutorialManager.FIRST_PLAY_MODULE_ID).LastPlaythroughState.MissionComplete);
        }

        /// <summary>The phase count is saved: reopening the game after phase 1 resumes at phase 2, in the first BPM.</summary>
        [Fact]
        public void ReopeningTheGameResumesTheTutorialAtTheSavedPhase()
        {
            PlayPhase1();
            GameManager.Save();
            Restart();
            RunUntil(() => GameManager.CurrentGameState is PlayModuleState, "the first BPM again");
            Assert.Equal(1, Tutorial.PhasesComplete);
            Assert.Equal(PlayModuleAccessor.Get.LevelName, "Bpm_Fishermen_Area1");
            Assert.Empty(Player.Errors);
        }
    }
}
