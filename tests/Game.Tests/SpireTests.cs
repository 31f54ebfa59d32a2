using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.States.DistrictMap;
using Assets.Scripts.Game.States.PlayModule;
using GameServer;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Spire district: its content menu, the BPM selector, the Spire sequence after a BPM, the timeline and story prompts (J12, J13, J17, J20, J21).</summary>
    public class SpireTests : GameTest
    {
        private const string Fishermen = "jesus_and_the_fishermen_bpm";
        private readonly ServerState server;

        public SpireTests(ServerFixture fixture)
        {
            server = fixture.Server.Services.GetRequiredService<ServerState>();
        }

        /// <summary>The state, once it is active and the loading screen has gone (until then the loading screen takes the taps).</summary>
        private string State => Player.Find("LoadingCanvas(Clone)") == null && GameManager.CurrentGameState != null && GameManager.CurrentGameState.IsActive
            ? GameManager.CurrentGameState.GetType().Name : null;

        /// <summary>J12: the content menu's four buttons; BPM opens the selector over the district and Close brings the menu back; Timeline opens the Spire state.</summary>
        [Fact]
        public void SpireMenuOpensBpmSelectorAndTimeline()
        {
            ToSpire();
            Assert.NotNull(Player.Find("Toolbar/QuizzesButton"));
            Assert.NotNull(Player.Find("Toolbar/VideosButton"));
            Player.Click("BPMButton");
            RunUntil(() => Player.Find("HorizontalContentSelectorCanvas(Clone)/TitleText") != null, "the BPM selector");
            Assert.Equal("Bible Quests", Player.Find("HorizontalContentSelectorCanvas(Clone)/TitleText").GetComponent<Text>().text);
            Assert.Null(Player.Find("TimelineButton"));
            Player.Click("HorizontalContentSelectorCanvas(Clone)/CloseButton");
            RunUntil(() => Player.Find("TimelineButton") != null, "the content menu again");
            Player.Click("TimelineButton");
            RunUntil(() => State == "SpireState", "the timeline");
            Assert.Empty(Player.Errors);
        }

        /// <summary>J13: the owned BPM is available and marked new, the unowned one locked; Play starts a playthrough in the play-module state.</summary>
        [Fact]
        public void ChoosingOwnedBpmStartsPlayModule()
        {
            ToSpire();
            Player.Click("BPMButton");
            RunUntil(() => Player.Find(Fishermen) != null, "the BPM selector");
            Assert.False(Player.Find("noah_and_the_ark_bpm").GetComponent<Button>().interactable);
            var screen = Player.Screen();
            Assert.DoesNotContain("ContentPageOptionPrefab", screen);
            Assert.Contains("requiredRank \"Reach rank 2 to unlock\"", screen);
            Assert.DoesNotContain("Reach rank {0}", screen); // no rank line on the available quest
            Assert.Equal("Quest 1", Player.Find(Fishermen + "/title").GetComponent<Text>().text);
            Assert.NotNull(GameManager.Profile.NotificationData.Get(NotificationType.Bpm, Fishermen));
            Player.Click(Fishermen);
            RunUntil(() => Player.Find("PlayButton") != null, "the BPM launcher");
            Assert.Equal("Jesus and the Fishermen", Player.Find("BiblePlayModuleLauncher(Clone)/TitleText").GetComponent<Text>().text);
            Player.Click("PlayButton");
            RunUntil(() => State == "PlayModuleState", "the play module");
            Assert.Equal(1, GameManager.Profile.BPMData.Get(Fishermen).PlayedCount);
            Assert.Null(GameManager.Profile.NotificationData.Get(NotificationType.Bpm, Fishermen));
            Assert.Empty(Player.Errors);
        }

        /// <summary>J17: after a completed BPM (one star) the player lights the Spire and taps the firebugs: 1200 + 200 firebugs, the BPM's reward story with its notification, darkness lifted.</summary>
        [Fact]
        public void LightingTheSpirePaysFirebugsAndRewardStory()
        {
            ToSpire();
            CompleteBpm();
            int before = GameManager.User.Wallet.Currency;
            Player.Click("nextButton");
            RunUntil(() => Player.Find("FirebugCollectionTutorialCanvas(Clone)") != null, "the firebugs in orbit");
            Player.Click("FirebugCollectionTutorialCanvas(Clone)");
            CollectFirebugs();
            RunUntil(() => Player.Find("TimelineButton") != null, "the end of the Spire sequence");
            Assert.Equal(before + 1400, GameManager.User.Wallet.Currency);
            Assert.NotNull(GameManager.User.Inventory.GetItemByID("fishermen_story"));
            Assert.NotNull(GameManager.Profile.NotificationData.Get(NotificationType.BibleStory, "fishermen_story"));
            Assert.True(GameManager.Profile.TutorialData.FireBugCollectionTutorialComplete);
            Assert.Equal(0f, GameManager.Profile.SpireLightData.SpireDarkness, 3);
            RunUntil(() => server.Transactions.Any(t => t.Amount == 1400 && t.Receiver == GameManager.User.ID.ToString()), "the firebug transaction");
            Assert.Empty(Player.Errors);
        }

        /// <summary>J20: the timeline lists the years; the owned story opens with its text, its notification goes, and its narration streams from the server.</summary>
        [Fact]
        public void TimelineOpensOwnedStoryAndStreamsNarration()
        {
            ToSpire();
            Own("fishermen_story");
            OpenStory();
            Assert.True(GameManager.Profile.TutorialData.TimelineTutorialComplete);
            Assert.Equal("28 AD", Player.Find("yearTitlePrefab(Clone)").GetComponent<Text>().text);
            Assert.Equal("The Fishermen", Player.Find("TimelineCanvas(Clone)/titleText").GetComponent<Text>().text);
            Assert.StartsWith("Jesus walked by the Sea of Galilee", Player.Find("detailsText").GetComponent<Text>().text);
            Assert.Null(GameManager.Profile.NotificationData.Get(NotificationType.BibleStory, "fishermen_story"));
            Player.Click("audioButton");
            RunUntil(() => UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip.name == "fishermen_story"), "the narration");
            Assert.Empty(Player.Errors);
        }

        /// <summary>J21: an owned prompt under the story opens with its question; Respond clears its notification and opens a private prayer inspired by the question.</summary>
        [Fact]
        public void PromptResponseOpensPrivatePrayer()
        {
            ToSpire();
            Own("fishermen_story", "fishermen_prompt");
            OpenStory();
            Player.Click("TimelinePrompt(Clone)/Button");
            RunUntil(() => Player.Find("PromptCanvas(Clone)/RespondButton") != null, "the prompt");
            Assert.Equal("Follow Me", Player.Find("PromptCanvas(Clone)/Title").GetComponent<Text>().text);
            Assert.Null(GameManager.Profile.NotificationData.Get(NotificationType.Prompt, "fishermen_prompt"));
            Player.Click("RespondButton");
            RunUntil(() => State == "MyStoryHUBState" && Player.Find("PrayerCreationToolCanvas/PostButton") != null, "the prayer creation tool");
            RunUntil(() => Player.Find("SelectionItem(Clone)") != null, "the stickers");
            Player.Click("SelectionItem(Clone)");
            Player.Click("PrayerCreationToolCanvas/PostButton");
            RunUntil(() => Player.Find("PrayerPreviewCanvas(Clone)/PostButton") != null, "the preview");
            Player.Click("PrayerPreviewCanvas(Clone)/PostButton");
            RunUntil(() => server.Posts.Any(p => p.UserId == GameManager.User.ID), "the posted prayer");
            Assert.Equal("Private", server.Posts.Single(p => p.UserId == GameManager.User.ID).Visibility, true);
            // The inspiration stays with the player's own copy of the creation; the post request carries none.
            var creation = GameManager.Profile.HUBCreations.Creations.Single();
            Assert.Equal("What would you leave behind to follow Jesus?", creation.InspirationID);
            Assert.Empty(Player.Errors);
        }

        /// <summary>J12 from J32: the map's BPM notification opens the Spire with the BPM selector already shown and the content menu hidden.</summary>
        [Fact]
        public void BpmNotificationOpensSelectorDirectly()
        {
            ToSpire();
            Player.Click("mapButton");
            RunUntil(() => State == "ValtevoMapState", "the map");
            ClickNotification("Playable Story");
            RunUntil(() => State == "SpireDistrictMapState" && Player.Find(Fishermen) != null, "the Spire with the BPM selector");
            Assert.Null(Player.Find("TimelineButton"));
            Assert.Empty(Player.Errors);
        }

        /// <summary>J17 and J13 rules: all scrolls and objectives give three stars, 1200 + 3 × 200 firebugs, and the selector then shows the three stars; the lit Spire is saved.</summary>
        [Fact]
        public void ThreeStarBpmPaysMoreAndShowsItsStars()
        {
            ToSpire();
            CompleteBpm(() =>
            {
                for (var i = 0; i < 3; i++)
                    PlayModuleAccessor.Get.CollectScroll(i);
                PlayModuleAccessor.Get.ActionCompleted("FindTheNets");
                PlayModuleAccessor.Get.ActionCompleted("HelpTheFishermen");
            });
            int before = GameManager.User.Wallet.Currency;
            Player.Click("nextButton");
            RunUntil(() => Player.Find("FirebugCollectionTutorialCanvas(Clone)") != null, "the firebugs in orbit");
            Player.Click("FirebugCollectionTutorialCanvas(Clone)");
            CollectFirebugs();
            RunUntil(() => Player.Find("TimelineButton") != null, "the end of the Spire sequence");
            Assert.Equal(before + 1800, GameManager.User.Wallet.Currency);
            Player.Click("BPMButton");
            RunUntil(() => Player.Find(Fishermen) != null, "the BPM selector");
            var stars = Player.Find(Fishermen).GetComponentsInChildren<Image>().Where(i => i.name.StartsWith("stars")).Select(i => i.sprite.name);
            Assert.Equal(new[] { "starOn", "starOn", "starOn" }, stars);
            Assert.Empty(Player.Errors);
            GameManager.Save();
            Restart();
            RunUntil(() => State != null, "the restart");
            Assert.Equal(0f, GameManager.Profile.SpireLightData.SpireDarkness, 2);
            Assert.Equal(1, GameManager.Profile.BPMData.Get(Fishermen).CompletedCount);
        }

        /// <summary>J20 rule: Back returns to the timeline, and the icon of an event not owned opens nothing.</summary>
        [Fact]
        public void TimelineLockedEventStaysShut()
        {
            ToSpire();
            Own("fishermen_story");
            OpenStory();
            Player.Click("backButton");
            Assert.Null(Player.Find("backButton"));
            var locked = Player.Find("eventIconScrollArea").GetComponentsInChildren<Button>().First();
            locked.name = "locked";
            Player.Click("locked");
            Assert.Equal("Story of the Saga", Player.Find("TimelineCanvas(Clone)/titleText").GetComponent<Text>().text);
            Assert.Empty(Player.Errors);
        }

        // ---- helpers ----

        /// <summary>From the content menu: the timeline, past its one-off tutorial, then the owned story's icon (the most recent, as its year comes last).</summary>
        private void OpenStory()
        {
            Player.Click("TimelineButton");
            RunUntil(() => State == "SpireState" && Player.Find("TimelineTutorialCanvas(Clone)/CanvasButton") != null, "the timeline");
            Player.Click("TimelineTutorialCanvas(Clone)/CanvasButton");
            Player.Click("timelineEventObjectPrefab(Clone)/button");
        }

        /// <summary>Gives the player content as a quest or BPM reward does (J11, J17): bought at price 0, each with its notification.</summary>
        private void Own(params string[] ids)
        {
            var products = ids.Select(GameManager.CommerceManager.GetProductByID).ToList();
            var buy = (Assets.Scripts.Engine.Task.ITask)Activator.CreateInstance(typeof(Product).Assembly.GetType("Assets.Scripts.Engine.Commerce.Task.BuyProductsTask"), products);
            buy.Execute();
            products.ForEach(p => new AddNotificationTask(new Notification(p)).Execute());
        }

        /// <summary>From the start to the Spire district's content menu: a returning player passes the daily question and taps the Spire on the map.</summary>
        private void ToSpire()
        {
            StartPastTutorial();
            RunUntil(() => State != null, "the first screen");
            if (State == "DailyQuestionState")
            {
                RunUntil(() => Player.Find("SkipButton") != null, "the daily question");
                Player.Click("SkipButton");
                Player.Run(1);
                Player.Click("ClaimButton");
            }
            RunUntil(() => Player.Find("theSpireButton") != null && State == "ValtevoMapState", "the map");
            Player.Click("theSpireButton");
            RunUntil(() => Player.Find("TimelineButton") != null && State == "SpireDistrictMapState", "the Spire district");
        }

        /// <summary>
        /// J13 then J14/J16: plays the fishermen BPM to its end (its debug button finishes the level, as its end area would) and
        /// continues to the Spire sequence's summary.
        /// </summary>
        private void CompleteBpm(Action play = null)
        {
            Player.Click("BPMButton");
            RunUntil(() => Player.Find(Fishermen) != null, "the BPM selector");
            Player.Click(Fishermen);
            RunUntil(() => Player.Find("PlayButton") != null, "the BPM launcher");
            Player.Click("PlayButton");
            RunUntil(() => State == "PlayModuleState" && Player.Find("CheatFinish") != null, "the play module");
            play?.Invoke();
            Player.Click("CheatFinish");
            Assert.Empty(Player.Errors);
            RunUntil(() => Player.Find("ContinueButton") != null, "the BPM complete screen");
            Player.Click("ContinueButton");
            RunUntil(() => Player.Find("NpcInteractionCanvas(Clone)/nextButton") != null && State == "SpireDistrictMapState", "the Spire summary");
            var end = Time.time + 5;
            RunUntil(() => Time.time > end, "the camera sweep");
        }

        /// <summary>Taps the notification row with the title (the rows are clones of one prefab sharing a name, so the row is renamed first).</summary>
        private static void ClickNotification(string title)
        {
            var row = UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.text == title && t.gameObject.activeInHierarchy).transform.parent;
            row.name = title;
            Player.Click(title);
        }
    }
}
