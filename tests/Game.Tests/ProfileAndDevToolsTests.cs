using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Engine.Game.Entities;
using Assets.Scripts.Game.States.DistrictMap;
using Assets.Scripts.Game.Character;
using Assets.Scripts.Game.States.Profile;
using Assets.Scripts.Game.States.ValtevoMap;
using Assets.Scripts.Game.UI.Controller.DebugMenu;
using GameServer;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ProfileAndDevToolsTests : GameTest
    {
        private readonly ServerState server;

        public ProfileAndDevToolsTests(ServerFixture fixture)
        {
            server = fixture.Server.Services.GetRequiredService<ServerState>();
        }

        private bool In<T>() => In(typeof(T).Name);

        private Assets.Scripts.Engine.Clothing.ClothingItemConfig Worn(string slot) => GameManager.User.Clothes.Clothes[slot];

        /// <summary>A returning player who has answered today's question: the game opens on the map.</summary>
        private void StartOnMap(string avatarButton = "Buttons/Female/button")
        {
            CreatePlayer(avatarButton);
            GameManager.Profile.DailyQuestionData.AddAnsweredQuestion("daily_question_1");
            GameManager.Profile.TutorialData.Skip();
            GameManager.Save();
            Restart();
            RunUntil(() => In<ValtevoMapState>(), "the map");
        }

        /// <summary>J30 up to the customisation: the HUD's profile button, then Customise.</summary>
        private void OpenCustomisation()
        {
            Player.Click("profileButton");
            RunUntil(() => In<ProfileState>() && Player.Find("CharacterCustomizeButton") != null, "the profile summary");
            Player.Click("CharacterCustomizeButton");
            RunUntil(() => Player.Find("Save") != null, "the customisation");
        }

        /// <summary>The last option of a slot's row (the rows hold the items and colours of the prefab's character).</summary>
        private static void PickLast(string row) => Player.Click(row + "/LoadedBodyPartElement(Clone)");

        /// <summary>J30: the summary shows name, rank and XP; new hair and outfit colour saved with the user and online, then the first hair again; Close to the map.</summary>
        [Fact]
        public void ProfileSavesNewClothesWithTheUserAndOnline()
        {
            StartOnMap();
            Player.Click("profileButton");
            RunUntil(() => In<ProfileState>() && Player.Find("CharacterCustomizeButton") != null, "the profile summary");
            var screen = Player.Screen();
            Assert.Contains("Level \"1\"", screen);
            Assert.Contains("Experience \"0/100\"", screen);
            Assert.Contains("nextRankUp \"100 XP to the next rank\"", screen);
            Assert.Contains("userName \"" + GameManager.User.DisplayName + "\"", screen);
            Player.Click("CharacterCustomizeButton");
            RunUntil(() => Player.Find("Save") != null, "the customisation");
            PickLast("HairBodyPartScrollContent");
            Player.Click("OutfitColourScrollContent/LoadedColourElement(Clone)");
            Player.Click("Save");

            Assert.Equal("Hair02", Worn("hair").ClothingItemID);
            Assert.Equal(new Color(0.4f, 0.3f, 0.2f, 1), Worn("clothes").ClothingColor);
            Assert.Equal("Clothes01", Worn("clothes").ClothingItemID);
            Assert.NotNull(Player.Find("CharacterCustomizeButton"));
            RunUntil(() => server.User(GameManager.User.ID).Clothes?.ToJsonString().Contains("Hair02") == true, "the clothes online");
            Player.Click("CharacterCustomizeButton");
            RunUntil(() => Player.Find("Save") != null, "the customisation");
            Player.Click("HairBodyPartScrollContent/LoadedBodyPartElement(Clone)#1");
            Player.Click("Save");
            Assert.Equal("Hair01", Worn("hair").ClothingItemID);
            Player.Click("CloseButton");
            RunUntil(() => In<ValtevoMapState>(), "the map");
            Assert.Empty(Player.Errors);
        }

        /// <summary>J30 rule: saved clothes go to the user's file when the app leaves the foreground, and the next start dresses the (male) character in them.</summary>
        [Fact]
        public void SavedClothesPersistAndDressTheCharacterOfTheUsersGender()
        {
            StartOnMap("Buttons/Male/button");
            OpenCustomisation();
            PickLast("OutfitBodyPartScrollContent");
            Player.Click("Save");
            Player.Pause(true);
            Assert.Contains("Clothes02", File.ReadAllText(Path.Combine(DataPath, GameManager.User.ID + ".json")));

            Restart();
            RunUntil(() => In<ValtevoMapState>(), "the map");
            Player.Click("profileButton");
            RunUntil(() => In<ProfileState>() && Player.Find("CharacterCustomizeButton") != null, "the profile summary");
            Assert.Null(Player.Find("FemaleCharacter"));
            var male = Player.Find("MaleCharacter").GetComponent<CharacterVisuals>();
            Assert.Equal("Clothes02", male.CurrentConfig["clothes"].ActiveMesh.name);
            Assert.Empty(Player.Errors);
        }

        /// <summary>J30 rule: Back leaves the customisation without saving the picks; the summary shows the maximum rank once the top rank is reached.</summary>
        [Fact]
        public void BackDiscardsPicksAndTopRankShowsMaximum()
        {
            StartOnMap();
            GameManager.Profile.RankData.AddXP(150);
            OpenCustomisation();
            PickLast("HairBodyPartScrollContent");
            Player.Click("BackButton");
            RunUntil(() => Player.Find("CharacterCustomizeButton") != null, "the summary");
            Assert.Equal("Hair01", Worn("hair").ClothingItemID);
            var screen = Player.Screen();
            Assert.Contains("Level \"2\"", screen);
            Assert.Contains("nextRankUp \"Maximum Rank\"", screen);
            Assert.DoesNotContain("Experience", screen);
            Assert.Null(Player.Find("BackButton"));
        }

        /// <summary>A tap on the debug menu entry that shows this text.</summary>
        private static void ClickEntry(string text) =>
            Player.Click(Object.FindObjectsOfType<DebugMenuButtonElements>().Single(e => e.buttonText.text == text).button.gameObject);

        private static void HoldThreeFingers(float seconds = 2.1f) => Player.Hold(3, new Vector2(540, 960), seconds);

        /// <summary>J39: three fingers held two seconds open the debug menu; its cheats add firebugs, experience and every content item.</summary>
        [Fact]
        public void DebugMenuOpensOnAThreeFingerHoldAndItsCheatsPay()
        {
            StartOnMap();
            Assert.Null(Player.Find("DebugMenuCanvas(Clone)"));
            HoldThreeFingers();
            Assert.Equal("V1.0.0", Player.Find("releaseInfoButton").GetComponentInChildren<UnityEngine.UI.Text>().text);
            ClickEntry("Make it Rain!");
            ClickEntry("Stretch Mind");
            ClickEntry("Give me everthing");

            Assert.Equal(1500, GameManager.User.Wallet.Currency);
            Assert.Equal(500, GameManager.Profile.RankData.Experience);
            Assert.All(GameManager.GameDefinitions.CubeContent.Keys, id => Assert.Equal(1, GameManager.User.Inventory.AmountOf(GameManager.CommerceManager.GetProductByID(id))));
            RunUntil(() => server.Transactions.Any(t => t.Sender == "Debug" && t.Amount == 500 && t.Receiver == GameManager.User.ID.ToString()), "the firebug transaction");
            Player.Click("exitButton");
            Assert.Null(Player.Find("DebugMenuCanvas(Clone)"));
            Assert.Empty(Player.Errors);
        }

        /// <summary>J39 rule: a short hold or two fingers do nothing; a second long hold closes the menu.</summary>
        [Fact]
        public void DebugMenuNeedsThreeFingersForTwoSecondsAndToggles()
        {
            StartOnMap();
            HoldThreeFingers(1.5f);
            Player.Hold(2, new Vector2(540, 960), 3);
            Assert.Null(Player.Find("DebugMenuCanvas(Clone)"));
            HoldThreeFingers(4);
            Assert.NotNull(Player.Find("DebugMenuCanvas(Clone)"));
            HoldThreeFingers();
            Assert.Null(Player.Find("DebugMenuCanvas(Clone)"));
        }

        /// <summary>J39 rule: Skip Tutorial takes a new player from the tutorial to the map; Restart Tutorial sets the phases back to none.</summary>
        [Fact]
        public void DebugSkipAndRestartTutorial()
        {
            CreatePlayer();
            Assert.True(GameManager.Profile.TutorialData.IsTutorialActive);
            RunUntil(() => Player.Find("NpcInteractionCanvas(Clone)/nextButton") != null, "the welcome dialogue");
            HoldThreeFingers();
            ClickEntry("Skip Tutorial");
            RunUntil(() => In<ValtevoMapState>(), "the map");
            Assert.False(GameManager.Profile.TutorialData.IsTutorialActive);
            ClickEntry("Restart Tutorial");
            RunUntil(() => Player.Find("DebugMenuCanvas(Clone)") == null, "the menu closing");
            Assert.Equal(0, GameManager.Profile.TutorialData.PhasesComplete);
        }

        /// <summary>J39 rule: Lock Districts locks every district, and the free Museum unlocks again at once; Clear Cache forgets the player, so the next start asks for a new one.</summary>
        [Fact]
        public void DebugLockDistrictsAndClearCache()
        {
            StartOnMap();
            var id = GameManager.User.ID;
            HoldThreeFingers();
            ClickEntry("Lock Districts");
            Assert.All(GameManager.Profile.DistrictData.Districts, d => Assert.False(d.Value.IsUnlocked));
            // Reopened, the map shows them locked; the Museum costs nothing, less than one firebug icon, so it unlocks at once.
            Player.Pause(true);
            Restart();
            RunUntil(() => In<ValtevoMapState>() && Player.Find("theHallOfMemory/Locked/UnlockButton") != null, "the map with the Museum locked");
            Player.Click("theHallOfMemory/Locked/UnlockButton");
            RunUntil(() => Player.Find("theHallOfMemory/Unlocked") != null, "the unlocked Museum");
            Assert.True(GameManager.Profile.DistrictData.Districts["TheMuseum"].IsUnlocked);
            HoldThreeFingers();
            ClickEntry("Clear Cache");
            Restart();
            RunUntil(() => Player.Find("nextButton") != null, "the avatar screen");
            Assert.Empty(Player.Errors);
        }

        /// <summary>J39 rule: the release label opens the latest release's notes; Valtevo Map leaves the profile for the map.</summary>
        [Fact]
        public void DebugReleaseNotesAndMapShortcut()
        {
            StartOnMap();
            Player.Click("profileButton");
            RunUntil(() => In<ProfileState>(), "the profile");
            HoldThreeFingers();
            Player.Click("releaseInfoButton");
            RunUntil(() => Player.Find("ReleaseInfoCanvas(Clone)") != null, "the release notes");
            var notes = Player.Find("ReleaseInfoCanvas(Clone)/Text").GetComponent<UnityEngine.UI.Text>().text;
            Assert.Contains("1.0.0", notes);
            Assert.Contains("New Features:\n\nFirst release.", notes);
            Player.Click("ReleaseInfoCanvas(Clone)/ExitButton");
            Assert.Null(Player.Find("ReleaseInfoCanvas(Clone)"));
            ClickEntry("Valtevo Map");
            RunUntil(() => In<ValtevoMapState>(), "the map");
            Assert.Empty(Player.Errors);
        }

        /// <summary>
        /// The game's own asset-database integration tests, run as Unity Test Tools runs them: each in a fresh scene with
        /// no boot objects, until it reports through IntegrationTest or its timeout passes. Neither reaches its test:
        /// AbstractGameManager.Start creates the game's LoadingController, whose constructor takes the game's GameManager
        /// (it reads GameDefinitions), so the bare IntegrationTestGameManager fails there and never initialises.
        /// </summary>
        [Fact]
        public void AssetDatabaseIntegrationTestsStopInTheManagersStart()
        {
            var results = typeof(AbstractIntegrationTest).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(AbstractIntegrationTest)) && t.GetCustomAttribute<IntegrationTest.DynamicTestAttribute>() != null)
                .OrderBy(t => t.Name).Select(t =>
                {
                    Player.Start();
                    string result = "timed out";
                    System.Action<bool, string> report = (passed, message) => result = passed ? "passed" : "failed: " + message;
                    IntegrationTest.ResultReported += report;
                    new GameObject(t.Name).AddComponent(t);
                    Player.RunUntil(() => result != "timed out", t.GetCustomAttribute<IntegrationTest.TimeoutAttribute>().Seconds);
                    IntegrationTest.ResultReported -= report;
                    return t.Name + ": " + result + ", " + Player.Errors.First().Message;
                }).ToList();
            const string cast = "timed out, Object of type 'IntegrationTestGameManager' cannot be converted to type 'Assets.Scripts.Game.GameManager'.";
            Assert.Equal(new[] { "AssetDatabaseTest_Download: " + cast, "AssetDatabaseTest_Loading: " + cast }, results);
        }
    }
}
