using System.IO;
using System.Linq;
using Assets.Scripts.Game.Profile;
using GameServer;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SignInTests : GameTest
    {
        private readonly ServerState server;

        public SignInTests(ServerFixture fixture)
        {
            server = fixture.Server.Services.GetRequiredService<ServerState>();
        }

        /// <summary>J02 then J01: a new player picks an avatar, gets the starting wallet and inventory, and is registered as a guest and logged in.</summary>
        [Fact]
        public void NewPlayerPicksAvatarAndIsRegisteredAsGuest()
        {
            CreatePlayer("Buttons/Female/button");

            var user = GameManager.User;
            Assert.Equal(1000, user.Wallet.Currency);
            Assert.Contains(user.Inventory.Items, item => item.ID == "jesus_and_the_fishermen_bpm");
            Assert.Equal("f", server.User(user.ID).Gender);
            RunUntil(() => server.Sessions.ContainsValue(user.ID), "the login");
            Assert.Empty(Player.Errors);
        }

        /// <summary>J01: reopening the app logs the last player back in and runs the post-login chain again.</summary>
        [Fact]
        public void RestartLogsLastPlayerInAgain()
        {
            CreatePlayer();
            var id = GameManager.User.ID;
            RunUntil(() => server.User(id).Clothes != null, "the clothes uploaded on the first login");
            Assert.Equal(1, GameManager.User.LoginAmount);
            Assert.Single(Notifications.GetNotificationsOfType(NotificationType.Register));
            int items = GameManager.User.Inventory.Items.Count;
            server.Sessions.Clear();
            server.User(id).Clothes = null;
            GameManager.Profile.TutorialData.Skip();  // reopen on the daily question, past the tutorial's district
            Reopen();
            RunUntil(() => GameManager.User != null && GameManager.User.LoginAmount == 2, "the second login");
            Player.Run(2);
            Assert.Equal(id, GameManager.User.ID);
            Assert.Equal(id, server.Sessions.Values.Single());
            Assert.Null(server.User(id).Clothes);  // uploaded on the first login only
            Assert.Equal(1000, GameManager.User.Wallet.Currency);  // no second starting currency
            Assert.Equal(items, GameManager.User.Inventory.Items.Count);  // default items only into an empty inventory
            Assert.Single(Notifications.GetNotificationsOfType(NotificationType.Register));
            Assert.Empty(Player.Errors);
        }

        /// <summary>J01 error path: a rejected login (401) offers to forget the cached player; Yes deletes it and quits.</summary>
        [Fact]
        public void RejectedLoginOffersToForgetThePlayer()
        {
            CreatePlayer();
            var id = GameManager.User.ID;
            server.User(id).Password = "wiped";
            Reopen();
            RunUntil(() => Player.Find("Yes") != null, "the Failed To Login popup");
            Assert.Contains("Failed To Login", Player.Screen());
            Player.Click("Yes");
            Assert.True(Player.QuitRequested);
            Assert.False(File.Exists(Path.Combine(DataPath, id + ".json")));
            Assert.DoesNotContain("\"id\":" + id, File.ReadAllText(Path.Combine(DataPath, "Users.json")));
            Assert.Empty(Player.Errors);
        }

        /// <summary>J03: after logging out, the user-selection screen starts a second player, and a log-out later switches back to the first.</summary>
        [Fact]
        public void LogoutLetsPlayerStartAnotherAndSwitchBack()
        {
            StartPastTutorial();
            var first = GameManager.User.ID;
            Logout();
            Player.Click("NewUserButton");
            CreatePlayer("Buttons/Male/button");
            var second = GameManager.User.ID;
            Assert.NotEqual(first, second);
            Assert.Equal("m", server.User(second).Gender);
            Logout();
            Assert.Contains("\"Guest" + second + "\" [button]", Player.Screen());
            Player.Click(Object.FindObjectsOfType<UnityEngine.UI.Text>().Single(t => t.text == "Guest" + first).gameObject);
            RunUntil(() => GameManager.User.ID == first && GameManager.CurrentGameState?.GetType().Name is "DailyQuestionState" or "ValtevoMapState", "the first player back in");
            Assert.Equal(first, server.Sessions.Values.Single());
            Assert.Equal(2, GameManager.UserList.KnownUsers.Count);
            Assert.Empty(Player.Errors);
        }

        /// <summary>J04: an account made elsewhere is brought onto the device by username and password from the user-selection screen.</summary>
        [Fact]
        public void SyncBringsExistingAccountOntoDevice()
        {
            var account = new UserRecord { Id = server.NextId(), DisplayName = "Ruth", Password = "secret1", Gender = "f" };
            account.Username = "ruth" + account.Id;  // the server outlives each test
            server.Users.Add(account);
            StartPastTutorial();
            Logout();
            Player.Click("SyncUserButton");
            Player.Type("Container/Username", account.Username);
            Player.Type("Container/Password", "wrong");
            Player.Click("SyncButton");
            RunUntil(() => Player.Find("SyncButton").GetComponent<UnityEngine.UI.Button>().interactable, "the form back after a refused sync");
            Assert.NotEqual(account.Id, GameManager.User.ID);
            Player.Type("Container/Password", "secret1");
            Player.Click("SyncButton");
            RunUntil(() => GameManager.User.ID == account.Id && Player.Find("SyncButton") == null, "the synced account");
            Assert.True(GameManager.User.IsRegisteredUser);
            Assert.Equal("Ruth", GameManager.User.DisplayName);
            Assert.True(File.Exists(Path.Combine(DataPath, account.Id + ".json")));
            // Syncing the same account again finds its folder already on the device.
            Logout();
            Player.Click("SyncUserButton");
            Player.Type("Container/Username", account.Username);
            Player.Type("Container/Password", "secret1");
            Player.Click("SyncButton");
            RunUntil(() => Player.Find("SyncButton") == null, "the synced account again");
            Assert.Equal(account.Id, GameManager.User.ID);
            // A fresh profile is in the tutorial, which only the boot chain starts: the player reopens the app.
            server.Sessions.Clear();
            Reopen();
            RunUntil(() => GameManager.User?.LoginAmount == 1, "the synced account's login with its stored password");
            Assert.Equal(account.Id, GameManager.User.ID);
            Assert.Equal(account.Id, server.Sessions.Values.Single());
            Assert.Empty(Player.Errors);
        }

        /// <summary>J05: a guest registers from the settings and gets the reward; the Register notification goes.</summary>
        [Fact]
        public void GuestRegistersFromSettings()
        {
            StartPastTutorial();
            OpenMap();
            var user = GameManager.User;
            int firebugs = user.Wallet.Currency;
            Player.Click("settingsButton");
            Player.Click("registerButton");
            string name = "ruth" + server.NextId();
            Fill(name, "secret1", "ruth@example.org");
            Player.Click("registerButton");
            RunUntil(() => user.IsRegisteredUser && GameManager.CurrentGameState?.GetType().Name == "ValtevoMapState", "the registered player back on the map");
            RunUntil(() => user.Wallet.Currency == firebugs + 50, "the registration reward");
            Assert.False(server.User(user.ID).Guest);
            Assert.Equal(name, server.User(user.ID).Username);
            Assert.Empty(Notifications.GetNotificationsOfType(NotificationType.Register));
            Assert.Contains("\"password\":\"secret1\"", File.ReadAllText(Path.Combine(DataPath, "Users.json")));
            RunUntil(() => server.Transactions.Any(t => t.Sender == "AccountRegistration" && t.Receiver == user.ID.ToString() && t.Amount == 50), "the reward sent to the server");
            Assert.Empty(Player.Errors);
        }

        /// <summary>From the first screen after a restart to the map with its HUD (a due daily question is answered).</summary>
        private void OpenMap()
        {
            RunUntil(() => (Player.Find("ClaimButton") != null || Player.Find("settingsButton") != null) && Player.Find("LoadingCanvas(Clone)") == null, "the daily question or the map");
            if (Player.Find("ClaimButton") != null)
            {
                Player.Click("Answers0");
                Player.Click("ClaimButton");
            }
            RunUntil(() => Player.Find("settingsButton") != null && Player.Find("LoadingCanvas(Clone)") == null, "the map's HUD");
        }

        /// <summary>Types the registration form's fields, each through the shared edit popup.</summary>
        private void Fill(string username, string password, string email)
        {
            RunUntil(() => Player.Find("Username/EditButton") != null && Player.Find("LoadingCanvas(Clone)") == null, "the registration screen");
            foreach (var (field, text) in new[] { ("Username", username), ("Password", password), ("Email", email) })
            {
                Player.Click(field + "/EditButton");
                Assert.Contains("editFieldNameText \"" + field + "\"", Player.Screen());
                Player.Type("inputField", text);
                Player.Click("editFieldOkButton");
            }
        }

        /// <summary>What the settings' confirmed Logout does (the game keeps the settings' Logout button hidden, so no tap reaches it).</summary>
        private void Logout()
        {
            var state = typeof(Assets.Scripts.Game.GameManager).Assembly.GetType("Assets.Scripts.Game.States.Authorization.AuthorizationState");
            GameManager.GetType().GetMethod("SetNextState").MakeGenericMethod(state).Invoke(GameManager, new object[] { null, null });
            RunUntil(() => Player.Find("NewUserButton") != null, "the user-selection screen");
        }

        /// <summary>J01/J02 rule: a player made without a connection stays on the device only (id -1) and is registered as a guest on the next start.</summary>
        [Fact]
        public void OfflinePlayerIsRegisteredAsGuestOnNextStart()
        {
            Player.SetReachability(NetworkReachability.NotReachable);
            RunUntil(() => Player.Find("nextButton") != null, "the avatar screen");
            Player.Click("Buttons/Male/button");
            Player.Click("nextButton");
            RunUntil(() => GameManager.IsInitialised, "the game without a connection");
            Assert.Equal(-1, GameManager.User.ID);
            Assert.True(GameManager.User.IsOfflineUser);
            Assert.Empty(Notifications.GetNotificationsOfType(NotificationType.Register));
            int users = server.Users.Count;
            Reopen();
            RunUntil(() => GameManager.User?.LoginAmount == 1, "the guest registration and login");
            var user = GameManager.User;
            Assert.True(user.IsGuestUser);
            Assert.Equal(users + 1, server.Users.Count);
            Assert.Equal("m", server.User(user.ID).Gender);
            Assert.False(File.Exists(Path.Combine(DataPath, "-1.json")));
            Assert.True(File.Exists(Path.Combine(DataPath, user.ID + ".json")));
            Assert.Equal(user.ID, GameManager.UserList.LastActiveUserID);
            Assert.Single(Notifications.GetNotificationsOfType(NotificationType.Register));
            Assert.Empty(Player.Errors);
        }

        /// <summary>J05 from the Register notification: bad fields are caught on the device and nothing is sent; Exit returns to the map.</summary>
        [Fact]
        public void RegistrationRejectsBadFieldsLocally()
        {
            StartPastTutorial();
            OpenMap();
            Player.Click(Object.FindObjectsOfType<UnityEngine.UI.Text>().Single(t => t.text == "Register").gameObject);
            RunUntil(() => In("RegisterState"), "the registration screen");
            Player.Click("registerButton");  // no field edited yet: each shows its error
            foreach (var (field, error) in new[] { ("Username", "username too short"), ("Password", "password is too short"), ("Email", "@ sign must be present") })
                Assert.Equal(error, Player.Find(field + "/ErrorText").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Empty(Player.Errors);
            Fill("ab", "1234", "a@.com");
            var screen = Player.Screen();
            foreach (var label in new[] { "Username", "Password", "Email" })
                Assert.Contains("Title \"" + label + "\"", screen);
            Assert.DoesNotContain("Invalid Localisation ID", screen);
            Player.Click("registerButton");
            Assert.NotNull(Player.Find("Username/FailedIcon"));
            Assert.NotNull(Player.Find("Password/FailedIcon"));
            Assert.NotNull(Player.Find("Email/FailedIcon"));
            Assert.Equal("password is too short", Player.Find("Password/ErrorText").GetComponent<UnityEngine.UI.Text>().text);
            Player.Run(1);
            Assert.True(GameManager.User.IsGuestUser);
            Assert.True(server.User(GameManager.User.ID).Guest);
            Player.Click("exitButton");
            RunUntil(() => GameManager.CurrentGameState?.GetType().Name == "ValtevoMapState", "the map after Exit");
            Assert.Single(Notifications.GetNotificationsOfType(NotificationType.Register));
            Assert.Empty(Player.Errors);
        }

        /// <summary>J05 error paths: the server's 422 field errors are shown on their fields; without a connection the no-connection popup opens.</summary>
        [Fact]
        public void RegistrationShowsServerErrorsAndLostConnection()
        {
            var taken = new UserRecord { Id = server.NextId(), Password = "secret1" };
            server.Users.Add(taken);
            taken.Username = "ruth" + taken.Id;
            StartPastTutorial();
            OpenMap();
            int firebugs = GameManager.User.Wallet.Currency;
            Player.Click("settingsButton");
            Player.Click("registerButton");
            Fill(taken.Username, "12345", "ruth@example.org");  // name taken; 5 characters pass here but not on the server
            Player.Click("registerButton");
            RunUntil(() => Player.Find("Username/FailedIcon") != null, "the server's field errors");
            Assert.NotNull(Player.Find("Password/FailedIcon"));
            Assert.NotNull(Player.Find("Email/ConfirmedIcon"));
            Assert.Null(Player.Find("noConnectionPopup"));
            Player.SetReachability(NetworkReachability.NotReachable);
            Player.Click("registerButton");
            RunUntil(() => Player.Find("noConnectionPopup") != null, "the no-connection popup");
            Assert.True(GameManager.User.IsGuestUser);
            Assert.Equal(firebugs, GameManager.User.Wallet.Currency);
            Assert.Empty(Player.Errors);
        }

        /// <summary>The player leaves the app (it goes to the background and saves) and opens it again.</summary>
        private void Reopen()
        {
            Player.Pause(true);
            Restart();
        }

        private NotificationData Notifications => ((CubeProfile)GameManager.User.Profile).NotificationData;

        [Fact]
        public void ReturningPlayerPastTutorialOpensOnDailyQuestionOrMap()
        {
            StartPastTutorial();
            string state = GameManager.CurrentGameState.GetType().Name;
            Assert.Contains(state, new[] { "DailyQuestionState", "ValtevoMapState" });
            Assert.Empty(Player.Errors);
        }
    }
}
