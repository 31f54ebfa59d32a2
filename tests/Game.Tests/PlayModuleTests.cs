using System;
using System.Linq;
using Assets.Scripts.Game.Character;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.States.PlayModule;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>J14–J16: a Bible Play Module level. The level's content (scrolls, objective triggers, end areas) is not
    /// written, so it is stood in for by the accessor calls it makes; the level is finished with its debug button.</summary>
    public class PlayModuleTests : GameTest
    {
        private const string Bpm = "jesus_and_the_fishermen_bpm";
        private static PlayModuleAccessor Level => PlayModuleAccessor.Get;
        private BPMState State => GameManager.Profile.BPMData.Get(Bpm);

        /// <summary>The level is left for the Spire district: its world is being built (the district's own activation is J12's).</summary>
        private void RunUntilLeftForTheSpire()
        {
            RunUntil(() => !(GameManager.CurrentGameState is PlayModuleState) && Player.Find("Pause") == null
                && (GameManager.CurrentGameState?.GetType().Name == "SpireDistrictMapState" || Player.Find("World") != null), "the Spire district");
        }

        /// <summary>J13's Play button: the play-module state for the BPM, until its HUD shows.</summary>
        private void PlayBpm()
        {
            GameManager.SetNextState<PlayModuleState>(new PlayModuleStateArgs(Bpm));
            RunUntil(() => GameManager.CurrentGameState is PlayModuleState && Player.Find("BPMGameHUD(Clone)/Pause") != null, "the BPM HUD");
        }

        /// <summary>The level's debug button that ends the mission (as its last EndGameArea would): MissionOver runs to its
        /// end, turning off the on-screen input.</summary>
        private static void FinishLevel()
        {
            Player.Click("CheatFinish");
            Assert.Empty(Player.Errors);
            Assert.Null(Player.Find("UserInputUI(Clone)"));
        }

        /// <summary>An object of the completion screen by its parent's name and its own.</summary>
        private static GameObject Score(string path) => Player.Find("BPMCompleteCanvas(Clone)").GetComponentsInChildren<Transform>(true)
            .First(t => t.parent.name + "/" + t.name == path).gameObject;

        private void CollectEverything()
        {
            for (var i = 0; i < 3; i++) Level.CollectScroll(i);
            Level.ActionCompleted("FindTheNets");
            Level.ActionCompleted("HelpTheFishermen");
        }

        /// <summary>J14: a new playthrough starts with the level music, clears the BPM's notification, loads the level;
        /// scrolls and objectives are recorded, the progress popup shows them, and an area change saves the run.</summary>
        [Fact]
        public void PlayingALevelRecordsScrollsObjectivesAndAreas()
        {
            StartPastTutorial();
            Assert.NotNull(GameManager.Profile.NotificationData.Get(NotificationType.Bpm, Bpm));
            PlayBpm();

            Assert.Equal(1, State.PlayedCount);
            Assert.Null(GameManager.Profile.NotificationData.Get(NotificationType.Bpm, Bpm));
            Assert.Equal("Bpm_Fishermen_Area1", Level.LevelName);
            RunUntil(() => UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.loop), "the level music");

            var avatar = Level.CreatePlayerAvatar().GetComponent<CharacterVisuals>();
            Assert.Equal("Avatar_Female", avatar.CharacterID);
            Assert.Equal(GameManager.User.Clothes.Clothes["hair"].ClothingItemID, avatar.CurrentConfig["hair"].ActiveMesh.name);
            Level.CollectScroll(1);
            Level.ActionCompleted("FindTheNets");
            RunUntil(() => Player.Find("BpmProgressPopup(Clone)") != null, "the progress popup");
            Assert.Contains("Text \"Mission complete\"", Player.Screen());
            Level.LoadScene("Bpm_Fishermen_Area2");
            Player.Run(1);

            Assert.Equal("Bpm_Fishermen_Area2", State.BestPlaythroughState.LevelSceneName);
            Assert.True(State.BestPlaythroughState.Scrolls[1]);
            Assert.True(State.BestPlaythroughState.Objectives["FindTheNets"]);
            Assert.NotNull(Player.Find("Pause"));
            Assert.Empty(Player.Errors);
        }

        /// <summary>J15: Pause pauses the level; Exit merges the run into the best one and goes to the Spire district
        /// with the unfinished playthrough.</summary>
        [Fact]
        public void QuittingMergesTheRunAndReturnsToTheSpire()
        {
            StartPastTutorial();
            PlayBpm();
            Level.CollectScroll(0);
            Player.Click("Pause");
            RunUntil(() => Player.Find("Exit") != null, "the pause menu");
            Assert.True(Level.Paused);

            Player.Click("Exit");
            Assert.Empty(Player.Errors);
            RunUntilLeftForTheSpire();

            Assert.False(Level.Paused);
            Assert.True(State.BestPlaythroughState.Scrolls[0]);
            Assert.False(State.LastPlaythroughState.MissionComplete);
            Assert.Equal(0, State.CompletedCount);
        }

        /// <summary>J16: finishing with everything collected shows three stars; Continue goes to the Spire district with the
        /// completed playthrough (J17).</summary>
        [Fact]
        public void FinishingShowsTheStarsAndContinueLeadsToTheSpire()
        {
            StartPastTutorial();
            PlayBpm();
            CollectEverything();
            FinishLevel();
            RunUntil(() => Player.Find("ContinueButton") != null, "the completion screen");
            Player.Run(4);

            Assert.Equal(3, State.LastPlaythroughState.NumberOfStars);
            Assert.Equal(1, State.CompletedCount);
            foreach (var score in new[] { "MissionComplete", "Scrolls", "StoryObjectives" })
                Assert.False(Score(score + "/InactiveStar").activeSelf, score);
            Assert.Equal("3/3", Score("Scrolls/Value").GetComponent<Text>().text);
            Assert.Equal("2/2", Score("StoryObjectives/Value").GetComponent<Text>().text);
            Assert.Contains("Value \"Mission complete\"", Player.Screen());
            Assert.Empty(Player.Errors);

            Player.Click("ContinueButton");
            RunUntilLeftForTheSpire();
            Assert.True(State.LastPlaythroughState.MissionComplete);
        }

        /// <summary>A replay resumes at the last area left, keeping what was collected; finishing sends the next replay back
        /// to the first area. The record survives the app going to the background and being reopened.</summary>
        [Fact]
        public void ReplayResumesAtTheLastAreaUntilCompleted()
        {
            StartPastTutorial();
            PlayBpm();
            Level.CollectScroll(2);
            Level.LoadScene("Bpm_Fishermen_Area2");
            Player.Run(1);
            Player.Pause(true);
            Restart();
            RunUntil(() => GameManager.CurrentGameState != null, "the first state after the restart");

            PlayBpm();
            Assert.Equal(2, State.PlayedCount);
            Assert.Equal("Bpm_Fishermen_Area2", Level.PlaythroughState.LevelSceneName);
            Assert.True(Level.TestScrollCollected(2));
            FinishLevel();
            RunUntil(() => Player.Find("ContinueButton") != null, "the completion screen");
            Assert.Equal("Bpm_Fishermen_Area1", State.BestPlaythroughState.LevelSceneName);
            Assert.Empty(Player.Errors);
        }

        /// <summary>During the tutorial the pause menu's Exit cannot be pressed; Restart reloads the current area, saving the
        /// run, and resumes play.</summary>
        [Fact]
        public void TutorialDisablesExitAndRestartReloadsTheArea()
        {
            CreatePlayer();
            Assert.True(GameManager.Profile.TutorialData.IsTutorialActive);
            PlayBpm();
            Level.ActionCompleted("HelpTheFishermen");
            Player.Click("Pause");
            RunUntil(() => Player.Find("Restart") != null, "the pause menu");
            Assert.Throws<InvalidOperationException>(() => Player.Click("Exit"));

            Player.Click("Restart");
            Player.Run(1);
            Assert.False(Level.Paused);
            Assert.True(State.BestPlaythroughState.Objectives["HelpTheFishermen"]);
            Assert.True(GameManager.CurrentGameState is PlayModuleState);
            Assert.Empty(Player.Errors);
        }

        /// <summary>Stars: finishing without the objectives gives two and tints that score red; a later, poorer run never
        /// takes scrolls from the best one.</summary>
        [Fact]
        public void StarsCountWhatWasCollectedAndTheBestRunIsKept()
        {
            StartPastTutorial();
            PlayBpm();
            for (var i = 0; i < 3; i++) Level.CollectScroll(i);
            FinishLevel();
            RunUntil(() => Player.Find("ContinueButton") != null, "the completion screen");
            Player.Run(4);
            Assert.Equal(2, State.LastPlaythroughState.NumberOfStars);
            Assert.True(Score("StoryObjectives/InactiveStar").activeSelf);
            Assert.False(Score("Scrolls/InactiveStar").activeSelf);
            Assert.NotNull(Score("StoryObjectives/IconHolder").GetComponent<Image>().material);

            GameManager.SetNextState<PlayModuleState>(new PlayModuleStateArgs(Bpm));
            RunUntil(() => State.PlayedCount == 2 && Player.Find("BPMCompleteCanvas(Clone)") == null && Player.Find("Pause") != null, "the replay");
            Level.PlaythroughState.Scrolls[0] = false;
            Level.SaveProgress();
            Assert.Equal(3, State.ScrollsCount);
            Assert.Equal(0, State.ObjectivesCount);
        }
    }
}
