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

        /// <summary>J36: the first BPM ended with its debug button (as the level's end area would), then Continue on its completion screen.</summary>
        private void PlayPhase2()
        {
            PlayPhase1();
            Player.Run(5);
            Player.Click("CheatFinish");
            RunUntil(() => Player.Find("ContinueButton") != null, "the completion screen");
            Player.Run(4);
            Assert.Empty(Player.Errors);
            Player.Click("ContinueButton");
            RunUntil(() => Tutorial.PhasesComplete == 2, "the end of phase 2");
        }

        /// <summary>J37: the Spire lit from the summary (J17, with the one-off firebug overlay), the dialogue, then a tap per HUD tour phase.</summary>
        private void PlayPhase3()
        {
            PlayPhase2();
            RunUntil(() => Player.Find("NpcInteractionCanvas(Clone)/nextButton") != null && In("SpireDistrictMapState"), "the Spire summary");
            Player.Run(5);
            Player.Click("nextButton");
            RunUntil(() => Player.Find("FirebugCollectionTutorialCanvas(Clone)") != null, "the firebug overlay");
            Player.Click("FirebugCollectionTutorialCanvas(Clone)");
            CollectFirebugs();
            RunUntil(() => Player.Find("NpcInteractionCanvas(Clone)/dialogueText") != null, "the phase 3 dialogue");
            Assert.Equal("You lit the Spire! Now explore the city.", Player.Find("dialogueText").GetComponent<UnityEngine.UI.Text>().text);
            Player.Run(2);
            Player.Click("NpcInteractionCanvas(Clone)/nextButton");
            RunUntil(() => Tour != null && Tour.interactable, "the HUD tour");
            for (taps = 0; Tour != null; taps++)
            {
                Player.Click("NextButtonCanvas");
                RunUntil(() => Tour == null || Tour.interactable, "the next phase of the tour");
            }
        }

        private UnityEngine.UI.Button Tour => Player.Find("NextButtonCanvas")?.GetComponent<UnityEngine.UI.Button>();

        private int taps;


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
            PlayPhase2();
            RunUntil(() => !(GameManager.CurrentGameState is PlayModuleState), "leaving the level");
            Assert.True(GameManager.Profile.BPMData.Get(TutorialManager.FIRST_PLAY_MODULE_ID).LastPlaythroughState.MissionComplete);
        }

        /// <summary>J37: phase 3 pays the first BPM's Spire reward (1200 + 200 firebugs and its story), then the dialogue and the four-phase HUD tour end the tutorial, which a reopened game no longer shows.</summary>
        [Fact]
        public void Phase3RewardsTheSpireToursTheHudAndEndsTheTutorial()
        {
            PlayPhase3();
            Assert.Equal(4, taps);
            Assert.Equal(3, Tutorial.PhasesComplete);
            Assert.False(Tutorial.IsTutorialActive);
            Assert.NotNull(GameManager.User.Inventory.GetItemByID("fishermen_story"));
            RunUntil(() => server.Transactions.Any(t => t.Amount == 1400 && t.Receiver == GameManager.User.ID.ToString()), "the firebug transaction");
            Assert.Empty(Player.Errors);
            GameManager.Save();
            Restart();
            RunUntil(() => In("DailyQuestionState") || In("ValtevoMapState"), "the first screen after the tutorial");
        }

        /// <summary>J38: the firebug overlay came once with the tutorial's reward; the timeline's shows on the first visit, any tap closes it, and it is remembered.</summary>
        [Fact]
        public void OneOffOverlaysShowOnceAndAreRemembered()
        {
            PlayPhase3();
            Assert.True(Tutorial.FireBugCollectionTutorialComplete);
            Assert.False(Tutorial.TimelineTutorialComplete);
            Player.Click("TimelineButton");
            RunUntil(() => In("SpireState") && Player.Find("TimelineTutorialCanvas(Clone)/CanvasButton") != null, "the timeline tutorial");
            Player.Click("TimelineTutorialCanvas(Clone)/CanvasButton");
            Assert.Null(Player.Find("TimelineTutorialCanvas(Clone)"));
            Assert.True(Tutorial.TimelineTutorialComplete);
            Player.Click("TimelineCanvas(Clone)/closeButton");
            RunUntil(() => In("SpireDistrictMapState") && Player.Find("TimelineButton") != null, "the Spire again");
            Player.Click("TimelineButton");
            RunUntil(() => In("SpireState") && Player.Find("TimelineCanvas(Clone)") != null, "the timeline again");
            Player.Run(2);
            Assert.Null(Player.Find("TimelineTutorialCanvas(Clone)"));
            Assert.Empty(Player.Errors);
            GameManager.Save();
            Restart();
            RunUntil(() => GameManager.User != null && GameManager.IsInitialised, "the reopened game");
            Assert.True(Tutorial.TimelineTutorialComplete && Tutorial.FireBugCollectionTutorialComplete);
        }

        /// <summary>J38 rule: once seen, the firebug overlay no longer holds back the collection: a second BPM's firebugs are tapped straight away.</summary>
        [Fact]
        public void LaterSpireRewardsSkipTheFirebugOverlay()
        {
            PlayPhase3();
            int before = GameManager.User.Wallet.Currency;
            Player.Click("BPMButton");
            RunUntil(() => Player.Find(TutorialManager.FIRST_PLAY_MODULE_ID) != null, "the BPM selector");
            Player.Click(TutorialManager.FIRST_PLAY_MODULE_ID);
            RunUntil(() => Player.Find("PlayButton") != null, "the BPM launcher");
            Player.Click("PlayButton");
            RunUntil(() => In("PlayModuleState") && Player.Find("CheatFinish") != null, "the BPM");
            Player.Click("CheatFinish");
            RunUntil(() => Player.Find("ContinueButton") != null, "the completion screen");
            Player.Click("ContinueButton");
            RunUntil(() => Player.Find("NpcInteractionCanvas(Clone)/nextButton") != null && In("SpireDistrictMapState"), "the Spire summary");
            Player.Run(5);
            Player.Click("nextButton");
            var world = Object.FindObjectsOfType<World>().Single();
            RunUntil(() => Spawner.GetProperty("SpawnedFirebugs").GetValue(world.gameObject.GetComponentInChildren(Spawner)) is List<GameObject> bugs && bugs.Count > 0, "the firebugs");
            CollectFirebugs();
            RunUntil(() => Player.Find("TimelineButton") != null, "the end of the Spire sequence");
            Assert.True(GameManager.User.Wallet.Currency > before);
            Assert.Empty(Player.Errors);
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
