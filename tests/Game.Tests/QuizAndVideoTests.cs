/*
 * End-to-end tests of the Spire district's quizzes and videos, driven through the simulated Player
 * and checked against the profile, the wallet and the test server's ServerState. Each test first
 * calls StartInSpire, and quiz tests then run PlayQuiz, one Answer per question and Continue in
 * that order, since each helper waits for the screen the previous one leads to. Answers are tapped
 * by their visible text: Listed turns that text into the answer's position in Player.Screen().
 * Restart and Host.Program.Run("quit") check that results survive the app going to the background.
 */
using System.Linq;
using Assets.Scripts.Game.Profile;
using GameServer;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>J18 factual quiz, J19 profiling quiz, J22 videos: from the Spire district's content menu.</summary>
    public class QuizAndVideoTests : GameTest
    {
        /// <summary>
        /// Resolved from the fixture's service provider, so tests can wait for the game's
        /// transactions to reach the server.
        /// </summary>
        private readonly ServerState server;

        public QuizAndVideoTests(ServerFixture fixture)
        {
            server = fixture.Server.Services.GetRequiredService<ServerState>();
        }

        /// <summary>
        /// The empty string before any state exists lets the checks in Loaded and the tests compare
        /// names without a null check.
        /// </summary>
        private string State => GameManager.CurrentGameState == null ? "" : GameManager.CurrentGameState.GetType().Name;
        private int Wallet => GameManager.User.Wallet.Currency;
        private QuizInfo Info(string quiz) => GameManager.Profile.QuizData.Get(quiz);

        /// <summary>Waits for the state to be current and the loading screen gone (it takes no taps).</summary>
        private void Loaded(string state) =>
            RunUntil(() => State == state && Player.Find("LoadingCanvas(Clone)") == null, state);

        /// <summary>A player past the tutorial and today's question opens on the map and goes to the Spire district.</summary>
        private void StartInSpire()
        {
            // Tutorial skip, answered question and Save all come before Restart, so the restarted
            // game reads them from the saved profile and opens on the map.
            CreatePlayer();
            GameManager.Profile.TutorialData.Skip();
            GameManager.Profile.DailyQuestionData.AddAnsweredQuestion("daily_question_1");
            GameManager.Save();
            Restart();
            Loaded("ValtevoMapState");
            Player.Click("theSpireButton");
            Loaded("SpireDistrictMapState");
        }

        /// <summary>Quizzes → type → quiz tile → Play, until the first question's answers are in and its timer runs.</summary>
        private void PlayQuiz(string type, string quiz)
        {
            // Each tap waits for the next screen's object, because menus appear over several
            // frames and a Click before they exist would find nothing.
            Player.Click("QuizzesButton");
            RunUntil(() => Player.Find(type) != null, "the quiz type selector");
            Player.Click(type);
            RunUntil(() => Player.Find(quiz) != null, "the quiz selector");
            Player.Click(quiz);
            RunUntil(() => Player.Find("PlayButton") != null, "the quiz launcher");
            Player.Click("PlayButton");
            RunUntil(() => Player.Find("AnswerBackground") != null, "the first question");
        }

        /// <summary>Taps the answer that the screen lists with the text, once it has slid in (the factual timer starts then).</summary>
        private void Answer(string text)
        {
            // Listed is worked out again after the one-second wait rather than kept, in case the
            // listing changed while the answers slid in.
            RunUntil(() => Listed(text) > 0, "the answer " + text);
            Player.Run(1f);
            Player.Click("AnswerBackground#" + Listed(text));
        }

        /// <summary>The number (from 1, in screen order) of the listed answer showing the text; 0 when the screen lists none.</summary>
        private static int Listed(string text)
        {
            // Counts "Answer(Clone)" lines in screen order; the text line that follows returns the
            // count so far, e.g. lines Answer(Clone), AnswerText "A", Answer(Clone), AnswerText
            // "B" give 2 for "B", tapped as AnswerBackground#2.
            var answers = 0;
            foreach (var line in Player.Screen().Split('\n').Select(l => l.Trim()))
            {
                if (line == "Answer(Clone)")
                    answers++;
                else if (line == "AnswerText \"" + text + "\"")
                    return answers;
            }
            // Zero makes the RunUntil in Answer keep waiting rather than tap a wrong answer.
            return 0;
        }

        /// <summary>Waits for the summary's lines to fade in, checks the screen shows the line (if one is given), taps Continue and waits for the type selector.</summary>
        private void Continue(string line = null)
        {
            RunUntil(() => Player.Find("ContinueButton") != null, "the summary");
            // Five seconds gives the summary's lines time to fade in before the screen text is
            // checked.
            Player.Run(5f);
            if (line != null)
                Assert.Contains(line, Player.Screen());
            Player.Click("ContinueButton");
            RunUntil(() => Player.Find("FactualQuiz") != null, "the quiz type selector again");
        }

        [Fact]
        public void FactualQuizScoresTimeBonusSavesBestAndPaysReward()
        {
            StartInSpire();
            Assert.NotNull(GameManager.Profile.NotificationData.Get(NotificationType.Quiz, "fishermen_quiz"));
            // Taken before playing so the reward and the 50 XP can be checked as differences.
            int wallet = Wallet, xp = GameManager.Profile.RankData.Experience;
            PlayQuiz("FactualQuiz", "fishermen_quiz");
            // Opening the quiz clears its notification, which StartInSpire's player still had.
            Assert.Null(GameManager.Profile.NotificationData.Get(NotificationType.Quiz, "fishermen_quiz"));
            Assert.Contains("Title \"Fishermen Quiz\"", Player.Screen());
            Answer("By the Sea of Galilee");
            Answer("Their sheep");
            Continue("TotalScore \"20\"");

            // "Their sheep" is the wrong second answer, so one correct answer is recorded.
            var info = Info("fishermen_quiz");
            Assert.True(info.Completed);
            Assert.Equal(1, info.FactualInfo["CorrectAnswers"]);
            Assert.InRange(info.FactualInfo["TimeBonus"], 10, 14);
            // The score is the correct answer's 10 plus the time bonus, e.g. a bonus of 12 gives
            // 22.
            Assert.Equal(10 + info.FactualInfo["TimeBonus"], info.FactualInfo["Score"]);
            // Selections hold the index of the tapped answer for each question, here the first and
            // the second answer.
            Assert.Equal(new[] { 0, 1 }, info.Selections);
            Assert.Equal(wallet + 20, Wallet);
            Assert.Equal(xp + 50, GameManager.Profile.RankData.Experience);
            RunUntil(() => server.Transactions.Any(t => t.Amount == 20), "the firebugs transaction");
            Assert.Empty(Player.Errors);

            Assert.False(Host.Program.Run("quit"));  // the host's quit: the app goes to the background and saves
            Restart();
            // The restarted game has to load the user before Wallet and Info can be read.
            RunUntil(() => GameManager.IsInitialised && GameManager.User != null, "the player again");
            Assert.Equal(wallet + 20, Wallet);
            Assert.Equal(info.FactualInfo["Score"], Info("fishermen_quiz").FactualInfo["Score"]);
        }

        [Fact]
        public void ProfilingQuizSavesTraitOfMostChosenAnswerPosition()
        {
            StartInSpire();
            int wallet = Wallet;
            PlayQuiz("ProfileQuiz", "disciple_quiz");
            Assert.Contains("Title \"Which Disciple Are You?\"", Player.Screen());
            Answer("Sit with them");
            Answer("Helping others");
            // After two of three answers no trait is stored yet; it is written once the quiz ends.
            Assert.Null(Info("disciple_quiz").Trait);
            Answer("Teacher");
            Continue("ScoreDescriptionText \"Like John, you are a loyal friend.\"");

            var info = Info("disciple_quiz");
            Assert.True(info.Completed);
            Assert.Equal("Trait_4_Name", info.Trait);
            Assert.Equal("Trait_4_Description", info.TraitDescription);
            Assert.Equal(wallet + 20, Wallet);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void VideoPlaysFromSelectorAndReturnsThenCloseGoesToSpire()
        {
            StartInSpire();
            Player.Click("VideosButton");
            Loaded("VideoSelectorState");
            RunUntil(() => Player.Find("videoTitleText") != null, "the video list");
            Player.Click("mostViewedVideosToggle");
            // Titles are sorted by their rows' order in the list, so the assertion checks the
            // order the most-viewed toggle shows.
            var titles = Object.FindObjectsOfType<Text>().Where(t => t.name == "videoTitleText").OrderBy(t => t.transform.parent.GetSiblingIndex()).Select(t => t.text);
            Assert.Equal(new[] { "Intro", "Part 2" }, titles);

            // The title's parent holds the button that opens that video's details.
            Player.Click(Object.FindObjectsOfType<Text>().First(t => t.text == "Intro").transform.parent.Find("button").gameObject);
            RunUntil(() => Player.Find("Intro/detailsText") != null, "the video's details");
            Assert.Equal("Welcome to Valtevo", Player.Find("Intro/detailsText").GetComponent<Text>().text);
            Player.Click("playButton");
            // The player state is only passed through: once the movie ends the game returns to the
            // selector by itself.
            RunUntil(() => State == "VideoState", "the video player");
            Loaded("VideoSelectorState");
            Assert.Equal("http://127.0.0.1/videos/v1.mp4", Player.LastMovie);

            Player.Click("closeButton");
            Loaded("SpireDistrictMapState");
            // Going to the background and back must not move the game out of the Spire district.
            Player.Pause(true);
            Player.Pause(false);
            Player.Run(2f);
            Assert.Equal("SpireDistrictMapState", State);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void VideoSelectorOfflineShowsNoInternetPanel()
        {
            StartInSpire();
            // Set before the tap, so the selector opens already offline and lists no videos.
            Player.SetReachability(NetworkReachability.NotReachable);
            Player.Click("VideosButton");
            RunUntil(() => State == "VideoSelectorState" && Player.Find("noInternetPanel") != null, "the no-internet panel");
            Assert.Null(Player.Find("videoTitleText"));
        }

        [Fact]
        public void ReplayOfCompletedQuizPaysRepeatRewardAndKeepsBestScores()
        {
            StartInSpire();
            PlayQuiz("FactualQuiz", "fishermen_quiz");
            Answer("By the Sea of Galilee");
            Answer("Their nets");
            Continue();
            // The first run answers both questions correctly, so this score is the best to keep.
            int best = Info("fishermen_quiz").FactualInfo["Score"], wallet = Wallet;

            Player.Click("CloseButton");
            PlayQuiz("FactualQuiz", "fishermen_quiz");
            // After a wrong first answer, sixteen seconds with no tap let the second question's
            // timer run out, stored as -1 in Selections.
            Answer("In Rome");
            Player.Run(16f);
            Continue();

            var info = Info("fishermen_quiz");
            Assert.Equal(new[] { 1, -1 }, info.Selections);
            // The poorer replay leaves the best score and its two correct answers in place, while
            // Selections show the latest run.
            Assert.Equal(best, info.FactualInfo["Score"]);
            Assert.Equal(2, info.FactualInfo["CorrectAnswers"]);
            Assert.True(info.Completed);
            // A replay of a completed quiz pays 5 firebugs rather than the first completion's 20.
            Assert.Equal(wallet + 5, Wallet);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void ReplayOfCompletedProfilingQuizRewritesTraitWithTiesToLowestPosition()
        {
            StartInSpire();
            PlayQuiz("ProfileQuiz", "disciple_quiz");
            Answer("Sit with them");
            Answer("Playing with friends");
            Answer("Teacher");
            Continue();
            int wallet = Wallet;

            Player.Click("CloseButton");
            PlayQuiz("ProfileQuiz", "disciple_quiz");
            Answer("Sit with them");
            Answer("Solving puzzles");
            // Until the replay's last answer, the first run's trait stays stored.
            Assert.Equal("Trait_4_Name", Info("disciple_quiz").Trait);
            Answer("Nurse");
            Continue("TotalScore \"5\"");

            // The replay's answers replace the trait even though the quiz is already completed.
            Assert.Equal("Trait_2_Name", Info("disciple_quiz").Trait);
            Assert.Equal(wallet + 5, Wallet);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void ExitCancelResumesQuizAndConfirmQuitsWithoutReward()
        {
            StartInSpire();
            int wallet = Wallet;
            PlayQuiz("FactualQuiz", "fishermen_quiz");
            // A second's wait lets the first question slide in before Exit is tapped.
            Player.Run(1f);
            Player.Click("ExitButton");
            RunUntil(() => Player.Find("Cancel") != null, "the quit popup");
            // Cancel has to resume the quiz, so the next Answer finds its answer listed.
            Player.Click("Cancel");
            Answer("By the Sea of Galilee");
            Player.Run(2f);
            Player.Click("ExitButton");
            RunUntil(() => Player.Find("Confirm") != null, "the quit popup");
            Player.Click("Confirm");
            RunUntil(() => Player.Find("FactualQuiz") != null, "the quiz type selector");

            var info = Info("fishermen_quiz");
            Assert.False(info.Completed);
            // The answer given before quitting stays recorded, but the quiz stays incomplete and
            // the wallet is unchanged.
            Assert.Equal(0, info.Selections[0]);
            Assert.Equal(wallet, Wallet);
            Assert.Empty(Player.Errors);
        }
    }
}
