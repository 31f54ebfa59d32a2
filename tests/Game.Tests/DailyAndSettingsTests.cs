using System.IO;
using System.Linq;
using Assets.Scripts.Game.States.ValtevoMap;
using GameServer;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DailyAndSettingsTests : GameTest
    {
        private readonly ServerState server;

        public DailyAndSettingsTests(ServerFixture fixture)
        {
            server = fixture.Server.Services.GetRequiredService<ServerState>();
        }

        private bool In<T>() => In(typeof(T).Name);

        /// <summary>A player past the tutorial who answered today's question: the game opens on the map.</summary>
        private void StartOnMap()
        {
            CreatePlayer();
            GameManager.Profile.DailyQuestionData.AddAnsweredQuestion("daily_question_1");
            RestartWithSaved();
            RunUntil(() => In<ValtevoMapState>(), "the map");
        }

        /// <summary>J06: today's question answered, the firebugs claimed, then the map.</summary>
        [Fact]
        public void DailyQuestionAnsweredPaysFirebugsAndOpensMap()
        {
            StartPastTutorial();
            RunUntil(() => Player.Find("ClaimButton") != null, "the daily question");
            Player.Click("Answers0");
            Player.Run(1.5f);
            Player.Click("ClaimButton");
            RunUntil(() => In<ValtevoMapState>(), "the map");

            var data = GameManager.Profile.DailyQuestionData;
            var id = Assert.Single(data.AnsweredQuestions);
            Assert.False(data.CanShowQuestion());
            Assert.Equal(1010, GameManager.User.Wallet.Currency);
            RunUntil(() => server.Transactions.Any(t => t.Sender == "DailyQuestion:" + id && t.Receiver == GameManager.User.ID.ToString() && t.Amount == 10), "the transaction");
            RunUntil(() => server.Metrics.Any(m => ServerState.Str(m["code"]) == "DAILY_Q" && ServerState.Str(m["parameter"]) == "1"
                && ServerState.Int(m["user_id"], 0) == GameManager.User.ID), "the DAILY_Q metric");
            Assert.Empty(Player.Errors);
        }

        /// <summary>A tap on the button of the cheat or debug menu entry that shows this text (the entries share one prefab, so one path).</summary>
        private static void ClickEntry(string text) =>
            Player.Click(Object.FindObjectsOfType<Assets.Scripts.Game.UI.Controller.DebugMenu.DebugMenuButtonElements>().Single(e => e.buttonText.text == text).button.gameObject);

        private void OpenCheatMenu()
        {
            StartOnMap();
            Player.Click("settingsButton");
            Player.Run(1);
            Player.Click("buttons0");
            Player.Click("buttons1");
            Player.Click("buttons2");
            RunUntil(() => In<Assets.Scripts.Game.States.CheatMenu.CheatMenuState>(), "the cheat menu");
        }

        /// <summary>J33: music off and sound kept on, saved in AppSettings.json, applied again at the next start.</summary>
        [Fact]
        public void SettingsMuteMusicIsSavedAndAppliedAtNextStart()
        {
            StartOnMap();
            Player.Click("settingsButton");
            RunUntil(() => Player.Find("muteMusicButton") != null, "the settings");
            Player.Click("muteMusicButton");
            Assert.Contains("muteMusicStatusLabel \"Off\"", Player.Screen());
            Player.Click("CloseButton");
            RunUntil(() => Player.Find("muteMusicButton") == null && Player.Find("settingsButton") != null, "the HUD again");
            Player.Pause(true);

            var saved = File.ReadAllText(Path.Combine(DataPath, "AppSettings.json"));
            Assert.Contains("\"MusicEnabled\":\"False\",\"SFXEnabled\":\"True\"", saved);
            Restart();
            RunUntil(() => GameManager.IsInitialised, "the start");
            Assert.True(GameManager.AudioManager.GetChannelMuteState(Assets.Scripts.Engine.Audio.AudioChannelType.Music));
            Assert.False(GameManager.AudioManager.GetChannelMuteState(Assets.Scripts.Engine.Audio.AudioChannelType.SFX));
            Assert.Empty(Player.Errors);
        }

        /// <summary>J33: a guest is offered registration in the settings, which leads to the register screen.</summary>
        [Fact]
        public void SettingsRegisterOfferLeadsGuestToRegistration()
        {
            StartOnMap();
            Player.Click("settingsButton");
            RunUntil(() => Player.Find("registerButton") != null, "the settings");
            Assert.Null(Player.Find("LogoutButton"));
            Assert.Contains("registerRewardAmountText \"50 firebugs\"", Player.Screen());
            Player.Click("registerButton");
            RunUntil(() => In<Assets.Scripts.Game.States.Register.RegisterState>(), "the register screen");
            Assert.Empty(Player.Errors);
        }

        /// <summary>J34: the hidden sequence opens the cheat menu; its entries add firebugs, clear the quests and forget the user.</summary>
        [Fact]
        public void CheatMenuAddsFirebugsClearsQuestsAndCache()
        {
            OpenCheatMenu();
            ClickEntry("Add firebugs");
            Assert.Equal(1500, GameManager.User.Wallet.Currency);
            foreach (var d in GameManager.Profile.DistrictData.Districts.Values) d.SideQuests.Add(new Assets.Scripts.Game.Quests.Quest()); // as earlier play leaves them
            ClickEntry("Generate New Quests");
            Assert.All(GameManager.Profile.DistrictData.Districts.Values, d => Assert.Empty(d.MainQuest.Concat(d.SideQuests)));
            ClickEntry("Clear Cache");
            Assert.Contains("\"KnownUsers\":[]", File.ReadAllText(Path.Combine(DataPath, "Users.json")));
            Player.Click("exitButton");
            RunUntil(() => In<ValtevoMapState>(), "the map");
            RunUntil(() => server.Transactions.Any(t => t.Sender == "Debug" && t.Receiver == GameManager.User.ID.ToString() && t.Amount == 500), "the transaction");
            Assert.Empty(Player.Errors);
        }

        /// <summary>A tap on the notification panel's entry of this title (the entries share one prefab, so one path).</summary>
        private static void ClickNotification(string title) =>
            Player.Click(Object.FindObjectsOfType<UnityEngine.UI.Text>().Single(t => t.name == "NotificationNameText" && t.text == title && t.gameObject.activeInHierarchy).transform.parent.gameObject);

        /// <summary>Saves the player past the tutorial, rewrites a saved value (as days passing or earlier play would have left it) and starts again.</summary>
        private void RestartWithSaved(string from = "", string to = "")
        {
            GameManager.Profile.TutorialData.Skip();
            GameManager.Save();
            var file = Path.Combine(DataPath, GameManager.User.ID + ".json");
            var json = File.ReadAllText(file);
            Assert.Contains(from, json);
            if (from != "") File.WriteAllText(file, json.Replace(from, to));
            Restart();
        }

        /// <summary>J06 rule: Skip still pays but records no day, so the question is asked again at the next launch.</summary>
        [Fact]
        public void DailyQuestionSkippedComesBackNextLaunch()
        {
            StartPastTutorial();
            RunUntil(() => Player.Find("SkipButton") != null, "the daily question");
            Player.Click("SkipButton");
            Player.Run(1.5f);
            Player.Click("ClaimButton");
            RunUntil(() => In<ValtevoMapState>(), "the map");
            Assert.Equal(1010, GameManager.User.Wallet.Currency);
            Assert.True(GameManager.Profile.DailyQuestionData.CanShowQuestion());
            GameManager.Save();
            Restart();
            RunUntil(() => In<Assets.Scripts.Game.States.DailyQuestion.DailyQuestionState>(), "the daily question again");
            Assert.Empty(Player.Errors);
        }

        /// <summary>J06 rule: on a new day with every question answered, the history is cleared and a question is asked again.</summary>
        [Fact]
        public void DailyQuestionRotatesOnNewDayOnceAllAnswered()
        {
            CreatePlayer();
            var data = GameManager.Profile.DailyQuestionData;
            foreach (var q in GameManager.GameDefinitions.DailyQuestions.Keys) data.AddAnsweredQuestion(q);
            RestartWithSaved("\"LastDate\":\"" + data.LastDate, "\"LastDate\":\"" + data.LastDate.AddDays(-1));
            RunUntil(() => Player.Find("Answers1") != null, "the daily question");
            Player.Click("Answers1");
            Assert.Single(GameManager.Profile.DailyQuestionData.AnsweredQuestions);
            Assert.False(GameManager.Profile.DailyQuestionData.CanShowQuestion());
            Assert.Empty(Player.Errors);
        }

        /// <summary>J31: experience (as a quest or quiz awards it, J11/J18) raises the rank: the rank-up screen, the rank's rewards bought, one notification each.</summary>
        [Fact]
        public void RankUpShowsScreenAndBuysRankRewards()
        {
            StartOnMap();
            GameManager.Profile.RankData.AddXP(100);
            RunUntil(() => Player.Screen().Contains("RankTitle \"You have reached Rank 2\""), "the rank-up screen");
            var rewards = new[] { "noah_and_the_ark_bpm", "label_stickers", "praise_phrases" };
            Assert.All(rewards, r => Assert.Equal(1, GameManager.User.Inventory.GetItemByID(r).Qty));
            Assert.All(rewards, r => Assert.Single(GameManager.Profile.NotificationData.Notifications, n => n.ContentID == r));
            Assert.Contains("rankIndicator \"2\"", Player.Screen());
            Assert.Empty(Player.Errors);
        }

        /// <summary>J31 rule: at boot the rewards of every rank reached are granted once; a second boot grants nothing again.</summary>
        [Fact]
        public void BootGrantsMissingRankRewardsOnce()
        {
            CreatePlayer();
            GameManager.Profile.DailyQuestionData.AddAnsweredQuestion("daily_question_1");
            RestartWithSaved("\"Experience\":\"0\"", "\"Experience\":\"150\"");
            RunUntil(() => In<ValtevoMapState>(), "the map");
            Assert.NotNull(GameManager.User.Inventory.GetItemByID("noah_and_the_ark_bpm"));
            GameManager.Save();
            Restart();
            RunUntil(() => In<ValtevoMapState>(), "the map");
            Assert.Equal(1, GameManager.User.Inventory.GetItemByID("label_stickers").Qty);
            Assert.Single(GameManager.Profile.NotificationData.Notifications, n => n.ContentID == "label_stickers");
            Assert.Empty(Player.Errors);
        }

        /// <summary>J32: donations to the player's post (made by others while away) show as one entry; claiming it pays them once.</summary>
        [Fact]
        public void DonationNotificationPaysFirebugsOnce()
        {
            CreatePlayer();
            var id = GameManager.User.ID;
            var post = new PostRecord { Id = server.NextId(), UserId = id, Text = "hi" };
            server.Posts.Add(post);
            foreach (var donor in new[] { "901", "902" })
                server.Transactions.Add(new TransactionRecord { Id = server.NextId(), PostId = post.Id, Sender = donor, Receiver = id.ToString(), Amount = 10 });
            GameManager.Profile.DailyQuestionData.AddAnsweredQuestion("daily_question_1");
            RestartWithSaved();
            RunUntil(() => In<ValtevoMapState>() && Player.Find("NotificationNameText") != null, "the map");
            Player.Click("expandNotificationsButton");
            ClickNotification("Donation");
            RunUntil(() => Player.Screen().Contains("amountText \"20\""), "the rewards screen");
            Player.Click("claimButton");
            RunUntil(() => GameManager.User.Wallet.Currency == 1020, "the firebugs");
            Assert.Empty(GameManager.Profile.WalletTransactions.Donations);
            Assert.DoesNotContain(GameManager.Profile.NotificationData.Notifications, n => n.Type == Assets.Scripts.Game.Profile.NotificationType.Donation);
            GameManager.Save();
            Restart();
            RunUntil(() => In<ValtevoMapState>(), "the map");
            Assert.DoesNotContain(GameManager.Profile.NotificationData.Notifications, n => n.Type == Assets.Scripts.Game.Profile.NotificationType.Donation);
            Assert.Equal(1020, GameManager.User.Wallet.Currency);
            Assert.Empty(Player.Errors);
        }

        /// <summary>J32 rule: notifications of one type merge into one entry; an entry leads to its content (Register: the register screen).</summary>
        [Fact]
        public void NotificationsMergePerTypeAndRegisterEntryOpensRegistration()
        {
            StartOnMap();
            Assert.Contains("NotificationDescriptionText \"You have 2 new Quizes\"", Player.Screen());
            Player.Click("expandNotificationsButton");
            ClickNotification("Register");
            RunUntil(() => In<Assets.Scripts.Game.States.Register.RegisterState>(), "the register screen");
            Assert.Empty(Player.Errors);
        }

        /// <summary>J34 rule: a wrong press in the hidden sequence starts it over.</summary>
        [Fact]
        public void CheatSequenceWrongPressStartsOver()
        {
            StartOnMap();
            Player.Click("settingsButton");
            Player.Run(1);
            foreach (var b in new[] { "buttons0", "buttons1", "buttons0", "buttons2" }) Player.Click(b);
            Player.Run(2);
            Assert.IsType<ValtevoMapState>(GameManager.CurrentGameState);
            foreach (var b in new[] { "buttons0", "buttons1", "buttons2" }) Player.Click(b);
            RunUntil(() => In<Assets.Scripts.Game.States.CheatMenu.CheatMenuState>(), "the cheat menu");
        }
    }
}
