using System.Linq;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.States.ValtevoMap;
using GameServer;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MapTests : GameTest
    {
        private readonly ServerState server;
        public MapTests(ServerFixture fixture)
        {
            server = fixture.Server.Services.GetRequiredService<ServerState>();
        }

        private CubeProfile Profile => GameManager.Profile;

        /// <summary>The firebug transactions the server recorded from this player.</summary>
        private System.Collections.Generic.IEnumerable<TransactionRecord> Spent() => server.Transactions.Where(t => t.Sender == "" + GameManager.User.ID);

        /// <summary>A player past the tutorial who answered today's question: the game opens on the map.</summary>
        private void StartOnMap(System.Action<Assets.Scripts.Engine.User.User> setup = null)
        {
            CreatePlayer();
            setup?.Invoke(GameManager.User);
            GameManager.Profile.TutorialData.Skip();
            GameManager.Profile.DailyQuestionData.AddAnsweredQuestion("daily_question_1");
            GameManager.Save();
            Restart();
            GameManager.LoadingScreenFadeComplete += () => fades++;
            RunUntil(() => fades > 0 && GameManager.CurrentGameState is ValtevoMapState, "the map");
        }

        private int fades;

        /// <summary>Taps the button and waits until the state is entered and the loading screen has faded, as a player must.</summary>
        private void Go(string button, string state)
        {
            int n = fades;
            Player.Click(button);
            RunUntil(() => fades > n && GameManager.CurrentGameState?.GetType().Name == state, state);
        }

        /// <summary>Taps a district on the map and waits until its state is entered and the loading screen has faded.</summary>
        private void EnterDistrict(string button) => Go(button, "DistrictMapState");

        /// <summary>J07: the map and its HUD show rank and badges; a district, its map button and the profile button lead to their states.</summary>
        [Fact]
        public void MapAndHudLeadToDistrictsAndProfile()
        {
            StartOnMap();
            Assert.Equal("1", Player.Find("rankIndicator").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Null(Player.Find("mapButton"));
            Assert.NotNull(Player.Find("theSpireButton/Notification"));
            Assert.Null(Player.Find("theGuild/Unlocked"));
            EnterDistrict("theHallOfMemory/Unlocked");
            Go("mapButton", "ValtevoMapState");
            Go("myStoryButton", "MyStoryHUBState");
            Assert.Empty(Player.Errors);
        }

        /// <summary>J08: the unlock flies the firebugs, spends the cost on the server, unlocks the district and generates its quests.</summary>
        [Fact]
        public void UnlockingDistrictSpendsFirebugsAndGeneratesQuests()
        {
            StartOnMap();
            var guild = Profile.DistrictData.Districts["TheGuild"];
            Player.Click("theGuild/Locked/UnlockButton");
            RunUntil(() => guild.IsUnlocked && Player.Find("theGuild/Unlocked") != null, "the unlocked Guild");
            Assert.Equal(900, GameManager.User.Wallet.Currency);
            Assert.Contains(Spent(), t => t.Receiver == "DistrictUnlock" && t.Amount == 100);
            Assert.True(guild.QuestCount > 0);
            Player.Run(1); // the flip animation ends
            EnterDistrict("theGuild/Unlocked");
            Assert.Empty(Player.Errors);
            Restart();
            RunUntil(() => GameManager.CurrentGameState is ValtevoMapState, "the map");
            Assert.True(Profile.DistrictData.Districts["TheGuild"].IsUnlocked);
            Assert.Equal(900, GameManager.User.Wallet.Currency);
        }

        /// <summary>J09: the district world runs its camera and citizens, one of them standing for the followed user, and speech bubbles.</summary>
        [Fact]
        public void ExploringDistrictShowsCitizensAndFollowedUsers()
        {
            StartOnMap(user => user.ContactList.AddFollowing(new Assets.Scripts.Engine.Contact.Contact(42, "Friend")));
            EnterDistrict("theHallOfMemory/Unlocked");
            // Who walks in is random, a followed user among the first four citizens 14 times in 15:
            // a player who meets none goes back to the map and enters again.
            System.Func<bool> friendShown = () => Object.FindObjectsOfType<MonoBehaviour>().Any(c => c.name.EndsWith("Friend: Friend"));
            for (int entry = 1; entry < 4 && !Player.RunUntil(friendShown, 60); entry++)
            {
                Go("mapButton", "ValtevoMapState");
                EnterDistrict("theHallOfMemory/Unlocked");
            }
            RunUntil(friendShown, "the followed user's citizen", 300);
            Assert.Equal("Friend", Player.Find("NameTag(Clone)").GetComponentInChildren<UnityEngine.UI.Text>().text);
            // The Spire was never lit, so the district is dark and citizens say the dark phrase.
            RunUntil(() => Player.Find("SpeechBubble(Clone)") != null, "a speech bubble", 120);
            Assert.Equal("It is getting dark...", Player.Find("SpeechBubble(Clone)").GetComponentInChildren<UnityEngine.UI.Text>().text);
            Assert.Empty(Player.Errors);
        }

        /// <summary>J10: a ready generous citizen pays its firebugs, then its slot cools down for the configured minutes.</summary>
        [Fact]
        public void GenerousCitizenPaysAndCoolsDown()
        {
            StartOnMap();
            EnterDistrict("theHallOfMemory/Unlocked");
            Assert.Equal(2, Object.FindObjectsOfType<GenerousCitizen>().Count(c => c.ButtonHolder.activeSelf));
            Player.Click("Citizen0/ButtonHolder");
            RunUntil(() => GameManager.User.Wallet.Currency == 1005, "the citizen's firebugs");
            var slots = Profile.DistrictData.Districts["TheMuseum"].GenerousCitizens;
            Assert.Single(slots, t => t > System.DateTime.Now.AddMinutes(-1));
            Go("mapButton", "ValtevoMapState");
            EnterDistrict("theHallOfMemory/Unlocked");
            Assert.Equal(1, Object.FindObjectsOfType<GenerousCitizen>().Count(c => c.ButtonHolder.activeSelf));
            Assert.Equal(1005, GameManager.User.Wallet.Currency);
            Assert.Empty(Player.Errors);
        }

        /// <summary>J11: a quest point opens the quest; Accept pays experience, spends the cost, grants the rewards with notifications and completes the quest.</summary>
        [Fact]
        public void AcceptingQuestGrantsRewardsAndCompletesIt()
        {
            StartOnMap();
            var guild = Profile.DistrictData.Districts["TheGuild"];
            Player.Click("theGuild/Locked/UnlockButton");
            RunUntil(() => guild.IsUnlocked, "the unlocked Guild");
            Player.Run(1);
            EnterDistrict("theGuild/Unlocked");
            var quest = guild.MainQuest.Single();
            Assert.Contains(quest.QuestInfo.Objective, new[] { "Meet the Guild Master", "Meet Kal" }); // the first quest at an NPC is its intro
            Player.Click("QuestMarker");
            var screen = Player.Screen();
            Assert.Contains("CostTitle \"Cost\"", screen);
            Assert.DoesNotContain("ClosePopupButton", screen);
            Assert.DoesNotContain("PurchaseFailedButton", screen);
            Player.Click("AcceptQuestButton");
            RunUntil(() => quest.Complete, "the completed quest");
            Assert.Equal(400, GameManager.User.Wallet.Currency);
            Assert.Equal(100, Profile.RankData.Experience);
            Assert.All(quest.Rewards, r => Assert.NotNull(GameManager.User.Inventory.GetItemByID(r)));
            Assert.Contains(Spent(), t => t.Receiver == "Quest" && t.Amount == 500);
            Assert.Empty(Player.Errors);
        }

        /// <summary>A short wallet: the unlock is refused (nothing spent, still locked) and a quest's Accept stays disabled.</summary>
        [Fact]
        public void ShortWalletRefusesUnlockAndQuest()
        {
            StartOnMap(user => user.Wallet.RemoveCurrency(850));
            Player.Click("theHarbour/Locked/UnlockButton");
            Player.Run(2);
            Assert.False(Profile.DistrictData.Districts["TheHarbour"].IsUnlocked);
            Assert.Equal(150, GameManager.User.Wallet.Currency);
            Player.Click("theGuild/Locked/UnlockButton");
            RunUntil(() => Profile.DistrictData.Districts["TheGuild"].IsUnlocked, "the unlocked Guild");
            Player.Run(1);
            EnterDistrict("theGuild/Unlocked");
            Player.Click("QuestMarker");
            Assert.Throws<System.InvalidOperationException>(() => Player.Click("AcceptQuestButton"));
            Assert.Equal(50, GameManager.User.Wallet.Currency);
            Assert.Equal(new[] { "DistrictUnlock" }, Spent().Select(t => t.Receiver));
            Assert.Empty(Player.Errors);
        }

        /// <summary>Quest generation: main quests cost 500 and side quests 300, rewards are unowned content of the player's rank, one per type, never on another quest.</summary>
        [Fact]
        public void QuestFactoryDrawsAvailableUnownedContentOncePerType()
        {
            StartOnMap();
            var defs = GameManager.GameDefinitions;
            var rankContent = Profile.RankData.CurrentRank.GetAvailableQuestContent();
            for (int i = 0; i < 20; i++)
            {
                var factory = new Assets.Scripts.Game.Quests.QuestFactory(defs, Profile, GameManager.User);
                var quest = factory.GenerateMainQuest();
                Assert.Equal(500, quest.Cost);
                Assert.NotEmpty(quest.Rewards);
                Assert.All(quest.Rewards, r => Assert.Contains(r, rankContent));
                Assert.All(quest.Rewards, r => Assert.Null(GameManager.User.Inventory.GetItemByID(r)));
                Assert.Equal(quest.Rewards.Count, quest.Rewards.Select(r => defs.CubeContent[r].ContentType).Distinct().Count());
                // The Guild is locked, so its lists hold no quest; a quest there takes its rewards out of the pool.
                var guild = Profile.DistrictData.Districts["TheGuild"];
                guild.MainQuest.Add(quest);
                Assert.False(factory.CanGenerateQuest(Assets.Scripts.Game.Quests.QuestType.Main));
                Assert.False(factory.CanGenerateQuest(Assets.Scripts.Game.Quests.QuestType.Side)); // the prompts' stories are not owned
                guild.MainQuest.Clear();
            }
        }
    }
}
