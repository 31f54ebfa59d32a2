/*
 * Drives the MyStory hub through taps on named UI objects and checks both the game's own state and
 * what the shared server state holds. Each test first seeds the server with members, posts or
 * follows. OpenHub then takes a fresh guest past the tutorial and the daily question to the hub,
 * and OpenFeedPost and StickerToPreview carry it on into the feed or the creation flow. The
 * constructor resolves the ServerState from the fixture's services and clears a static post
 * template, because every test builds a new world inside the same process. Most checks poll with
 * RunUntil, since server calls and screen loads finish over several frames.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The MyStory hub (J23–J29): feed, prayers, donations, profiles, follows, find users, profile picture.</summary>
    public class HubTests : GameTest
    {
        /// <summary>
        /// Resolved from the collection fixture's service container. Tests seed its Users, Files,
        /// Posts and Follows before the game boots, and read Posts, Transactions and Follows
        /// afterwards to see what the game sent.
        /// </summary>
        private readonly ServerState server;

        public HubTests(ServerFixture fixture)
        {
            server = fixture.Server.Services.GetRequiredService<ServerState>();
            // The post template is cached in a static for the app's lifetime; each test is a new world in the same process.
            typeof(Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts.Prayer).GetField("prefabPrayer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// The current state's type name, or null before any state exists. Unlike In, it does not
        /// wait for the loading screen to go, so callers that need taps add their own
        /// loading-canvas check.
        /// </summary>
        private string State => GameManager.CurrentGameState?.GetType().Name;
        /// <summary>
        /// Every Transform with exactly this name whose object is active in the hierarchy. Hidden
        /// copies therefore never count toward the screen's contents.
        /// </summary>
        private Transform[] Active(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name && t.gameObject.activeInHierarchy).ToArray();

        /// <summary>
        /// For example, the feed with both prompts still unanswered yields 2 for
        /// "StoryResponseBox(Clone)".
        /// </summary>
        private int Count(string name) => Active(name).Length;

        /// <summary>Another member with one public post, as the server would hold them.</summary>
        private UserRecord SeedMember(string name)
        {
            // The id comes from server.NextId, as the post's id does below, so the member and the
            // post get the ids the server hands out.
            var member = new UserRecord { Id = server.NextId(), Username = name, DisplayName = name, StickerId = 1, Gender = "f" };
            server.Users.Add(member);
            // A blank PNG is registered under the same path the post's ImageUrl holds, so a
            // request for the post's picture finds a file.
            server.Files["/images/" + name + ".png"] = ServerState.Blank(".png");
            server.Posts.Add(new PostRecord { Id = server.NextId(), UserId = member.Id, ImageUrl = "/images/" + name + ".png", CreatedAt = DateTime.Now });
            return member;
        }

        /// <summary>From the start past the tutorial (the daily question skipped) to the map, then the HUD's MyStory button: the new-post screen.</summary>
        private void OpenHub(Action<int> beforeRestart = null)
        {
            CreatePlayer();
            // Runs after the guest exists but before the save and restart. Profile changes made
            // here are therefore saved, and server records added here are already present when the
            // game boots again.
            beforeRestart?.Invoke(GameManager.User.ID);
            GameManager.Profile.TutorialData.Skip();
            GameManager.Save();
            Restart();
            // After the restart the game opens on either the daily question or the map, so both
            // are accepted. The question is skipped when it shows, and the map is awaited in
            // either case.
            RunUntil(() => State == "DailyQuestionState" || State == "ValtevoMapState", "the daily question or the map");
            if (State == "DailyQuestionState")
            {
                RunUntil(() => Player.Find("SkipButton") != null, "the daily question");
                Player.Click("SkipButton");
                Player.Run(1);
                Player.Click("ClaimButton");
            }
            // Both the map state and the HUD's MyStory button are required before the tap, and one
            // more second is run so the tap is not lost during the map's start.
            RunUntil(() => State == "ValtevoMapState" && Player.Find("myStoryButton") != null, "the map");
            Player.Run(1);
            Player.Click("myStoryButton");
            // The hub counts as open only once the loading canvas has gone, the same condition In
            // uses, because taps are not taken while it shows.
            RunUntil(() => State == "MyStoryHUBState" && Player.Find("PublicButton") != null && Player.Find("LoadingCanvas(Clone)") == null, "the hub");
        }

        /// <summary>The News tab, then the first post of the feed opened in the post view.</summary>
        private void OpenFeedPost()
        {
            Player.Click("News");
            // A post under LeftPosts is the sign that the feed has filled. Tapping its image
            // button opens the post view, whose donate button marks that view as shown.
            RunUntil(() => Player.Find("LeftPosts/PrefabPrayer(Clone)") != null, "the feed's posts");
            Player.Click("LeftPosts/PrefabPrayer(Clone)/PrayerImageButton");
            RunUntil(() => Player.Find("DonateFirebugsButton") != null, "the post view");
        }

        /// <summary>Picks the first sticker in the creation tool and posts it to the preview.</summary>
        private void StickerToPreview()
        {
            // The creation tool and the preview both have a PostButton, so each is named with its
            // canvas as a path to reach the right one.
            RunUntil(() => Player.Find("SelectionItem(Clone)") != null, "the stickers");
            Player.Click("SelectionItem(Clone)");
            Player.Click("PrayerCreationToolCanvas/PostButton");
            RunUntil(() => Player.Find("PrayerPreviewCanvas(Clone)/PostButton") != null, "the preview");
        }

        [Fact]
        public void FeedShowsPostsPromptsAndNewsAndOpensAPost()
        {
            // One member with one public post gives the feed exactly one post to open.
            SeedMember("ann");
            OpenHub();
            OpenFeedPost();

            // Two response boxes, one for each prompt checked below, since this player has
            // answered neither.
            Assert.Equal(2, Count("StoryResponseBox(Clone)"));
            var screen = Player.Screen();
            Assert.Contains("DescriptionText \"What does courage mean to you?\"", screen);
            Assert.Contains("DescriptionText \"Who helped you this week?\"", screen);
            Assert.Contains("FirebugsCount \"0\"", screen);  // the feed's post
            Assert.Contains("FirebugsCountText \"0\"", screen);  // the post view
            Assert.Contains("\"New stories this week!\"", screen);
            // The donate button still takes taps because this player has not yet donated to the
            // post.
            Assert.True(Player.Find("DonateFirebugsButton").GetComponent<Button>().interactable);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void PublicPrayerIsStoredAndPostedThenTheProfileOpens()
        {
            OpenHub();
            Player.Click("PublicButton");
            StickerToPreview();
            Player.Click("PrayerPreviewCanvas(Clone)/PostButton");

            int id = GameManager.User.ID;
            RunUntil(() => server.Posts.Any(p => p.UserId == id), "the post on the server");
            var post = server.Posts.Single(p => p.UserId == id);
            // Public prayers carry their layer data, so the stored sticker JSON includes a
            // StickerLayer entry.
            Assert.Equal("Public", post.Visibility);
            Assert.Contains("StickerLayer", post.StickerJsonData.ToJsonString());
            Assert.NotNull(post.ImageUrl);
            // The creation's picture is also written locally under the user's id folder; index 0
            // because it is this player's first creation.
            Assert.True(File.Exists(Path.Combine(DataPath, id.ToString(), "HUB/Creations/Images/CreationImage_0.png")));
            Assert.Single(GameManager.Profile.HUBCreations.Creations);
            RunUntil(() => Player.Find("MyStoryProfileCanvas/Feed/Content/PostsHolder/LeftPosts/PrefabPrayer(Clone)") != null, "the own profile with the creation");
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void PrivatePrayerWithPaintTextDescriptionAndVoiceIsStoredAndPostedPrivately()
        {
            OpenHub();
            // A microphone device is provided so the recorder further on has something to record
            // from.
            Player.SetMicrophones("mic");
            Player.Click("PrivateButton");
            RunUntil(() => Player.Find("PaintCanvasRenderer(Clone)") != null, "the paint tool");
            var postable = Player.Find("PrayerCreationToolCanvas/Post").GetComponent<CanvasGroup>();
            // Posting is blocked until something has been drawn; the swipe below is what enables
            // it.
            Assert.False(postable.interactable);
            // A stroke across the top right of the screen, clear of the UI (no layout: the canvases are centred on the origin).
            Player.Swipe(new Vector2(800, 1400), new Vector2(1000, 1800), 0.5f);
            Assert.True(postable.interactable);
            Player.Click("TextButton");
            Player.Keyboard("thank you");
            // The single TextMesh in the scene is the text layer that holds the typed words.
            Assert.Equal("thank you", UnityEngine.Object.FindObjectsOfType<TextMesh>().Single().text);
            Player.Click("PrayerCreationToolCanvas/PostButton");
            RunUntil(() => Player.Find("PrayerPreviewCanvas(Clone)/PostButton") != null, "the preview");
            Player.Type("DescriptionBox", "my prayer");
            Player.Click("AddAudioButton");
            RunUntil(() => Player.Find("RecordButton") != null, "the recorder");
            Player.Click("RecordButton");
            // Two seconds of game time pass between the start and the end of the recording.
            Player.Run(2);
            Player.Click("DoneButton");
            Player.Click("PrayerPreviewCanvas(Clone)/PostButton");

            int id = GameManager.User.ID;
            RunUntil(() => server.Posts.Any(p => p.UserId == id), "the post on the server");
            var post = server.Posts.Single(p => p.UserId == id);
            // A private prayer goes up as its picture: the game sends layer data (a text layer's text) only for public ones.
            Assert.Equal(("Private", "my prayer", "[]"), (post.Visibility, post.Text, post.StickerJsonData.ToJsonString()));
            Assert.NotNull(post.AudioUrl);
            var creation = GameManager.Profile.HUBCreations.Creations.Single();
            Assert.Equal("my prayer", creation.Text);
            // The voice recording is kept on disk at the creation's local URL, relative to the
            // user's folder.
            Assert.True(File.Exists(Path.Combine(DataPath, id.ToString(), creation.Audio.LocalURL)));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void RespondingToAPromptPostsAPrivatePrayerAndMarksItAnswered()
        {
            OpenHub();
            Player.Click("News");
            // The hub ignores a tap while the feed is still loading (its posts come in real time), so the player taps again.
            RunUntil(() =>
            {
                var respond = Player.Find("StoryResponseBox(Clone)/ResponseButton");
                if (respond != null) Player.Click(respond);
                return Player.Find("PaintCanvasRenderer(Clone)") != null;
            }, "the private creation tool");
            StickerToPreview();
            Player.Click("PrayerPreviewCanvas(Clone)/PostButton");

            RunUntil(() => server.Posts.Any(p => p.UserId == GameManager.User.ID), "the post on the server");
            var creation = GameManager.Profile.HUBCreations.Creations.Single();
            int prompt = creation.PromptID;
            // Which prompt's box gets the tap is not fixed, so either id is accepted. The
            // creation's InspirationID must then hold that prompt's text: 1 is the courage prompt
            // and 2 is the helped prompt.
            Assert.Contains(prompt, new[] { 1, 2 });
            Assert.Equal(prompt == 1 ? "What does courage mean to you?" : "Who helped you this week?", creation.InspirationID);
            Assert.Contains(prompt, GameManager.Profile.HubPromptsData.QuestionIDsRespondedTo);
            Assert.Equal("Private", server.Posts.Single(p => p.UserId == GameManager.User.ID).Visibility);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void AnsweredPromptIsNotOfferedAgain()
        {
            // Prompt 1 is marked answered before the save, so after the restart the feed offers
            // only the other prompt.
            OpenHub(id => GameManager.Profile.HubPromptsData.QuestionIDsRespondedTo.Add(1));
            Player.Click("News");
            // Two TextPost entries showing means the feed has filled, so the box count below is
            // not read too early.
            RunUntil(() => Count("TextPost(Clone)") == 2, "the feed");
            Assert.Equal(1, Count("StoryResponseBox(Clone)"));
        }

        [Fact]
        public void DonatingToAPublicPostSpendsTenFirebugsOnce()
        {
            var ann = SeedMember("ann");
            OpenHub();
            // Read after the hub opens, so any reward paid on the way there is already included.
            int before = GameManager.User.Wallet.Currency;
            OpenFeedPost();
            Player.Click("DonateFirebugsButton");

            // The wallet drops by exactly 10 at the tap itself, before the server has seen the
            // donation. The button then stops taking taps, which is what limits a player to one
            // donation per post.
            Assert.Equal(before - 10, GameManager.User.Wallet.Currency);
            Assert.False(Player.Find("DonateFirebugsButton").GetComponent<Button>().interactable);
            RunUntil(() => server.Transactions.Any(t => t.PostId != null), "the donation on the server");
            var donation = server.Transactions.Single(t => t.PostId != null);
            // The donation goes to the post's author and comes from this player, with the ids
            // written as strings.
            Assert.Equal(ann.Id.ToString(), donation.Receiver);
            Assert.Equal(GameManager.User.ID.ToString(), donation.Sender);
            // The post view's count reads 1 after this single donation.
            RunUntil(() => Player.Find("FirebugsCountText").GetComponent<Text>().text == "1", "the post's firebugs");
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void DonationIsRefusedUnderTenFirebugs()
        {
            SeedMember("ann");
            OpenHub();
            // Removing all but 9 leaves 9 whatever the balance was. For example, from 1010 it
            // removes 1001.
            GameManager.User.Wallet.RemoveCurrency(GameManager.User.Wallet.Currency - 9);
            OpenFeedPost();
            Player.Click("DonateFirebugsButton");
            // Two seconds give any request time to reach the server before the check that none
            // arrived.
            Player.Run(2);

            Assert.Equal(9, GameManager.User.Wallet.Currency);
            Assert.DoesNotContain(server.Transactions, t => t.PostId != null && t.Sender == GameManager.User.ID.ToString());
        }

        [Fact]
        public void MemberProfileShowsTheirCreations()
        {
            SeedMember("ann");
            OpenHub();
            OpenFeedPost();
            Player.Click("SelectProfileButton");

            RunUntil(() => Player.Find("MyStoryProfileCanvas/Feed/Content/PostsHolder/LeftPosts/PrefabPrayer(Clone)") != null, "ann's creations");
            Assert.Equal("Follow", Player.Find("FollowOrEditButton/Text").GetComponent<Text>().text);
            var screen = Player.Screen();
            foreach (var label in new[] { "Creations", "Following", "Followers" })
                Assert.Contains("Title \"" + label + "\"", screen);
            // Every label resolved through localisation, and no placeholder text from the
            // pull-down or the template is left showing.
            Assert.DoesNotContain("Invalid Localisation ID", screen);
            Assert.DoesNotContain("PullDownText", screen);
            Assert.DoesNotContain("FirebugsCount \"{0}\"", screen); // the cached post template
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void MemberFollowersListShowsTheServersFollower()
        {
            var ann = SeedMember("ann");
            var ben = SeedMember("ben");
            server.Posts.RemoveAll(p => p.UserId == ben.Id); // the feed's only post is ann's
            // Follows holds (follower, followed) pairs, so this one means ben follows ann.
            server.Follows.Add((ben.Id, ann.Id));
            OpenHub();
            OpenFeedPost();
            Player.Click("SelectProfileButton");
            RunUntil(() => Player.Find("MyStoryProfileCanvas/Feed/Content/PostsHolder/LeftPosts/PrefabPrayer(Clone)") != null, "ann's profile");
            Player.Click("InfoPanel/Followers");

            // Two cards are expected: ben as ann's follower, plus ann's own card.
            RunUntil(() => Count("ProfileDesc(Clone)") == 2, "ben's card under ann's own");
            Assert.DoesNotContain("No followers yet.", Player.Screen());
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void OwnProfileFollowersClearNewFollowerNotifications()
        {
            var ben = SeedMember("ben");
            // Ben follows the new player before the restart, so the next boot finds a new follower
            // and raises a NewFollower notification.
            OpenHub(id => server.Follows.Add((ben.Id, id)));
            var notifications = GameManager.Profile.NotificationData;
            Assert.NotEmpty(notifications.GetNotificationsOfType(Assets.Scripts.Game.Profile.NotificationType.NewFollower));
            Player.Click("Profile");
            RunUntil(() => Player.Find("InfoPanel/Followers") != null, "the own profile");
            Player.Click("InfoPanel/Followers");

            RunUntil(() => notifications.GetNotificationsOfType(Assets.Scripts.Game.Profile.NotificationType.NewFollower).Count == 0, "the notification cleared");
            // Ben is the only follower, and he stays in the contact list after the notification is
            // cleared.
            Assert.Single(GameManager.User.ContactList.Followers);
        }

        [Fact]
        public void FollowThenTwoTapsUnfollow()
        {
            var ann = SeedMember("ann");
            OpenHub();
            OpenFeedPost();
            Player.Click("SelectProfileButton");
            // The hub ignores a tab's tap while a profile is still loading: ann's creations show once hers has loaded.
            RunUntil(() => Player.Find("MyStoryProfileCanvas/Feed/Content/PostsHolder/LeftPosts/PrefabPrayer(Clone)") != null, "ann's profile");
            int me = GameManager.User.ID;

            // The follow reaches the server as (me, ann) first, and then appears in the local
            // contact list.
            Player.Click("FollowOrEditButton");
            RunUntil(() => server.Follows.Contains((me, ann.Id)), "the follow on the server");
            RunUntil(() => GameManager.User.ContactList.Following.ContainsKey(ann.Id), "the contact list");
            Player.Click("Profile");
            // The own profile is recognised by the player's display name together with "No posts
            // yet.", since this player has posted nothing.
            RunUntil(() =>
            {
                var screen = Player.Screen();
                return screen.Contains("ProfileName \"" + GameManager.User.DisplayName + "\"") && screen.Contains("\"No posts yet.\"");
            }, "the own profile");
            Player.Click("InfoPanel/Following");
            RunUntil(() => Player.Find("ContactsGrid/ProfileDesc(Clone)/SelectProfileButton") != null, "ann in the own following");
            Player.Click("ContactsGrid/ProfileDesc(Clone)/SelectProfileButton");
            RunUntil(() => Player.Find("MyStoryProfileCanvas/Feed/Content/PostsHolder/LeftPosts/PrefabPrayer(Clone)") != null, "ann's profile again");
            Assert.Equal("Following", Player.Find("FollowOrEditButton/Text").GetComponent<Text>().text);
            Player.Click("InfoPanel/Following"); // ann follows no one: her empty list takes the place of the own following's card for her
            RunUntil(() => Player.Screen().Contains("\"No followers yet.\""), "ann's empty following");
            // A single tap on Following does not unfollow: after one second the pair is still on
            // the server. The second tap below removes it, then the contact, and then the button
            // text reverts to Follow.
            Player.Click("FollowOrEditButton");
            Player.Run(1);
            Assert.Contains((me, ann.Id), server.Follows);
            Player.Click("FollowOrEditButton");
            RunUntil(() => !server.Follows.Contains((me, ann.Id)), "the unfollow on the server");
            RunUntil(() => GameManager.User.ContactList.Following.Count == 0, "the contact removed");
            RunUntil(() => Player.Find("FollowOrEditButton/Text").GetComponent<Text>().text == "Follow", "ann's profile offering the follow again");
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void FindUsersShowsThreeTitledGrids()
        {
            var ann = SeedMember("ann");
            var ben = SeedMember("ben");
            server.Follows.Add((ann.Id, ben.Id)); // ben among the most followed
            // The player follows ann and ben follows the player; ben also has ann as a follower
            // from above.
            OpenHub(id =>
            {
                server.Follows.Add((id, ann.Id));
                server.Follows.Add((ben.Id, id));
            });
            Player.Click("FindUsers");

            RunUntil(() => Count("TitleBar(Clone)") == 3, "the three sections");
            var screen = Player.Screen();
            Assert.Contains("\"Popular\"", screen);
            Assert.Contains("\"Active\"", screen);
            var cards = Active("ProfileDesc(Clone)");
            Assert.True(cards.Length >= 3);
            // Every profile card shown sits in the suggested-users grid, whichever section it
            // belongs to.
            Assert.All(cards, card => Assert.Equal("SuggestedUsersGrid", card.parent?.name));
            // Only ben follows the player. Ann is followed by the player but does not follow back,
            // so only ben's card says so.
            Assert.Contains("\"ben follows you\"", screen);
            Assert.DoesNotContain("\"ann follows you\"", screen);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void ChosenProfilePictureIsSavedWithTheUser()
        {
            OpenHub();
            Player.Click("Profile");
            RunUntil(() => Player.Find("ProfilePic") != null, "the own profile");
            Player.Click("ProfilePic");
            RunUntil(() => Player.Find("ProfilePicSelectionCanvas(Clone)") != null, "the picture choice");
            // The first tap chooses a sticker in the grid, and the second tap confirms the choice
            // on the selection canvas.
            Player.Click("pictureGrid/profileSquarePrefab(Clone)/selectButton");
            Player.Click("ProfilePicSelectionCanvas(Clone)/selectButton");

            // Player.Find takes the newest button: the last sticker's.
            Assert.Equal(GameManager.ProfileStickers.stickers.Count - 1, GameManager.User.ProfilePictureID);
            GameManager.Save();
            // After the save, the chosen picture id appears as text in the user's saved JSON file.
            Assert.Contains(GameManager.User.ProfilePictureID.ToString(), File.ReadAllText(Path.Combine(DataPath, GameManager.User.ID + ".json")));
            Assert.Empty(Player.Errors);
        }
    }
}
